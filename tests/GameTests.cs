/*
 * xUnit tests that build the example scene through ExampleScene.Build, advance it with Player.Run
 * and check GameLogic state plus the "[sound]" lines the game writes to the console. StartGame
 * captures console output into the shared writer and runs the first tenth of a second, so start-up
 * work has already happened when a test begins. Played counts how often a clip was logged, and
 * WrongName picks a first-train picture that is not the asked-for word. Most tests tap, wait a set
 * time, then assert, so their waits are tuned to the game's timings.
 */
using System;
using System.IO;
using System.Linq;
using RateMePlugin;
using UnityEngine;
using Xunit;

// The scene, the clock and the console are shared, so the tests run one after another.
public class GameTests {
	/// <summary>
	/// xUnit makes a new class instance per test, so each test starts with an empty writer, but
	/// repeated StartGame calls within one test keep adding to it.
	/// </summary>
	StringWriter output = new StringWriter ();

	/// <summary>
	/// Runs 0.1 s after building so the first word has already been logged; language 30 gives
	/// Russian and 13 gives Finnish, as the language test shows.
	/// </summary>
	GameLogic StartGame(int level = 1, int language = 10)
	{
		Console.SetOut (output);
		GameLogic logic = ExampleScene.Build (level, language);
		Player.Run (0.1f);
		return logic;
	}
	int Played(string clip)
	{
		// Splitting on '\n' can leave a trailing '\r', hence TrimEnd; the required space after the
		// clip name keeps "Popav" from also matching a longer clip name that begins with it.
		return output.ToString ().Split ('\n').Count (line => line.StartsWith ("[sound] " + clip + " ") || line.TrimEnd () == "[sound] " + clip);
	}
	string WrongName(GameLogic logic)
	{
		// Throws if every first-train picture has the target's name.
		return ExampleScene.FirstTrain (logic).Select (item => item.GetComponent<SpriteRenderer> ().sprite.name).First (name => name != logic.RandomName);
	}

	[Fact]
	public void StartBuildsTrainsShowsPicturesAndSpeaksTheWord()
	{
		GameLogic logic = StartGame ();
		Assert.Equal (4, logic.TrainMass1.Count);
		Assert.Equal (4, logic.TrainMass2.Count);
		// Each train has four parts, and six pictures are on screen.
		Assert.Equal (6, logic.ItemsOnScreen.Count);
		Assert.Contains (logic.RandomName, ExampleScene.FirstTrain (logic).Select (item => item.GetComponent<SpriteRenderer> ().sprite.name));
		Assert.Equal (1, Played (logic.RandomName));
		Assert.True (logic.MainCameraSource.isPlaying && logic.GameSceneSource.isPlaying);
		Assert.True (ManagerGoogle.Instance.BannerShown);
	}

	[Fact]
	public void TrainsLoopAndSmokeOnTheSecondPass()
	{
		GameLogic logic = StartGame ();
		float start = logic.train.transform.position.x;
		// After 5 s the train has moved more than 20 units without finishing a pass; one more
		// second wraps it back to negative x and counts the pass.
		Player.Run (5f);
		Assert.True (logic.train.transform.position.x > start + 20f);
		Assert.Equal (0, logic.TrainPassCount);
		Player.Run (1f);
		Assert.Equal (1, logic.TrainPassCount);
		Assert.True (logic.train.transform.position.x < 0f);
		Assert.False (logic.CloudSmoke.activeSelf);
		// Smoke and the "TrainDuDu" clip come only on the second pass, within 4.5 s of its start.
		Player.Run (4.5f);
		Assert.True (logic.CloudSmoke.activeSelf);
		Assert.Equal (1, Played ("TrainDuDu"));
	}

	[Fact]
	public void RightTapShootsScoresAndBringsTheNextLine()
	{
		GameLogic logic = StartGame ();
		GameObject[] oldLine = logic.ItemsOnScreen.ToArray ();
		Assert.True (ExampleScene.Tap (logic, logic.RandomName));
		Player.Run (0.7f);
		Assert.True (logic.StartParabolic);
		// 0.7 + 5.3 = 6 s, the time a right shot takes to hit, score and replace the line.
		Player.Run (5.3f);
		Assert.Equal (1, Played ("Popav"));
		Assert.Equal (1, logic.Score);
		Assert.Equal ("1", logic.ScoreText.text);
		Assert.Empty (logic.ItemsOnScreen.Intersect (oldLine));
		// Destroyed Unity objects compare equal to null through Unity's == overload, so the check
		// uses == instead of Assert.Null.
		Assert.All (oldLine, item => Assert.True (item == null));
		Assert.Contains (logic.RandomName, ExampleScene.FirstTrain (logic).Select (item => item.GetComponent<SpriteRenderer> ().sprite.name));
		Assert.True (logic.ButtonEnable);
	}

