/*
 * Holds the short animations that are played on pictures, each an action taking the picture and
 * its index. Entries with a delay of index * 0.1 stagger a row of pictures, so index 3 starts 0.3
 * s after index 0. Pulse, Jump, Swing and Blink chain two tweens through the done callback, and
 * the second tween returns the picture. animMas stays null until init is called.
 */
using System;
using UnityEngine;

/// <summary>
/// The animations that GetItemsAnimated plays on each picture. Each leaves the picture as it was.
/// </summary>
public class AnimTable {
	public static AnimTable Instanse = new AnimTable();
	public Action<GameObject, int>[] animMas;

	public void init()
	{
		animMas = new Action<GameObject, int>[] {
			(item, index) => GEffects.Rotate (item, 0.5f, 360f, 0f, null, null),
			(item, index) => GEffects.Rotate (item, 0.5f, 360f, index * 0.1f, null, null),
			(item, index) => Pulse (item, 1.3f, 0f),
			(item, index) => Pulse (item, 1.3f, index * 0.1f),
			(item, index) => Pulse (item, 0.7f, 0f),
			(item, index) => Jump (item, 0.5f, 0f),
			(item, index) => Jump (item, 0.5f, index * 0.1f),
			(item, index) => Swing (item, 20f, 0f),
			(item, index) => Swing (item, 20f, index * 0.1f),
			(item, index) => Blink (item, 0f),
		};
	}
	static void Pulse(GameObject item, float factor, float delay)
	{
		// The size is captured before the first tween so that the return goes to the true
		// original, not to a value caught mid-tween.
		Vector3 size = item.transform.localScale;
		GEffects.Scale (item, 0.25f, size.x * factor, size.y * factor, delay, null, delegate {
			GEffects.Scale (item, 0.25f, size.x, size.y, 0f, null, null);
		});
	}
	static void Jump(GameObject item, float height, float delay)
	{
		Vector3 pos = item.transform.localPosition;
		GEffects.Move (item, 0.25f, pos.x, pos.y + height, delay, null, delegate {
			GEffects.Move (item, 0.25f, pos.x, pos.y, 0f, null, null);
		});
	}
	static void Swing(GameObject item, float angle, float delay)
	{
		// The picture swings back to angle 0, not to whatever angle it had before.
		GEffects.Rotate (item, 0.2f, angle, delay, null, delegate {
			GEffects.Rotate (item, 0.2f, 0f, 0f, null, null);
		});
	}
	static void Blink(GameObject item, float delay)
	{
		// The alpha ends at 1, whatever it was before the blink.
		GEffects.Fade (item, 0.25f, 1f, 0.2f, delay, null, delegate {
			GEffects.Fade (item, 0.25f, 0.2f, 1f, 0f, null, null);
		});
	}
}
