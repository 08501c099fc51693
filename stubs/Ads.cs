// Stand-in for the RevMob ad SDK and the ad banner (AdvertisementHandler): ad services are not
// rebuilt here. They serve no ad; they print what they would show.
using System;
using System.Collections.Generic;

public class RevMob
{
	public static RevMob Start(Dictionary<string, string> appIds, string objectName) => new RevMob();

	public RevMobLink CreateAdLink() => new RevMobLink();
}

public class RevMobLink
{
	public void Open() { Console.WriteLine("[ads] link opened"); }
}

public static class AdvertisementHandler
{
	public static void ShowAds() { Console.WriteLine("[ads] banner shown"); }

	public static void HideAds() { Console.WriteLine("[ads] banner hidden"); }
}
