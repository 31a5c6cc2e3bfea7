using System;
using UnityEngine;

/// <summary>
/// Starts the game with the scene and runs it every frame.
/// </summary>
public class GameManager : MonoBehaviour {
	void Start(){
		GameLogic.Instance.init ();
		GameLogic.Instance.NextItemLine ();
	}
	void Update(){
		GameLogic.Instance.Process ();
	}
	public static T GetRandomEnum<T>()
	{
		Array values = Enum.GetValues (typeof(T));
		return (T)values.GetValue (UnityEngine.Random.Range (0, values.Length));
	}
}