	[Fact]
	public void WrongTapShowsTheFinger()
	{
		GameLogic logic = StartGame ();
		GameObject wrong = ExampleScene.FirstTrain (logic).Single (item => item.GetComponent<SpriteRenderer> ().sprite.name == WrongName (logic));
		ExampleScene.Tap (logic, WrongName (logic));
		Player.Run (1f);
		// The wrong picture holds exactly one Animator, the finger; it hides again within 2 s.
		Animator finger = wrong.GetComponentsInChildren<Animator> ().Single ();
		Assert.True (finger.gameObject.activeSelf && finger.enabled);
		Assert.Equal (1, Played ("IncorectTryAgain"));
		Assert.Equal (0, logic.Score);
		Player.Run (2f);
		Assert.False (finger.gameObject.activeSelf);
	}

	[Fact]
	public void FiveRightAnswersWinLevelOne()
	{
		GameLogic logic = StartGame ();
		for (int i = 0; i < 5; i++) {
			Assert.False (logic.Winner.activeSelf);
			ExampleScene.Tap (logic, logic.RandomName);
			// Six seconds per answer matches the right-tap cycle above; the fifth score reaches
			// level one's target of 5.
			Player.Run (6f);
		}
		Assert.True (logic.Winner.activeSelf);
		Assert.True (logic.Balloons.isPlaying);
		Assert.True (RateMeModule.Instance.Shown);
		Assert.False (ManagerGoogle.Instance.BannerShown);
		Assert.Equal (1, Played ("YouWin"));
		// Once the game is won, Pause no longer sets PausePressed.
		logic.Pause ();
		Assert.False (logic.PausePressed);
	}

	[Fact]
	public void PauseFreezesTrainsAndTaps()
	{
		GameLogic logic = StartGame ();
		logic.Pause ();
		float x = logic.train.transform.position.x;
		Player.Run (1f);
		Assert.Equal (x, logic.train.transform.position.x);
		ExampleScene.Tap (logic, logic.RandomName);
		// Both taps are ignored while paused: no score and no wrong-answer clip.
		ExampleScene.Tap (logic, WrongName (logic));
		Player.Run (1f);
		Assert.Equal (0, logic.Score);
		Assert.Equal (0, Played ("IncorectTryAgain"));
		// A second Pause call resumes the train.
		logic.Pause ();
		Player.Run (1f);
		Assert.True (logic.train.transform.position.x > x);
	}

	[Fact]
	public void RepeatedWordWaitsForTheClipPlaying()
	{
		GameLogic logic = StartGame ();
		// The start-up clip is still playing, so this request is held and logged only after the 1
		// s wait.
		logic.PlayRightname ();
		Assert.Equal (1, Played (logic.RandomName));
		Player.Run (1f);
		Assert.Equal (2, Played (logic.RandomName));
		Player.Run (1f);
		// By now no clip is playing, so the word is logged at once.
		logic.PlayRightname ();
		Assert.Equal (3, Played (logic.RandomName));
	}

	[Fact]
	public void HintFiresAfterThirteenIdleSeconds()
	{
		GameLogic logic = StartGame ();
		// With the 0.1 s start this is 12.6 s idle, under the 13 s hint; one more second passes
		// it.
		Player.Run (12.5f);
		Assert.False (logic.ScoreAnim.GetBool ("Hint"));
		Player.Run (1f);
		Assert.True (logic.ScoreAnim.GetBool ("Hint"));
	}

	[Fact]
	public void MusicPausesAndResumes()
	{
		GameLogic logic = StartGame ();
		logic.PauseMusic (true);
		Assert.False (logic.MainCameraSource.isPlaying || logic.GameSceneSource.isPlaying);
		logic.PauseMusic (false);
		Assert.True (logic.MainCameraSource.isPlaying && logic.GameSceneSource.isPlaying);
	}

	[Fact]
	public void EveryAnimationLeavesThePicturesAsTheyWere()
	{
		GameLogic logic = StartGame ();
		// A snapshot of local position, scale, rotation and alpha for every picture.
		string State() => string.Join (";", logic.ItemsOnScreen.Select (item =>
			$"{item.transform.localPosition} {item.transform.localScale} {item.transform.localRotation.eulerAngles} {item.GetComponent<SpriteRenderer> ().color.a}"));
		string before = State ();
		logic.GetItemsAnimated ();
		Player.Run (0.2f);
		Assert.NotEqual (before, State ());
		Player.Run (1.5f);
		Assert.Equal (before, State ());
		for (int k = 0; k < 10; k++) {
			// Each of the ten animMas entries takes a picture and its index and must restore the
			// snapshot within 1.5 s.
			for (int i = 0; i < logic.ItemsOnScreen.Count; i++)
				AnimTable.Instanse.animMas[k] (logic.ItemsOnScreen[i], i);
			Player.Run (1.5f);
			Assert.Equal (before, State ());
		}
	}

