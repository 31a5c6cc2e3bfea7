using UnityEngine;

/// <summary>
/// A picture on a wagon. A tap answers the word asked, unless taps are blocked or the game is
/// paused.
/// </summary>
public class ItemRef : MonoBehaviour {
	public static ItemRef Instance;
	public string CurrentName;

	void Awake(){
		Instance = this;
	}
	public void SetSprite(Sprite sprite)
	{
		GetComponent<SpriteRenderer> ().sprite = sprite;
	}
	void OnMouseDown()
	{
		GameLogic logic = GameLogic.Instance;
		if (logic.ButtonEnable && !logic.PausePressed) {
			if (logic.CheckOnSame (GetComponent<SpriteRenderer> ().sprite.name, gameObject)) {
				logic.Score++;
				logic.right++;
			} else {
				logic.FingerShow (gameObject);
			}
		}
	}
}
