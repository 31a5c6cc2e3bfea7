using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays music and streams on the sources it is given, and remembers those sources so that they
/// can be paused and resumed together.
/// </summary>
public static class AudioController {
	static List<AudioSource> musics = new List<AudioSource>();
	static List<AudioSource> streams = new List<AudioSource>();
	static AudioSource soundSource;

	public static void PlayMusic(AudioSource source, AudioClip clip, bool loop)
	{
		Play (musics, source, clip, loop);
	}
	public static void PlayStream(AudioSource source, AudioClip clip, bool loop)
	{
		Play (streams, source, clip, loop);
	}
	public static void StopStream(AudioSource source)
	{
		source.Stop ();
	}
	public static void PauseMusics(bool pause)
	{
		Pause (musics, pause);
	}
	public static void PauseStreams(bool pause)
	{
		Pause (streams, pause);
	}
	/// <summary>
	/// Plays a one-shot sound on a source of its own.
	/// </summary>
	public static void PlaySound(AudioClip clip)
	{
		if (!soundSource)
			soundSource = new GameObject ("Sounds").AddComponent<AudioSource> ();
		soundSource.clip = clip;
		soundSource.loop = false;
		soundSource.Play ();
	}
	static void Play(List<AudioSource> remembered, AudioSource source, AudioClip clip, bool loop)
	{
		if (!remembered.Contains (source))
			remembered.Add (source);
		source.clip = clip;
		source.loop = loop;
		source.Play ();
	}
	static void Pause(List<AudioSource> sources, bool pause)
	{
		foreach (AudioSource source in sources) {
			if (pause)
				source.Pause ();
			else
				source.UnPause ();
		}
	}
}
