using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds what the game's Unity scene holds: an object for each scene field of GameLogic, the
/// prefabs, the camera, the sprites, the clips and the GameManager that starts the game.
/// </summary>
public static class ExampleScene {
	static readonly string[][] Pictures = {
		new[] { "Hat", "Shirt", "Shoe" },
		new[] { "Carrot", "Potato", "Tomato" },
		new[] { "Drum", "Guitar", "Piano" },
		new[] { "Apple", "Banana", "Pear" },
		new[] { "Bus", "Car", "Plane" },
		new[] { "Cat", "Dog", "Horse" },
	};
	static readonly Type[] SceneComponents = { typeof(Animator), typeof(AudioSource), typeof(TextMesh), typeof(ParticleSystem) };

	/// <summary>Unloads any scene before, stores the language number and builds the scene.</summary>
	public static GameLogic Build(int level, int language)
	{
		Player.Reset ();
		PlayerPrefs.SetInt ("Language", language);
		Camera camera = new GameObject ("Main Camera").AddComponent<Camera> ();
		camera.orthographicSize = 5f;
		camera.aspect = 4f / 3f;
		GameLogic logic = new GameObject ("GameLogic").AddComponent<GameLogic> ();
		logic.Level = level;
		foreach (FieldInfo field in typeof(GameLogic).GetFields ()) {
			if (field.FieldType == typeof(GameObject) && field.Name != "RightObject")
				field.SetValue (logic, new GameObject (field.Name).AddComponent<SpriteRenderer> ().gameObject);
			else if (SceneComponents.Contains (field.FieldType))
				field.SetValue (logic, new GameObject (field.Name).AddComponent (field.FieldType));
			else if (field.FieldType == typeof(AudioClip))
				field.SetValue (logic, new AudioClip (field.Name, 1f));
		}
		foreach (GameObject prefab in new[] { logic.VagonPref, logic.TrainHead, logic.Finger, logic.CloudSmoke })
			prefab.AddComponent<Animator> ();
		logic.ItemPrefab.AddComponent<ItemRef> ();
		logic.BufferScore.AddComponent<Alignment> ();
		logic.Arbalet.transform.parent = logic.ArbaletAll.transform;
		logic.ArrowBuffer.transform.parent = logic.Arbalet.transform;
		logic.Arrow.transform.parent = logic.ArrowBuffer.transform;
		logic.Struna.transform.parent = logic.Arbalet.transform;
		logic.SetArbaletDefaltPos ();

		logic.trainhedder = new Sprite ("TrainHead", 3f, 2f);
		logic.Cabbin = new Sprite ("Cabbin", 2f, 1.5f);
		logic.connector = new Sprite ("Connector", 0.4f, 0.2f);
		logic.NatyanutaStruna = new Sprite ("NatyanutaStruna", 1f, 0.1f);
		logic.ObychnaStruna = new Sprite ("ObychnaStruna", 1f, 0.1f);
		logic.TrainHead.GetComponent<SpriteRenderer> ().sprite = logic.trainhedder;
		logic.VagonPref.GetComponent<SpriteRenderer> ().sprite = logic.Cabbin;
		logic.sprites = Pictures.Select ((names, type) => new GameLogic.Sprites {
			type = (GameLogic.ItemType)type,
			multilanguage = true,
			sprites = names.Select (name => new Sprite (name, 1.5f, 1.5f)).ToArray (),
		}).ToArray ();
		logic.Phrases = new[] { "Wonderfull", "GreatJob", "Awesome", "YoureVerySmart", "YouWin", "IncorectTryAgain" };
		new GameObject ("GameManager").AddComponent<GameManager> ();
		return logic;
	}

	/// <summary>The pictures on the first train; the second carries the same ones.</summary>
	public static IEnumerable<GameObject> FirstTrain(GameLogic logic)
	{
		return logic.ItemsOnScreen.Where ((item, index) => index % 2 == 0);
	}

	/// <summary>Taps the picture of that name on the first train, as a touch would.</summary>
	public static bool Tap(GameLogic logic, string name)
	{
		GameObject picture = FirstTrain (logic).FirstOrDefault (item => item.GetComponent<SpriteRenderer> ().sprite.name == name);
		picture?.SendMessage ("OnMouseDown");
		return picture != null;
	}
}
