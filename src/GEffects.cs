/*
 * Wraps HOTween for the game's effects. Each public effect ends in To, which builds one property
 * tween with its delay and attaches the optional start and done callbacks. Move, Scale and Rotate
 * tween the Transform, while Fade and FadeOut tween the SpriteRenderer's color. PauseTransition
 * relies on this split, because it pauses by those two targets.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The game's effects, on HOTween. Each runs after its delay; the start callback runs when it
/// begins and the done callback when it ends. Either may be null.
/// </summary>
public static class GEffects {
	public static void Move(GameObject obj, float time, float x, float y, float delay, Callback start, Callback done)
	{
		// z is read when the call is made, so a z change made during the delay is overwritten.
		To (obj.transform, time, "localPosition", new Vector3 (x, y, obj.transform.localPosition.z), delay, start, done);
	}
	public static void Scale(GameObject obj, float time, float x, float y, float delay, Callback start, Callback done)
	{
		To (obj.transform, time, "localScale", new Vector3 (x, y, obj.transform.localScale.z), delay, start, done);
	}
	public static void Rotate(GameObject obj, float time, float angle, float delay, Callback start, Callback done)
	{
		// The angle is an absolute z angle given as Euler angles, not an amount added to the
		// current rotation.
		To (obj.transform, time, "localRotation", new Vector3 (0f, 0f, angle), delay, start, done);
	}
	/// <summary>
	/// Sets the alpha to from when the fade begins, then fades it to to.
	/// </summary>
	public static void Fade(GameObject obj, float time, float from, float to, float delay, Callback start, Callback done)
	{
		SpriteRenderer renderer = obj.GetComponent<SpriteRenderer> ();
		// The jump to the from alpha waits for the tween's start, so during the delay the old
		// alpha still shows.
		Callback begin = delegate {
			renderer.color = WithAlpha (renderer.color, from);
			if (start != null)
				start ();
		};
		// The end color keeps the rgb read at call time, so a tint set during the delay is
		// replaced.
		To (renderer, time, "color", WithAlpha (renderer.color, to), delay, begin, done);
	}
	public static void FadeOut(GameObject obj, float time, float delay, Callback start, Callback done)
	{
		SpriteRenderer renderer = obj.GetComponent<SpriteRenderer> ();
		To (renderer, time, "color", WithAlpha (renderer.color, 0f), delay, start, done);
	}
	public static void ShowItem(GameObject obj, float time, Callback done, bool scale)
	{
		obj.SetActive (true);
		if (scale) {
			Vector3 size = obj.transform.localScale;
			obj.transform.localScale = Vector3.zero;
			To (obj.transform, time, "localScale", size, 0f, null, null);
		}
		// done rides on the fade, which has the same length as the scale tween and no delay, so
		// both tweens finish together.
		Fade (obj, time, 0f, 1f, 0f, null, done);
	}
	public static void HideItem(GameObject obj, float time, Callback done, bool scale)
	{
		if (scale) {
			To (obj.transform, time, "localScale", Vector3.zero, 0f, null, null);
		}
		// Hiding only fades the alpha to 0 and leaves the object active, so it can still receive
		// taps.
		FadeOut (obj, time, 0f, null, done);
	}
	public static void PauseTransition(GameObject obj, bool pause)
	{
		// These are exactly the two targets that To is given, so every effect on the object is
		// reached.
		foreach (object target in new object[] { obj.transform, obj.GetComponent<SpriteRenderer> () }) {
			if (pause)
				HOTween.Pause (target);
			else
				HOTween.Play (target);
		}
	}
	static void To(object target, float time, string property, object value, float delay, Callback start, Callback done)
	{
		TweenParms parms = new TweenParms ().Prop (property, value).Delay (delay);
		// Callback and HOTween's callback type are different delegate types, so each is wrapped in
		// a lambda rather than passed on directly.
		if (start != null)
			parms.OnStart (delegate { start (); });
		if (done != null)
			parms.OnComplete (delegate { done (); });
		HOTween.To (target, time, parms);
	}
	static Color WithAlpha(Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}
}
