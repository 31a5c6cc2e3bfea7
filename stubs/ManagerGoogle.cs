// Stand-in for the ad banner service: there are no ads here, so it only prints and records
// whether the small banner shows.
using System;

public class ManagerGoogle {
	public static ManagerGoogle Instance = new ManagerGoogle();
	public bool BannerShown;

	public void ShowSmallBanner() {
		BannerShown = true;
		Console.WriteLine("[banner] shown");
	}
	public void HideSmallBanner() {
		BannerShown = false;
		Console.WriteLine("[banner] hidden");
	}
}