	[Fact]
	public void StoredLanguagePicksItsSounds()
	{
		GameLogic logic = StartGame ();
		Assert.All (logic.GoodWords, word => Assert.NotNull (LanguageAudio.Instance.GetSoundByName (word, true)));
		logic = StartGame (1, 30);
		Assert.Equal (GameLogic.Language.Russian, logic.curLang);
		// Last is needed because the writer still holds lines from the earlier StartGame calls.
		Assert.Contains ("Sounds/Russian/", output.ToString ().Split ('\n').Last (line => line.StartsWith ("[sound] " + logic.RandomName)));
		logic = StartGame (1, 13);
		Assert.Equal (GameLogic.Language.Finnish, logic.curLang);
		// With no Finnish sound the lookup returns null and a "Sound not found" line is logged.
		Assert.Null (LanguageAudio.Instance.GetSoundByName (logic.RandomName, true));
		Assert.Contains ("Sound not found = " + logic.RandomName, output.ToString ());
	}

	[Fact]
	public void OtherButtonsDoTheirWork()
	{
		GameLogic logic = StartGame ();
		logic.EnableFade (true);
		Player.Run (0.2f);
		// Fading in stops at half alpha within 0.2 s.
		Assert.Equal (0.5f, logic.FadeMask.GetComponent<SpriteRenderer> ().color.a);
		logic.EnableFade (false);
		Player.Run (0.2f);
		Assert.False (logic.FadeMask.activeSelf);

		GameObject picture = logic.ItemsOnScreen[0];
		logic.ReloadScreen ();
		// The list is emptied at once, but the objects are gone only after the next frames run.
		Assert.Empty (logic.ItemsOnScreen);
		Player.Run (0.2f);
		Assert.True (picture == null);
		logic.Removetrain ();
		Player.Run (0.2f);
		Assert.All (logic.TrainMass1.Concat (logic.TrainMass2), part => Assert.True (part == null));

		logic.ScoreAnim.SetBool ("Activ", true);
		logic.ScoreAnim.SetBool ("StarsWiner", true);
		logic.NimfAnim.SetBool ("Active", true);
		logic.Holder ();
		logic.Holder1 ();
		logic.HolderRock ();
		// After 2.1 s the score flags are cleared while the Nimf flag still holds; it clears by
		// 7.1 s.
		Player.Run (2.1f);
		Assert.False (logic.ScoreAnim.GetBool ("Activ") || logic.ScoreAnim.GetBool ("StarsWiner"));
		Assert.True (logic.NimfAnim.GetBool ("Active"));
		Player.Run (5f);
		Assert.False (logic.NimfAnim.GetBool ("Active"));
	}

	[Fact]
	public void ParabolaPassesThroughItsPointsAndTheCrossbowSwingsTowardsTheTarget()
	{
		GameLogic logic = StartGame ();
		// Fits y = a x² + b x + c through the three points into (x, y, z) = (a, b, c): c = -4.2,
		// then 4a + 2b = 6.2 and 16a + 4b = 4.2 give a = -1.025 and b = 5.15.
		logic.CalculateParabola (new Vector2 (0f, -4.2f), new Vector2 (2f, 2f), new Vector2 (4f, 0f));
		Assert.Equal (-1.025f, logic.parabola.x, 3);
		Assert.Equal (5.15f, logic.parabola.y, 3);
		Assert.Equal (-4.2f, logic.parabola.z, 3);
		// -1.025·4 + 5.15·2 - 4.2 = 2, the middle point.
		Assert.Equal (2f, logic.GetHeight (2f), 3);
		// 0.3 s into the 0.5 s swing, the crossbow has turned six tenths of the way.
		foreach ((float x, float angle) in new[] { (3f, 315f * 0.6f), (-3f, 45f * 0.6f), (0f, 0f) }) {
			GameObject target = new GameObject ("Target");
			target.transform.position = new Vector3 (x, -1.2f, 0f);
			logic.SetupShoot (target);
			Player.Run (0.3f);
			// A target to the right swings toward 315 degrees, one to the left toward 45, one
			// straight ahead stays at 0; one more second returns the crossbow to 0.
			Assert.Equal (angle, logic.Arbalet.transform.localRotation.eulerAngles.z, 1);
			Player.Run (1f);
			Assert.Equal (0f, logic.Arbalet.transform.localRotation.eulerAngles.z, 1);
		}
	}

	[Fact]
	public void GameEndsAtTheLevelsScore()
	{
		// IsGameOver needs only Level and Score, so a bare component is enough here.
		GameLogic logic = new GameObject ("GameLogic").AddComponent<GameLogic> ();
		// Level 1 ends at 5 points, level 2 at 10; level 3 is not over at 10.
		foreach ((int level, int score, bool over) in new[] { (1, 5, true), (1, 4, false), (2, 10, true), (2, 5, false), (3, 10, false) }) {
			logic.Level = level;
			logic.Score = score;
			Assert.Equal (over, logic.IsGameOver ());
		}
	}

	[Fact]
	public void ShuffleKeepsEveryPicture()
	{
		var pictures = Enumerable.Range (0, 18).Select (i => new Sprite ("P" + i, 1f, 1f)).ToList ();
		// A copy goes to Shuffle so the original list remains for the comparison; sorting both by
		// name ignores order but still catches a lost or doubled picture among the 18.
		var shuffled = new GameObject ("GameLogic").AddComponent<GameLogic> ().Shuffle (pictures.ToList ());
		Assert.Equal (pictures.OrderBy (p => p.name), shuffled.OrderBy (p => p.name));
	}
}
