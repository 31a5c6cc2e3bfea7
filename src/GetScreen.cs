using UnityEngine;

/// <summary>
/// The screen's edges in world units, as the main camera sees them.
/// </summary>
public static class GetScreen {
	public static float left {
		get { return Camera.main.transform.position.x - HalfWidth; }
	}
	public static float right {
		get { return Camera.main.transform.position.x + HalfWidth; }
	}
	static float HalfWidth {
		get { return Camera.main.orthographicSize * Camera.main.aspect; }
	}
}
