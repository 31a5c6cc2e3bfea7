using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clips of the current language, loaded from Resources/Sounds and found by name.
/// </summary>
public class LanguageAudio {
	public static LanguageAudio Instance = new LanguageAudio();
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public void Init()
	{
		clips = new Dictionary<string, AudioClip> ();
	}
	/// <summary>
	/// A multilanguage sound lies in the current language's folder; a sound that is missing stays
	/// unloaded.
	/// </summary>
	public void LoadSoundByName(string name, bool multilanguage, string mapName)
	{
		string path = multilanguage ? "Sounds/" + GameLogic.Instance.curLang + "/" + mapName + "/" + name : "Sounds/" + mapName + "/" + name;
		AudioClip clip = Resources.Load<AudioClip> (path);
		if (clip)
			clips[name] = clip;
	}
	/// <summary>
	/// Every loaded sound is found by its name, whichever folder it came from.
	/// </summary>
	public AudioClip GetSoundByName(string name, bool multilanguage)
	{
		AudioClip clip;
		clips.TryGetValue (name, out clip);
		return clip;
	}
}
