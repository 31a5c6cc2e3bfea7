/*
 * Runs a picture-matching round in which two trains of wagons carry the same row of pictures, one
 * picture is named aloud as the target, and a correct tap sets off a chain of tweens ending in an
 * arrow shot along a parabola. After the shot the pictures hide and a new row is built, until the
 * score reaches the level's target and the win screen opens. Awake must set Instance, and init
 * must build both trains, before Process runs, because Process indexes the wagon lists on every
 * call. The methods share state through public flags: PausePressed stops Process entirely,
 * PauseMode stops only the idle timer, queued voice replay and train motion, and Animating marks
 * the win screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using RateMePlugin;

public class GameLogic : MonoBehaviour {
	public ItemRef[] ImageLine;
	public Dictionary<string, string> SoundList = new Dictionary<string, string>();
	/// <summary>
	/// Assigned in Awake. ChooseWorkSpriteMass, init, PlayRightname and Smoke reach their fields
	/// through it rather than through this.
	/// </summary>
	public static GameLogic Instance;

	// Images
	public List<Sprite> ItemName = new List<Sprite>();
	/// <summary>
	/// Holds the ImageLineSize sprites of the current row, appended by SetGrid and emptied by
	/// Reset. ItemPick draws the target from it.
	/// </summary>
	public List<Sprite> PicturesInLine = new List<Sprite>();//Main line with images to choose	
	/// <summary>
	/// Holds both copies of each picture, one per train, added in pairs, so its count is twice
	/// ImageLineSize.
	/// </summary>
	public List<GameObject> ItemsOnScreen = new List<GameObject>();
	/// <summary>
	/// Index 0 is the train head and indexes 1 to ImageLineSize are wagons, as built by TrainSet.
	/// Wagon i+1 carries picture i.
	/// </summary>
	public List<GameObject> TrainMass1 = new List<GameObject>();
	public List<GameObject> TrainMass2 = new List<GameObject>();//technit list
	private List<GameObject> CloudMass = new List<GameObject>();

	private Sprite Cloud;
	public Sprite Cabbin;
	public Sprite trainhedder;
	public Sprite connector;
	public Sprite RightPic;
	/// <summary>
	/// NatyanutaStruna is put on Struna during RightEffect; ObychnaStruna is put back by SetupShoot
	/// and Activate.
	/// </summary>
	public Sprite NatyanutaStruna;
	public Sprite ObychnaStruna;
	public  List<Sprite> Vagons = new List<Sprite>();

	// Prefabs and gameobjects
	public GameObject ItemPrefab;
	public GameObject FadeMask;
	public GameObject FadeMaskPause;
	public GameObject Finger;
	public GameObject RightObject;
	public GameObject train;
	public GameObject VagonPref;
	public GameObject TrainHead;	
	public GameObject train1;
	public GameObject PointerFinger;
	public GameObject Hint;
	public GameObject Nimf;
	public GameObject ArrowBuffer;
	public GameObject Arrow;
	public GameObject Struna;
	public GameObject Arbalet;
	public GameObject ArbaletAll;
	public GameObject Winner;
	public GameObject CloudSmoke;
	public GameObject ButtonScore;
	public GameObject BufferScore;
	public GameObject Scene;
	public GameObject ButtonMenu;
	public GameObject ButtonMusic;
	public GameObject MiniFade;
	public GameObject ButtonSpeak;
	public GameObject ButtonPause;
	public GameObject ButtonReplay;
	public GameObject SettingsTable;

	// ItemReferences
	public ItemRef RightItem;
	public SpriteRenderer RightPictureSR;	

	// TextMesh
	public TextMesh ScoreText;

	// Animators
	public Animator AnimFinger;
	public Animator AnimHintPointer;
	public Animator TrainHeadAnim;
	public Animator VagonsAnim;
	public Animator Smoking;
	public Animator ScoreAnim;
	public Animator NimfAnim;
	public Animator Archer;
	public Animator WinnerAnim;
	public Animator RightShootAnim;

	public string[] Phrases;
	public string RandomName;

	/// <summary>
	/// Sounds
	/// </summary>
	public AudioClip Popav;
	public AudioClip WinSound;
	public AudioClip WrongSound;
	public AudioClip Menusound;
	public AudioClip TrainDuDu;
	public AudioClip TrainSound;
	public AudioClip MainTheme;
	public Language curLang;
	public AudioSource MainCameraSource;
	public AudioSource GameSceneSource;
	public AudioSource GameSoundsSource;
	/// <summary>
	/// Rebuilt on each SetupShoot; its completion calls Activate.
	/// </summary>
	public Sequence ArrowSequence;
	// Values
	public bool animationOver = false;
	public bool ButtonEnable = false;
	public bool TrainMoving = true;
	public bool IsPresedOn = false;
	/// <summary>
	/// Set by Pause, SetupShoot and the win branch of SmoothMove, and cleared at the end of
	/// RightEffect's chain. While true, Process freezes the trains and the idle timer but still
	/// flies the arrow.
	/// </summary>
	public bool PauseMode = false;
	/// <summary>
	/// Toggled by Pause; while set, Process returns without doing anything, so the arrow flight
	/// halts as well.
	/// </summary>
	public bool PausePressed = false;
	public bool ButtonActiv = true;
	public bool FingerEnabled = true;
	public bool TrainBuilded1 = false;
	public bool TrainBuilded = false;
	public bool PauseOnClick = false;
	/// <summary>
	/// Set by ShowWinScreen and cleared by init. While set, Pause is ignored and later hide
	/// callbacks do not reopen the win screen.
	/// </summary>
	public bool Animating = false;
	/// <summary>
	/// True from the end of SetupShoot until StopShooting, which Process calls once the flight time
	/// has run out.
	/// </summary>
	public bool StartParabolic = false;
	public bool jumping = false;
	public bool IsSettingsOnScreen = false;
	public bool IsSettingsMoving = false;

	public Vector3 TempScore;
	public Transform VagonPosition;
	public Transform Grid;
	/// <summary>
	/// init sets start to (0, -4.2, 0), the same spot SetArbaletDefaltPos gives ArbaletAll, so the
	/// arrow's arc begins at the crossbow.
	/// </summary>
	public Vector3 startRotation = Vector3.zero;
	public Vector3 TrainPos;
	public Vector3 start;
	/// <summary>
	/// Stores the coefficients a, b and c of y = a·x² + b·x + c in x, y and z.
	/// </summary>
	public Vector3 parabola;
	public Vector3 TrainStartPos;
	/// <summary>
	/// Counts idle seconds. It is reset by PlayRightname and ShowRightObject, and Process fires the
	/// "Hint" trigger each time it reaches 13.
	/// </summary>
	public float timer = 0f;
	/// <summary>
	/// Half a cabin width plus half a connector width, set in TrainSet. It spaces the wagons and
	/// also offsets the train-end positions in Process.
	/// </summary>
	public float VagonSize = 0f;
	public float NormalScale = 1.5f;
	public float dx = 3f;
	public float dy = 3f;
	public float jump_start_x;
	public float jump_target_x;
	public float jump_time;
	/// <summary>
	/// Process reads TrainMass2[3] and index 2 of both lists directly, so the trains need at least
	/// three wagons.
	/// </summary>
	public int ImageLineSize = 3;
	public int Speed = 5;
	/// <summary>
	/// Only 1 and 2 have a winning score in IsGameOver; any other level plays on without end.
	/// </summary>
	public int Level;
	public float jump_duration;
	public int Score;
	/// <summary>
	/// Counts recycled trains. When it reaches 2, Process resets it and shows the smoke with its
	/// sound.
	/// </summary>
	public int TrainPassCount = 0;
	private int LineCount = 0;
	public int wrong;
	public int right;
	private int VagonsIndex = 0;
	public double LastVagonHalfSize = 0f;
	public double EndOfTrain1;
	public double EndOfTrain2;
	public double TrdVagon1;
	public double TrdVagon2;
	public ParticleSystem Balloons;
	/// <summary>
	/// The arrow shrinks linearly from the max to the min scale over one flight.
	/// </summary>
	private float arrowMaxScale = 1f;
	private float arrowMinScale = 0.5f;
	/// <summary>
	/// These flags record a voice request made while GameSoundsSource was busy. Process retries
	/// each such request every unpaused call until it can play.
	/// </summary>
	private bool NeedToPlay = false;
	private bool NeedToPlayGood = false;

	/// <summary>
	/// One picture category. The multilanguage flag is passed to LanguageAudio when the category's
	/// sounds are preloaded.
	/// </summary>
	[System.Serializable]
	public struct Sprites {
		
		public ItemType type;
		public bool multilanguage;
		public Sprite[] sprites;
	}
	/// <summary>
	/// The values are explicit and not in order (Hebrew is 17 and comes after Hindi at 50), so
	/// reordering the members leaves their numbers unchanged.
	/// </summary>
	public enum Language	{
		Arabic   = 1,
		Chinese  = 6,
		Czech    = 7,
		Danish   = 8,
		Dutch    = 9,
		English  = 10,
		Finnish  = 13,
		French   = 14,
		German   = 15,
		Greek    = 16,
		Italian  = 21,
		Japanese = 22,
		Norwegian= 26,
		Polish   = 27,
		Portuguese=28,
		Romanian = 29,
		Russian  = 30,
		Spanish  = 34,
		Swedish  = 35,
		Turkish  = 37,
		Hindi    = 50,
		Hebrew   = 17,
		Indonesian=20,
		Korean   = 23,
		Thai     = 36,
		Ukrainian= 38
	};
	/// <summary>
	/// ChooseWorkSpriteMass picks one of these at random and looks it up in the sprites table.
	/// </summary>
	public enum ItemType
	{
		Clothing,
		Vegetables,
		Music,
		Fruits,
		Transport,
		Animals
	}
	public   Sprites[] sprites;
	public ItemType currtype;



	/// <summary>
	/// Pausing freezes the animations, brings up the menu, music and replay buttons and the dim
	/// mask; a second call undoes all of it. Calls are ignored while the win screen is up.
	/// </summary>
	public void Pause(){
		if (!Animating) {
			if (!PausePressed) {
				PauseAll(true);
				ShowExtraButtons(false);
				PauseMode = true;
				EnableFadePause(true);
				PausePressed = true;
			} else if (PausePressed) {
				ShowExtraButtons(true);
				PauseAll (false);
				PausePressed = false;
				PauseMode = false;
				EnableFadePause(false);
			}	
		}
	}

	/// <summary>
	/// Choses the work sprite mass.
	/// </summary>
	public void ChooseWorkSpriteMass()
	{
		// Stops at the first table entry whose type matches. If no entry matches, ItemName stays
		// empty and SetGrid would index an empty list, so each ItemType needs an entry with at
		// least ImageLineSize sprites.
		Instance.ItemName.Clear();
		ItemType type = GameManager.GetRandomEnum<ItemType>();
		for (int i = 0; i < sprites.Length; i++) {
			if(sprites[i].type == type)
			{
				for (int j = 0; j < sprites[i].sprites.Length; j++) {
					ItemName.Add(sprites[i].sprites[j]);
				}
				return;
			}
		}
	}
	/// <summary>
	/// Each sound is keyed by its sprite's name and grouped under the category name. PlayRightname
	/// later looks sounds up by sprite name, so sprite names must match the sound names.
	/// </summary>
	public void PreloadSounds()
	{
		for (int i = 0; i < sprites.Length; i++) {
			Sprites temp = sprites[i];
			string mapName = temp.type.ToString();
			for (int j = 0; j < temp.sprites.Length; j++) {
				string sprName = temp.sprites[j].name;
				LanguageAudio.Instance.LoadSoundByName(sprName, temp.multilanguage, mapName);
			}
		}
	}
	/// <summary>
	/// Phrases are loaded as multilanguage under the fixed group "FRAZES".
	/// </summary>
	public void PreloadSoundsPhrases()
	{
		string phrasesSceneName = "FRAZES";	
		for (int i = 0; i < Phrases.Length; i++) {
			string itemName = Phrases[i];
			LanguageAudio.Instance.LoadSoundByName(itemName, true, phrasesSceneName);
		}
	}

	/// <summary>
	/// Reset comes first so leftover pictures go and the score text updates. The language systems
	/// are initialised before the preloads because those go through LanguageAudio.
	/// </summary>
	public void init()
	{
		Reset();
		Balloons.Stop();
		ButtonPause.SetActive(true);
		RightShootAnim.enabled = false;
		ButtonEnable = true;
		ShowExtraButtons(true);
		wrong = 2;
		Animating = false;

		BufferScore.GetComponent<Alignment>().SetAlignment();

		Languages.Instance.Init(); 
		LanguageAudio.Instance.Init();
		PreloadSounds();
		PreloadSoundsPhrases();
		AnimTable.Instanse.init();
		PauseMode = false;
		PauseMusic(false);
		// Both trains start at TrainStartPos. Process relies on these lists being filled.
		TrainMass1 = TrainSet (train);
		TrainMass2 = TrainSet (train1);
		Hint.GetComponent<SpriteRenderer>().sprite = Cloud;
		Instance.SettingsTable.transform.position = new Vector3 (0, 6.72f, 3.44f);
		Instance.IsSettingsOnScreen = false;
		Instance.IsSettingsMoving = false;
		// Parenting makes the pointer follow the hint's transform.
		PointerFinger.transform.parent = Hint.transform;
		Archer.enabled = true;	
		ShowAnimation (true);
		Smoke (false, false);
		start = new Vector3 (0.0f, -4.2f, 0.0f);
		startRotation = Vector3.zero;
		ScoreAnim.enabled = true;
		Winner.SetActive (false);

		ButtonSpeak.SetActive (true);
		WinnerAnim.enabled = false;
		TempScore = BufferScore.transform.position;
		ManagerGoogle.Instance.ShowSmallBanner ();
		AudioController.PlayMusic (MainCameraSource, MainTheme, true);
		AudioController.PlayStream (GameSceneSource, TrainSound, true); 
	}
	/// <summary>
	/// Returns every crossbow part to its rest pose. ArbaletAll's position equals start, the
	/// arrow's launch point.
	/// </summary>
	public void SetArbaletDefaltPos()
	{		
		Arrow.transform.localPosition = new Vector3 (0f, 0.5f, 0f);
		ArrowBuffer.transform.localPosition = Vector3.zero;
		Arbalet.transform.localPosition = new Vector3 (0f, 0f, -0.079f);
		ArbaletAll.transform.localPosition = new Vector3 (0f, -4.2f, 0f);
		ArbaletAll.transform.rotation = Quaternion.Euler (Vector3.zero);
	}
	/// <summary>
	/// true freezes the picked picture's tween, the train animators, the smoke and the archer, and
	/// false resumes them. RightShootAnim is switched off either way.
	/// </summary>
	public void PauseAll(bool param){
		
		 if (RightObject != null) {
			GEffects.PauseTransition (RightObject, param);
		}
		ShowAnimation (!param);
		Smoking.enabled = !param;
		RightShootAnim.enabled = false;
		Archer.enabled = !param;
	}
	public void PauseMusic(bool param){
		AudioController.PauseMusics (param);
		AudioController.PauseStreams (param);
	}
	/// <summary>
	/// Shows the win screen.
	/// </summary>
	public void ShowWinScreen()
	{
		// Setting Animating blocks Pause and stops later SmoothMove callbacks from opening this
		// screen again. The winner animator starts only after ShowItem finishes showing Winner.
		Balloons.Play ();
		RateMeModule.Instance.ShowDialogue (true, false);		    
		Animating = true;
		PauseAll (true);
		ShowExtraButtons (true);
		ButtonPause.SetActive (false);
		ShowAnimation (false);
		Smoke (false, false);
		ManagerGoogle.Instance.HideSmallBanner ();
		Winner.SetActive (true);
		ButtonSpeak.SetActive (false);
		ScoreAnim.SetBool ("StarsWiner", true);
		ButtonScore.transform.position = new Vector3 (-2, -0.8f, 0);
		GEffects.ShowItem(Winner,0.3f, delegate {
			WinnerAnim.enabled = true;
		}, true);
	}
	/// <summary>
	/// Same as Reset: it only clears the row and refreshes the score text.
	/// </summary>
	public void ReloadScreen(){
		Reset ();
	}
	/// <summary>
	/// Runs before any other method here, so Instance is ready for init.
	/// </summary>
	void Awake(){
		Instance = this;
	}
	/// <summary>
	/// The order matters: Reset clears the old row, SetGrid fills PicturesInLine, ItemPick needs
	/// that list to choose RandomName, and PlayRightname speaks the chosen name.
	/// </summary>
	public void  NextItemLine()
	{	
		Reset();
		SetGrid();
		ItemPick ();
		PlayRightname();
		LineCount++;
	}
	public void SetGrid()
	{
		ChooseWorkSpriteMass ();
		// After the in-place shuffle, the first ImageLineSize entries are a random pick; with 8
		// sprites and ImageLineSize 3, any 3 of the 8 can appear, in random order.
		Shuffle (ItemName);
		for (int i = 0; i < ImageLineSize; i++) {
			PicturesInLine.Add (ItemName [i]);
			GameObject temp = Instantiate (ItemPrefab) as GameObject;
			GameObject temp1 = Instantiate (ItemPrefab) as GameObject;
			// The offset of 1 skips the head at index 0. Both trains receive the same sprite, so
			// both show the same row.
			temp.transform.parent = TrainMass1 [i + 1].transform;
			temp.transform.localPosition = new Vector3 (0.0f, 1.5f, -1f);
			temp1.transform.parent = TrainMass2 [i + 1].transform;
			temp1.transform.localPosition = new Vector3 (0f, 1.5f, -1f);
			ItemsOnScreen.Add (temp);
			ItemsOnScreen.Add (temp1);

			ItemRef tempItemRef = temp.GetComponent<ItemRef> ();
			tempItemRef.SetSprite (ItemName [i]);
			ItemRef tempItemRef1 = temp1.GetComponent<ItemRef> ();
			tempItemRef1.SetSprite (ItemName [i]);
		}
	}

	public void ItemPick()
	{
		// The integer Range excludes its upper bound, so the index is 0 to Count−1.
		int PickItem = UnityEngine.Random.Range(0, PicturesInLine.Count);
		ItemRef.Instance.CurrentName = PicturesInLine [PickItem].name;
		RandomName = PicturesInLine[PickItem].name;
		RightPic = PicturesInLine[PickItem];	
		ShowRightObject();
	}

	/// <summary>
	/// Destroys the objects after 0.1 s but leaves both lists holding the entries.
	/// </summary>
	public void Removetrain(){
		foreach(GameObject a in TrainMass1)
		{
			Destroy (a,0.1f);
		}
		foreach(GameObject a in TrainMass2)
		{
			Destroy (a,0.1f);
		}
	}



	
	/// <summary>
	/// While another clip plays, this only sets NeedToPlay, and Process calls it again later. On
	/// playing, it resets timer so the hint countdown starts over.
	/// </summary>
	public void PlayRightname()
	{
		if(GameSoundsSource.isPlaying)
			NeedToPlay = true;
		else
		{
			if (LanguageAudio.Instance.GetSoundByName (Instance.RandomName, true)) {

				AudioController.StopStream (GameSoundsSource);
				AudioController.PlayStream (GameSoundsSource, LanguageAudio.Instance.GetSoundByName(RandomName, true), false);
				NeedToPlay = false;
				timer = 0;
			} else {
				Debug.Log ("Sound not found = " + RandomName);
				return;
			}
		}
	}

	public void PlayGoodWord()
	{
		if (GameSoundsSource.isPlaying) {
			NeedToPlayGood = true;
		} else {
			// The word is chosen when the clip can actually play, not when it was requested.
			int PickItem = UnityEngine.Random.Range (0, GoodWords.Length);
			if (!LanguageAudio.Instance.GetSoundByName (GoodWords [PickItem], true)) {
				Debug.Log ("sounLoad Fail");
				return;
			}
			AudioController.StopStream (GameSoundsSource);
			AudioController.PlayStream (GameSoundsSource, LanguageAudio.Instance.GetSoundByName (GoodWords [PickItem], true), false);	
			NeedToPlayGood = false;
		
		}
	}

	public string[] GoodWords = { "Wonderfull", "GreatJob", "Awesome", "YoureVerySmart" };

	/// <summary>
	/// A match disables the picture buttons until SmoothMove shows the next row, and it starts the
	/// success animation.
	/// </summary>
	public bool CheckOnSame(string Name, GameObject RightObj)
	{		
		if (RandomName == Name)
		{
			ButtonEnable = false;
			RightEffect(RightObj);
		}

		return RandomName == Name;
	}

	/// <summary>
	/// Keeps the picked object in RightObject so PauseAll can pause its tween, and records its
	/// scale so the chain can restore it.
	/// </summary>
	public void RightEffect(GameObject RightObj){	
		RightObject = RightObj;	
		NormalScale = RightObj.transform.localScale.x;	
		RightPictureSR = RightObj.GetComponent<SpriteRenderer>();
		// Raises the picture by one sorting step so it draws above its neighbours during the
		// effect.
		RightPictureSR.sortingOrder = RightPictureSR.sortingOrder + 1;
		// Each step starts in the previous one's callback: move, then pause and replay the name
		// while the string fades and changes, then enlarge, then spin, then shoot and enlarge,
		// then restore scale, and finally SmoothMove and clear PauseMode.
		GEffects.Move(RightObj, 0.1f, 0.0f, 1.5f,0f,null,
			delegate {			
				PauseAll(true);
				timer = 0;
				PlayRightname();
						Callback temp = delegate {
							Struna.GetComponent<SpriteRenderer> ().sprite = NatyanutaStruna;
						};
						GEffects.Fade (Struna, 0.1f, 0f, 1f, 0f, null, temp);

						temp = delegate {
							// Praise plays from the second right answer onward, except when Score
							// is 5.
							if (right >= 2 && Score != 5) {
								PlayGoodWord ();
							}
							ShowAnimation (false);
							Callback temp_ = delegate {
								SetupShoot (RightObject);
									
								GEffects.Scale (RightObj, 0.5f, 1.5f, 1.5f, 2f, delegate {
								}, delegate {

									Callback temp1 = delegate {
										SmoothMove ();
										HOTween.To (ArrowBuffer.transform, 0.1f, "localScale", new Vector3 (1, 1, 0));
									PauseMode = false;
								};
									GEffects.Scale (RightObj, 0.1f, NormalScale, NormalScale, 0f, null, temp1);
							});
						};
							GEffects.Rotate (RightObj, 0.3f, 360f, 0f, null, temp_);
					};
					GEffects.Scale (RightObj, 0.1f, 1.3f, 1.3f, 0f, null, temp); 
		});
	}
	/// <summary>
	/// Uses exact equality, so Level 1 ends at 5 and Level 2 at 10, and a score past the target
	/// does not count.
	/// </summary>
	public bool IsGameOver()
	{
		if (Level == 1)
			return (Score == 5);
		else if (Level == 2)
			return (Score == 10);
		else
			return false;
	}

	/// <summary>
	/// The win sound plays here; the win screen itself opens from the hide callbacks below.
	/// </summary>
	public void SmoothMove(){
		if (IsGameOver ()) {
			AudioController.PlayStream (GameSceneSource, WinSound, false);
			if (LanguageAudio.Instance.GetSoundByName ("YouWin", true)) {
				AudioController.PlaySound (LanguageAudio.Instance.GetSoundByName ("YouWin", true));			
			}
		}
		for (int i = 0; i < ItemsOnScreen.Count; i++) {
			// A C# for loop shares one variable across all iterations, so each callback needs its
			// own copy of the index.
			int a = i;
			GEffects.HideItem (ItemsOnScreen [i], 0.2f, delegate {
				// Checked again inside each callback, so the first picture to finish hiding opens
				// the win screen (the others find Animating set) and stops the next line from
				// being built.
				if (IsGameOver ()) {
						
					if (!Animating)
						ShowWinScreen ();
					PauseMode = true;
					return;
				}
				// Only the callback for the last index builds the next row. At that point
				// ItemsOnScreen still has the old count, for example 6 with three pictures.
				if (a == (ItemsOnScreen.Count - 1)) {
					NextItemLine ();

					// NextItemLine has already replaced the list, so this shows the new pictures.
					// Each one re-enables the buttons when it finishes.
					for (int j = 0; j < ItemsOnScreen.Count; j++) {
						GEffects.ShowItem (ItemsOnScreen [j], 1.5f, 
							delegate {
								ButtonEnable=true;

							}, true);			
					}
				}
				}, true);
		}
	}
	/// <summary>
	/// Fades the hint out first so the sprite swap is hidden, then fades it up to 0.8.
	/// </summary>
	public void ShowHint(Sprite right)
	{
		Callback temp = delegate {
			Hint.GetComponent<SpriteRenderer>().sprite = right;
			GEffects.Fade(Hint,0.3f, 0f, 0.8f, 0f, null, null);
		};
		GEffects.Fade(Hint,0.1f, 1f, 0f, 0f, null, temp);
	}
	/// <summary>
	/// true shows only the speak button; false hides it and shows menu, music, mini fade and
	/// replay.
	/// </summary>
	public void ShowExtraButtons(bool param)
	{
		ButtonMenu.SetActive (!param);
		ButtonMusic.SetActive (!param);
		MiniFade.SetActive (!param);
		ButtonSpeak.SetActive(param);
		ButtonReplay.SetActive (!param);
	}
	/// <summary>
	/// After the hint appears, the pointer animates until Finger's fade-out completes, then stops.
	/// ButtonActiv is set five seconds after that.
	/// </summary>
	public void ShowRightObject()
	{
		timer = 0f;
		GEffects.ShowItem(Hint,0.5f, delegate { 
		AnimHintPointer.enabled = true;
		ShowHint(RightPic);
			PointerFinger.SetActive(true);
			Callback temp = delegate{
				AnimHintPointer.enabled = false;
				PointerFinger.SetActive(false);
				PlayButtonHolderVoid();
			};
			GEffects.FadeOut(Finger, 0.2f, 1f, null,temp);
		}, false);
	}
	public void PlayButtonHolderVoid()
	{
		StartCoroutine (PlayButtonHolder ());
	}
	public IEnumerator PlayButtonHolder()
	{
		yield return new WaitForSeconds (5f);
		ButtonActiv=true;
	}
	/// <summary>
	/// Fingers the show.
	/// </summary>
	/// <param name="_parent">_parent.</param>
	public void FingerShow(GameObject _parent)
	{
		// The flag lets only one hint finger exist at a time until its fade-out callback
		// re-enables it.
		if (FingerEnabled) {
			FingerEnabled = false;
			if(LanguageAudio.Instance.GetSoundByName("IncorectTryAgain",true))
			{
				AudioController.PlaySound(LanguageAudio.Instance.GetSoundByName("IncorectTryAgain",true));			
			}
			GameObject _Finger = Instantiate (Finger) as GameObject;
			_Finger.transform.parent = _parent.transform;
			// Ten sorting steps above the wrong picture and half a unit nearer in z, so the finger
			// draws over it.
			_Finger.GetComponent<SpriteRenderer> ().sortingOrder = _parent.GetComponent<SpriteRenderer> ().sortingOrder + 10;
			Vector3 pos = _parent.transform.position;
			pos.z -= 0.5f;
			_Finger.transform.position = pos;
			_Finger.SetActive (true);
			GEffects.ShowItem (_Finger, 0.5f, delegate {
				_Finger.GetComponent<Animator> ().enabled = true;
				Callback tempCallback = delegate {					
					_Finger.GetComponent<Animator> ().enabled = false;
					_Finger.SetActive (false);
					FingerEnabled = true;
				};
				GEffects.FadeOut (_Finger, 0.2f, 2f, null, tempCallback);
			}, false);
		}
	}
	/// <summary>
	/// Writes the parabola as the line through p1 and p2 plus a·(x−p1.x)(x−p2.x). That term is zero
	/// at both points, so a is chosen to make the curve pass through p3. The three x values must
	/// differ, or a denominator is zero.
	/// </summary>
	public void CalculateParabola(Vector2 p1, Vector2 p2, Vector2 p3)
	{
		float x = p3.x;
		float y = p3.y;
		float slope = ((p2.y - p1.y) / (p2.x - p1.x));
		// Example: p1 (0,−4.2), p2 (1,3), p3 (2,1). The slope is 7.2, the line at x=2 gives 10.2,
		// and a = (1−10.2)/((2−0)(2−1)) = −4.6. That gives b = 11.8 and c = −4.2.
		float a = (y - ( x * ( p2.y - p1.y ) + p2.x * p1.y - p1.x * p2.y ) / ( p2.x - p1.x )) / 
			((x * (x - p1.x - p2.x) + p1.x * p2.x));
		float b = slope - a * (p1.x + p2.x); 
		float c = ( p2.x * p1.y - p1.x * p2.y ) / ( p2.x - p1.x ) + a * p1.x * p2.x;
		parabola = new Vector3 (a,b,c);
	}
	/// <summary>
	/// With the example coefficients, x = 2 gives −18.4 + 23.6 − 4.2 = 1, the target height.
	/// </summary>
	public float GetHeight(float x)
	{
		float a = parabola.x * x * x;
		float b = parabola.y * x;
		float c = parabola.z;
		return a + b + c;
	}
	/// <summary>
	/// Gets the items animated.
	/// </summary>
	public void GetItemsAnimated()
	{
			// A single animation is applied to every picture, each with its own index. The integer
			// Range gives 0 to 9, so animMas needs at least ten entries.
			int AnimIndex = UnityEngine.Random.Range(0, 10);
				for (int i = 0; i < ItemsOnScreen.Count; i++)
				{
				AnimTable.Instanse.animMas[AnimIndex](ItemsOnScreen[i], i);
			}
	}
	/// <summary>
	/// Each holder starts a coroutine that clears an animator flag after a fixed delay: 2 s for the
	/// score flags and 7 s for NimfAnim.
	/// </summary>
	public void Holder()
	{
		StartCoroutine(WaitforAnim());
	}
	public void Holder1()
	{
		StartCoroutine(WaitforAnim1());
	}
	/// <summary>
	/// This reaches every Animator under both trains, including those on pictures parented to
	/// wagons.
	/// </summary>
	public void ShowAnimation (bool param)
	{
		foreach(Animator a in train.GetComponentsInChildren<Animator>())
		{
			a.enabled = param;
		}		
		foreach(Animator a in train1.GetComponentsInChildren<Animator>())
		{
			a.enabled = param;
		}
	}
	/// <summary>
	/// When hiding, the mask is deactivated only in the fade's callback, so the fade stays visible.
	/// EnableFadePause below does the same with the pause mask.
	/// </summary>
	public void EnableFade(bool enable)
	{
		float sec = 0.1f;
		if (enable) {
			
			FadeMask.SetActive(true);
			GEffects.Fade(FadeMask, sec, 0f, 0.5f, 0f, null,null); 
		} else if (!enable) {			
			Callback temp = delegate{
				FadeMask.SetActive(false);
			};
			GEffects.Fade(FadeMask, sec, 0.5f, 0f, 0f, null, temp); 
		}
	}
	public void EnableFadePause(bool enable)
	{
		float sec = 0.1f;
		if (enable) {
			
			FadeMaskPause.SetActive(true);
			GEffects.Fade(FadeMaskPause, sec, 0f, 0.5f, 0f, null,null); 
		} else if (!enable) {			
			Callback temp = delegate{
				FadeMaskPause.SetActive(false);
			};
			GEffects.Fade(FadeMaskPause, sec, 0.5f, 0f, 0f, null, temp); 
		}
	}
	IEnumerator HoldOn()
	{
		yield return new WaitForSeconds (2f);
	}
	/// <summary>
	/// Fisher–Yates in place. Each slot i−1, from the last down to the first, swaps with a random
	/// slot at or before it. The caller's list is modified and returned; an empty list is returned
	/// unchanged.
	/// </summary>
	public List<Sprite> Shuffle(List<Sprite> list)
	{
		
		for (int i = list.Count; i > 0; i--) {
			
			int j = UnityEngine.Random.Range (0, i);
			
			Sprite temp = list[i - 1];
			
			list[i - 1] = list[j];
			
			list[j] = temp;
		}
		return list;
	}
	
	
	public IEnumerator WaitforAnim1()
	{
		yield return new WaitForSeconds (2f);
		ScoreAnim.SetBool ("StarsWiner", false);		
	}
	public IEnumerator WaitforAnim()
	{
		yield return new WaitForSeconds (2f);
		ScoreAnim.SetBool("Activ", false);
	}
	public void HolderRock()
	{
		StartCoroutine (WaitforAnimRock ());
	}
	public IEnumerator WaitforAnimRock()
	{
		yield return new WaitForSeconds (7f);
		NimfAnim.SetBool ("Active", false);
	}
	/// <summary>
	/// Also overwrites TrainStartPos, which Process uses when recycling trains. Wagons are laid out
	/// leftward from the head, which sits at the train's origin.
	/// </summary>
	public List<GameObject> TrainSet(GameObject _train)
	{
		List<GameObject> trainMass = new List<GameObject> ();
		TrainStartPos = new Vector3 (-12f, -2f, -0.13f);
		_train.transform.position = TrainStartPos;
		GameObject tempTrainHead = Instantiate (TrainHead) as GameObject;
		tempTrainHead.transform.parent = _train.transform;
		trainMass.Add (tempTrainHead);
		tempTrainHead.transform.localPosition = Vector3.zero;
		// Example: with a head 2 wide, a cabin 1.6 wide and a connector 0.4 wide, VagonSize is 1.0
		// and the wagons land at x −2.1, −4.0 and −5.9.
		float LastVagonHalfSize = trainhedder.bounds.size.x * 0.5f;
		Vector3 pos = tempTrainHead.transform.localPosition;
		for (int i = 0; i < ImageLineSize; i++) {
			
			VagonSize = Cabbin.bounds.size.x * 0.5f + connector.bounds.size.x * 0.5f;



			
			GameObject tempVagon = Instantiate (VagonPref) as GameObject;
			trainMass.Add (tempVagon);
			// Even-indexed wagons start their animation 0.09 s late, which staggers them against
			// the odd ones.
			if (i % 2 == 0) {
				VagonHolderVoid (tempVagon);
			} else {
				tempVagon.GetComponent<Animator> ().SetBool ("Activate", true);
			}
			tempVagon.transform.parent = _train.transform;
			
			pos.x -= (VagonSize + LastVagonHalfSize) + 0.1f;
			tempVagon.transform.localPosition = pos;
			LastVagonHalfSize = Cabbin.bounds.size.x * 0.5f;
		}
		TrainBuilded = true;
		return trainMass;
	}
	public void VagonHolderVoid(GameObject obj)
	{
		StartCoroutine (VagonHolder(obj));
	}
	public IEnumerator VagonHolder(GameObject obj)
	{
		yield return new WaitForSeconds (0.09f);
		obj.GetComponent<Animator> ().SetBool ("Activate", true);
	}

	/// <summary>
	/// Also enables VagonsAnim each time.
	/// </summary>
	public void MoveTrain(GameObject thisTrain){
		VagonsAnim.enabled = true;
		TrainPos = thisTrain.transform.position;
		// At Speed 5 and a 0.02 s frame, the train advances 0.1 units.
		TrainPos.x += Speed * Time.deltaTime;
		thisTrain.transform.position = TrainPos;
	}

	/// <summary>
	/// EnableSoung only adds the TrainDuDu clip; visibility follows the first flag.
	/// </summary>
	public void Smoke(bool visible, bool EnableSoung){
		
		CloudSmoke.SetActive (visible);
		CloudSmoke.GetComponent<Animator> ().enabled = visible;
		if(EnableSoung)
		{AudioController.PlaySound(Instance.TrainDuDu);}
	}

	/// <summary>
	/// Runs when ArrowSequence completes and returns the string to its normal sprite.
	/// </summary>
	private void Activate(){		
		Struna.GetComponent<SpriteRenderer> ().sprite = ObychnaStruna;
		GEffects.Fade (Struna, 0.5f, 0.1f, 1f, 0f, null, null);
	}

	/// <summary>
	/// Aims the arrow at the picked picture. PauseMode is set so the trains stop during the shot.
	/// </summary>
	public  void SetupShoot (GameObject RightObject){
		Struna.GetComponent<SpriteRenderer> ().sprite = ObychnaStruna;
		GEffects.Fade (Struna, 0.5f, 0.1f, 1f, 0f, null, null);
		PauseMode = true;
		LastArrowPoint = start;
		Archer.enabled = false;
		SetArbaletDefaltPos ();
		Hint.GetComponent<SpriteRenderer> ().sprite = Cloud;
		Vector3 pos = RightObject.transform.position;
		// Angle in degrees from start to the target. From (0,−4.2) to (2,1) it is about 69°.
		float endRotation = Mathf.Atan2 (pos.y - start.y, pos.x - start.x) * 180 / Mathf.PI;
		// This mirrors the angle by side: (2,1) becomes 360−69 = 291, (−2,1) becomes 180−111 = 69,
		// and a target at x = 0 keeps 90.
		endRotation = pos.x < 0 ? 180 - endRotation:endRotation;
		endRotation = pos.x > 0 ? 360 - endRotation:endRotation;
		float halfx = (start.x + pos.x) * 0.5f;
		Vector2 p1 = new Vector2 (start.x, start.y);
		// The control point sits 2 units above the target at the horizontal midpoint, which makes
		// the arc bow upward.
		Vector2 p2 = new Vector2 (halfx, pos.y + 2f);
		Vector2 p3 = new Vector2 (pos.x, pos.y);
		CalculateParabola (p1, p2, p3);
		jump_start_x = p1.x;
		jump_target_x = pos.x;
		jumping = true;
		jump_time = 0f;
		jump_duration = 0.5f;
		tempScl = arrowMaxScale;
		
		ArrowSequence = new Sequence (new SequenceParms ().OnComplete (Activate));
		// Only targets far enough to the side turn the crossbow. For example, (1,1) gives about
		// 281 and skips the turn.
		if (endRotation > 290 || endRotation < 70) {
			ArrowSequence.Append(HOTween.To(Arbalet.transform, 0.5f, "rotation", new Vector3(0f, 0f, endRotation)));
			ArrowSequence.Append(HOTween.To(Arbalet.transform, 0.5f, "rotation", Vector3.zero));
		}
		ArrowSequence.Play ();
		SetArbaletDefaltPos ();
		// Set last, so Process starts the flight on its next call.
		StartParabolic = true;
	}
	/// <summary>
	/// Plays the hit sound, then fades the arrow out, puts it back on the crossbow and fades it in.
	/// The buffer shrinks to 0.7 at once and the flight ends.
	/// </summary>
	public void StopShooting()
	{
		AudioController.PlaySound(Popav);

		RightShootAnim.enabled = true;
		Callback temp = delegate{
			RightShootAnim.enabled = false;
			ShowAnimation (true);
			ArrowBuffer.SetActive(false);
			ArrowBuffer.transform.localPosition = Vector3.zero;
			Arrow.transform.localRotation = Quaternion.Euler (Vector3.zero);
			Vector3 arrPos = Vector3.zero;
			arrPos.y += 0.5f;
			Arrow.transform.localPosition = arrPos;
			ArrowBuffer.SetActive(true);
			Arrow.SetActive (true);
			Archer.enabled = true;
			Callback temp1 = delegate {
				Arrow.transform.localScale = new Vector3 (1, 1, 1);
			};
			GEffects.Fade(Arrow,0.5f,0f,1f,2f,null,temp1);
		};
		GEffects.Fade(Arrow,0.5f,1f,0f,1f,null,temp);
		
		ArrowBuffer.transform.localScale = new Vector3(0.7f,0.7f,1f);
		StartParabolic = false;
		ArrowBuffer.transform.localRotation = Quaternion.Euler (Vector3.zero);
		ArrowBuffer.SetActive (true);
	}
	/// <summary>
	/// LastArrowPoint holds the previous sample of the flight so Process can derive the arrow's
	/// heading.
	/// </summary>
	private Vector2 LastArrowPoint;
	private Vector2 ArrowPoint;
	private float tempScl;
	/// <summary>
	/// Reads Time.deltaTime, so it expects one call per frame.
	/// </summary>
	public void Process(){
		if(!PausePressed)
		{
		if (StartParabolic) {
			jump_time += Time.deltaTime;
			// x moves linearly to the target over jump_duration. Lerp clamps t at 1, so at 0.25 of
			// 0.5 s x is at the midpoint, and once time runs out x stays on the target.
			float lerpX = Mathf.Lerp (jump_start_x, jump_target_x, jump_time / jump_duration);
			float lerpY = GetHeight(lerpX);
			ArrowBuffer.transform.position = new Vector2(lerpX, lerpY);
			ArrowPoint = new Vector2(lerpX, lerpY);
			// The heading comes from the last two sampled points. LastArrowPoint is seeded with
			// start in SetupShoot, so the first frame aims from the launch point.
			float rotatArrow = Mathf.Atan2 (ArrowPoint.y - LastArrowPoint.y, ArrowPoint.x - LastArrowPoint.x) * 180 / Mathf.PI - 90;
			LastArrowPoint = ArrowPoint;
			ArrowBuffer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotatArrow));
			// The subtracted 90° turns the object's +y axis along the direction of travel.
			float scale = Mathf.Lerp(arrowMaxScale, arrowMinScale, jump_time / jump_duration);
		ArrowBuffer.transform.localScale = new Vector3(scale, scale, scale);
		
			// The check follows the move, so the last frame leaves the arrow on the target.
			if (jump_time > jump_duration) {
				StopShooting();
			}
		}
			// This block is skipped while a shot is being set up or while the win screen holds
			// PauseMode.
			if (!PauseMode) {
			if(!StartParabolic)
			{
					timer += Time.deltaTime;
				// The idle count pauses during a flight.
				if (timer >= 13f) {
				ScoreAnim.SetTrigger ("Hint");
				timer = 0f;
				}
			}
						// These retry voice requests deferred because GameSoundsSource was busy.
						if(NeedToPlay)
				{
					PlayRightname ();
				}
						if (NeedToPlayGood) {
					PlayGoodWord ();
				}

			// EndOfTrain1 is the position of the last wagon of train minus VagonSize. EndOfTrain2
			// uses wagon 3, which is the last only when ImageLineSize is 3.
			EndOfTrain1 = TrainMass1[TrainMass1.Count-1].transform.position.x - VagonSize;
			// Index 2 is the second wagon, since index 0 is the head.
			EndOfTrain2 = TrainMass2 [3].transform.position.x - VagonSize;
			TrdVagon1 = TrainMass1 [2].transform.position.x;
			TrdVagon2 = TrainMass2 [2].transform.position.x;
				// train1 moves only once train's tail has crossed x = 0.
				if (EndOfTrain1 > 0) {
					MoveTrain (train1);
				}
					
				if (TrainPassCount == 2) {
					TrainPassCount = 0;
					Smoke (true, true);
				}
				// When train's tail passes GetScreen.right, train jumps to train1's place and
				// train1 returns to the start, so the two trains alternate. Each swap counts
				// toward the smoke.
				if (EndOfTrain1 > GetScreen.right) {
					Smoke (false, false);
					train.transform.position = train1.transform.position;
					TrainPassCount++;
					train1.transform.position = TrainStartPos;
				}
				// train moves while either train's second wagon is still left of GetScreen.left.
				if (TrdVagon1 < GetScreen.left || TrdVagon2 < GetScreen.left) {
					MoveTrain (train);
				}
			
		}
		}
	}
	/// <summary>
	/// Clears the list immediately while delaying destruction by 0.1 s, so a new row can be added
	/// in the same frame.
	/// </summary>
	public void Reset(){
		ScoreText.text = "" + Score;
		
		PicturesInLine.Clear ();
		AnimFinger.enabled = false;
		foreach (GameObject item in ItemsOnScreen) {
			Destroy (item, 0.1f);
		}
		ItemsOnScreen.Clear ();
	}
}
