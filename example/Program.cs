using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Console host of the game: loads the scene, runs frames at 60 a second, and reads one command a
/// line from standard input, printing a status line after each. Launch, Run and Status are public
/// so tests can drive the same commands.
/// </summary>
public static class Program
{
	static ConstVariable CV => ConstVariable.CV;

	/// <summary>
	/// The scene's buttons: the sprite a touch has to hit, on the panel that holds it, and the
	/// call the button makes.
	/// </summary>
	static readonly Dictionary<string, (Func<Transform> sprite, Action press)> buttons = new Dictionary<string, (Func<Transform>, Action)>
	{
		{ "play", (() => Child(CV.menubar, "PlayButton"), () => CV.SetMainMenuToPlay()) },
		{ "pause", (() => Child(CV.pauseButton, "PauseButton"), () => CV.SetPause()) },
		{ "credit", (() => Child(CV.menubar, "CreditButton"), () => CV.CreditButtonUp()) },
		{ "credit-close", (() => CV.scriptCredit.sprite.transform, () => CV.scriptCredit.ClosePopUp()) },
		{ "quit-yes", (() => CV.scriptQuit.transYesButton, () => CV.scriptQuit.ClosePopUpAndQuit()) },
		{ "quit-no", (() => CV.scriptQuit.transNoButton, () => CV.scriptQuit.ClosePopUp()) },
		{ "rate-yes", (() => CV.scriptRating.transYesButton, () => CV.scriptRating.ClosePopUpAndRate()) },
		{ "rate-no", (() => CV.scriptRating.transNoButton, () => CV.scriptRating.ClosePopUp()) },
		{ "facebook", (() => Child(CV.menubar, "FacebookButton"), () => CV.OpenFacebook()) },
		{ "twitter", (() => Child(CV.menubar, "TwitterButton"), () => CV.OpenTwitter()) },
		{ "home", (() => Child(CV.goPopup, "HomeButton"), () => { CV.GameOverScreenButtonDown(); CV.HomeButtonUp(); }) },
		{ "go-facebook", (() => Child(CV.goPopup, "FacebookButton"), () => { CV.GameOverScreenButtonDown(); CV.FacebookButtonUp(); }) },
		{ "go-twitter", (() => Child(CV.goPopup, "TwitterButton"), () => { CV.GameOverScreenButtonDown(); CV.TwitterButtonUp(); }) },
		{ "leaderboard", (() => Child(CV.goPopup, "LeaderboardButton"), () => { CV.GameOverScreenButtonDown(); CV.LeaderboardButtonUp(); }) },
		{ "sound", (() => Child(CV.menubar, "SoundButton"), () => SoundManager.SM.SetSoundOnOff()) },
		{ "music", (() => Child(CV.menubar, "MusicButton"), () => SoundManager.SM.SetMusicOnOff()) },
		{ "bgm", (() => Child(CV.menubar, "BgmButton"), () => SoundManager.SM.SetBgmOnOff()) },
		{ "music-pause", (() => Child(CV.menubar, "MusicPauseButton"), () => SoundManager.SM.SetPauseOnOff()) },
	};

	static Transform Child(Transform panel, string name)
	{
		return panel.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
	}

	/// <summary>Active in the hierarchy and not moved off, with its panel, to x = -10000.</summary>
	static bool OnScreen(Transform t)
	{
		return t.gameObject.active && t.position.x > -5000f;
	}

