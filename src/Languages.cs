using UnityEngine;

public class Languages {
	public static Languages Instance = new Languages();

	/// <summary>
	/// The language is stored by its number in the Language enum; English when none is stored.
	/// </summary>
	public void Init()
	{
		GameLogic.Instance.curLang = (GameLogic.Language)PlayerPrefs.GetInt ("Language", (int)GameLogic.Language.English);
	}
}
