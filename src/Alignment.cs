using UnityEngine;

/// <summary>
/// Keeps its object at a set distance from the screen's left edge.
/// </summary>
public class Alignment : MonoBehaviour {
	public float offset = 1f;

	public void SetAlignment()
	{
		Vector3 pos = transform.position;
		pos.x = GetScreen.left + offset;
		transform.position = pos;
	}
}
