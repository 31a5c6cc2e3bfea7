// Stand-in for the store rating dialogue plug-in (RateMePlugin): there is no store here, so it
// only prints and records that the dialogue was shown.
using System;

namespace RateMePlugin {
	public class RateMeModule {
		public static RateMeModule Instance = new RateMeModule();
		public bool Shown;

		public void ShowDialogue(bool first, bool second) {
			Shown = true;
			Console.WriteLine("[rate-me] dialogue shown");
		}
	}
}
