using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Until Start runs, or when RevMob.Start returns null, no link exists and ShowAdsLink does
/// nothing.
/// </summary>
public class RevmobManager : MonoBehaviour 
{
	private static readonly Dictionary<string, string> REVMOB_APP_IDS = new Dictionary<string, string> ()
	{
		{ "Android", "REVMOB_ANDROID_APP_ID" },
		{ "IOS", "REVMOB_IOS_APP_ID" }
	};

    /** an object to handle RevMob session */
    private static RevMob s_revmob;
    private static RevMobLink s_link;

    /** Call this method to display Ad link */
    public static void ShowAdsLink ()
	{
        if (s_revmob != null)
			s_link.Open ();
    }

    void Start()
	{
		s_revmob = RevMob.Start (REVMOB_APP_IDS, "BeatZombie");
		if (s_revmob != null) 
			s_link = s_revmob.CreateAdLink ();
    }
}
