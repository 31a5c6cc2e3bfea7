/// <summary>
/// The no-argument callback that GEffects runs when an effect starts or ends.
/// </summary>
public delegate void Callback ();
