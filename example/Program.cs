/*
 * Reads commands from standard input and drives the built scene with them, printing one status
 * line after each. Each line becomes a tap on a first-train picture, a wait measured in frames, or
 * a call of a public GameLogic method by name with its words converted to the method's parameter
 * types.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Plays Unity's part: builds the scene, runs frames and turns typed lines into taps and button
// presses. Arguments: level (default 1) and the stored language number (default 10, English).
GameLogic logic = ExampleScene.Build (args.Length > 0 ? int.Parse (args[0]) : 1, args.Length > 1 ? int.Parse (args[1]) : 10);
// One frame: Round(0.02 / 0.02) is 1, so GameManager.Start runs init and NextItemLine before the
// first status line.
Player.Run (Player.Step);
Status ();
string line;
while ((line = Console.ReadLine ()) != null) {
	string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0)
		continue;
	MethodInfo method = typeof(GameLogic).GetMethod (words[0]);
	if (words[0] == "tap" && words.Length == 2) {
		if (!ExampleScene.Tap (logic, words[1]))
			Console.WriteLine ("no picture " + words[1] + " on the first train");
	} else if (words[0] == "wait" && words.Length == 2) {
		// Seconds become whole 0.02 s frames with banker's rounding: wait 0.05 gives Round(2.5) =
		// 2 frames, and wait 0.005 gives none.
		Player.Run (float.Parse (words[1], CultureInfo.InvariantCulture));
	} else if (method != null && method.GetParameters ().Length == words.Length - 1) {
		try {
			method.Invoke (logic, method.GetParameters ().Select ((p, i) => Convert.ChangeType (words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray ());
		} catch (Exception e) {
			// Invoke wraps the method's own exception in TargetInvocationException, so the inner
			// one carries the real message; a failed conversion is not wrapped and is shown
			// itself.
			Console.WriteLine ("cannot call " + line + ": " + (e.InnerException ?? e).Message);
		}
	} else {
		Console.WriteLine ("commands: tap NAME, wait SECONDS, or a GameLogic method and its arguments");
	}
	Status ();
}

void Status ()
{
	string pictures = string.Join (" ", ExampleScene.FirstTrain (logic).Select (item => item.GetComponent<SpriteRenderer> ().sprite.name));
	Console.WriteLine ($"t={Time.time:0.00} score={logic.ScoreText.text} train=[{pictures}] word={logic.RandomName} paused={logic.PausePressed} win={logic.Winner.activeSelf}");
}