	public static int Main(string[] args)
	{
		int? seed = null;
		for (int i = 0; i < args.Length; i++)
		{
			int n;
			if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
			{
				seed = n;
				i++;
			}
			else
			{
				Console.Error.WriteLine("usage: Example [--seed N] < commands");
				return 2;
			}
		}

		Console.WriteLine(Launch(seed));
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			string output = Run(line);
			if (output.Length > 0)
				Console.WriteLine(output);
		}
		return 0;
	}

	/// <summary>Resets the engine, loads the scene, runs one frame and returns the status line.</summary>
	public static string Launch(int? seed = null, string prefsFile = "PlayerPrefs.txt")
	{
		Host.Reset(prefsFile);
		if (seed.HasValue)
			UnityEngine.Random.seed = seed.Value;
		Host.LoadScene(Scene.Build);
		Host.Frame();
		return Status();
	}

	/// <summary>
	/// Runs one command line and returns what it prints: the status line, or one line naming an
	/// unknown command or button, or a button not on screen (which changes nothing). A blank line
	/// prints nothing.
	/// </summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().ToLowerInvariant().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";

		if (words[0] == "tap" && words.Length == 1)
			Host.Tap();
		else if (words[0] == "esc" && words.Length == 1)
			Host.Key(KeyCode.Escape);
		else if (words[0] == "background" && words.Length == 1)
			Host.Background();
		else if (words[0] == "wait" && words.Length == 2)
		{
			float seconds;
			if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || !(seconds >= 0f) || float.IsInfinity(seconds))
				return "unknown command: " + line.Trim();
			Host.Run(seconds);
			return Status();
		}
		else if (words[0] == "press")
		{
			(Func<Transform> sprite, Action press) button;
			if (words.Length != 2 || !buttons.TryGetValue(words[1], out button))
				return "unknown button: " + string.Join(" ", words.Skip(1));
			if (!OnScreen(button.sprite()))
				return "not on screen: " + words[1];
			button.press();
		}
		else
			return "unknown command: " + line.Trim();

		Host.Frame();
		return Status();
	}

	/// <summary>
	/// Game time, state, score, best, combo/max combo, player position, running speed and the
	/// roofs; the HUD parts and popups on screen and the music; the objects of pool "Pool" with
	/// their x relative to the player and their y, nearest first, and the other pools' active
	/// objects counted by name.
	/// </summary>
	public static string Status()
	{
		ConstVariable cv = ConstVariable.CV;
		Vector3 p = RunnerPlayer.RP.transform.position;
		var sb = new StringBuilder();
		sb.AppendFormat(CultureInfo.InvariantCulture,
			"t={0:F2} state={1} score={2} best={3} combo={4}/{5} player=({6:F2},{7:F2}) speed={8:F2} roofs=",
			Time.time, cv.systemState, (int)cv.fscore, cv.highScore, cv.comboNum, cv.maxCombo, p.x, p.y, cv.RunningSpeed);
		// Where the ground ray finds each roof: its collider's top and edges.
		foreach (Building b in new[] { cv.seq1Script, cv.seq2Script })
		{
			var box = (BoxCollider)b.collider;
			Vector3 c = b.transform.position + box.center;
			sb.AppendFormat(CultureInfo.InvariantCulture, "{0}({1}..{2} at {3:F2}) ", b.name,
				Signed(c.x - box.size.x / 2f - p.x), Signed(c.x + box.size.x / 2f - p.x), c.y + box.size.y / 2f - Building.colliderOffsetY);
		}

		Transform[] hud = { cv.title, cv.menubar, cv.pauseButton, cv.pauseScreen, cv.scoreDisplay, cv.combo, cv.goPopup,
			cv.scriptCredit.transform, cv.scriptQuit.transform, cv.scriptRating.transform };
		string shown = string.Join(",", hud.Where(OnScreen).Select(t => t.name));
		sb.Append("| screen=").Append(shown.Length > 0 ? shown : "none");
		AudioSource bgm = SoundManager.SM.BGM;
		sb.AppendFormat(CultureInfo.InvariantCulture, " music={0} playing={1} volume={2:F2} mute={3} listener={4:F2} |",
			bgm.clip.name, bgm.isPlaying ? "yes" : "no", bgm.volume, bgm.mute ? "yes" : "no", AudioListener.volume);

		var pools = new List<string>();
		foreach (KeyValuePair<string, PoolManager.Pool> pool in PoolManager.Pools)
		{
			List<string> items = pool.Key == "Pool"
				? pool.Value.spawned.OrderBy(t => Math.Abs(t.position.x - p.x))
					.Select(t => string.Format(CultureInfo.InvariantCulture, "{0}({1},{2:F2})", t.name, Signed(t.position.x - p.x), t.position.y)).ToList()
				: pool.Value.spawned.GroupBy(t => t.name).OrderBy(g => g.Key, StringComparer.Ordinal)
					.Select(g => g.Key + " x" + g.Count()).ToList();
			if (items.Count > 0)
				pools.Add(pool.Key + ": " + string.Join(", ", items));
		}
		sb.Append(pools.Count > 0 ? " " + string.Join("; ", pools) : " no pooled objects");
		return sb.ToString();
	}

	static string Signed(float x)
	{
		// Rounded first, and with + 0, so that a small negative prints as +0.00.
		return (Math.Round(x, 2) + 0.0).ToString("+0.00;-0.00", CultureInfo.InvariantCulture);
	}
}
