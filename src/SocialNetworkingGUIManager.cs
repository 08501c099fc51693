/*
 * Holds a shared screenshot filename and a tweet-sheet flag; no behavior.
 */
using UnityEngine;

public class SocialNetworkingGUIManager : MonoBehaviour
{
		public static  string screenshotFilename = "someScreenshot.png";
    public bool    useTweetSheet;
}
