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
	/// <summary>The scene's buttons, each calling its target as the button would.</summary>
	static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>
	{
		{ "play", () => ConstVariable.CV.SetMainMenuToPlay() },
		{ "pause", () => ConstVariable.CV.SetPause() },
		{ "credit", () => ConstVariable.CV.CreditButtonUp() },
		{ "credit-close", () => ConstVariable.CV.scriptCredit.ClosePopUp() },
		{ "quit-yes", () => ConstVariable.CV.scriptQuit.ClosePopUpAndQuit() },
		{ "quit-no", () => ConstVariable.CV.scriptQuit.ClosePopUp() },
		{ "rate-yes", () => ConstVariable.CV.scriptRating.ClosePopUpAndRate() },
		{ "rate-no", () => ConstVariable.CV.scriptRating.ClosePopUp() },
		{ "facebook", () => ConstVariable.CV.OpenFacebook() },
		{ "twitter", () => ConstVariable.CV.OpenTwitter() },
		{ "home", () => { ConstVariable.CV.GameOverScreenButtonDown(); ConstVariable.CV.HomeButtonUp(); } },
		{ "go-facebook", () => { ConstVariable.CV.GameOverScreenButtonDown(); ConstVariable.CV.FacebookButtonUp(); } },
		{ "go-twitter", () => { ConstVariable.CV.GameOverScreenButtonDown(); ConstVariable.CV.TwitterButtonUp(); } },
		{ "leaderboard", () => { ConstVariable.CV.GameOverScreenButtonDown(); ConstVariable.CV.LeaderboardButtonUp(); } },
		{ "sound", () => SoundManager.SM.SetSoundOnOff() },
		{ "music", () => SoundManager.SM.SetMusicOnOff() },
		{ "bgm", () => SoundManager.SM.SetBgmOnOff() },
		{ "music-pause", () => SoundManager.SM.SetPauseOnOff() },
	};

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
	/// unknown command or button (which changes nothing). A blank line prints nothing.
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
			Action press;
			if (words.Length != 2 || !buttons.TryGetValue(words[1], out press))
				return "unknown button: " + string.Join(" ", words.Skip(1));
			press();
		}
		else
			return "unknown command: " + line.Trim();

		Host.Frame();
		return Status();
	}

	/// <summary>
	/// Game time, state, score, best, combo/max combo, player position, running speed and the
	/// active objects of each pool counted by name.
	/// </summary>
	public static string Status()
	{
		ConstVariable cv = ConstVariable.CV;
		Vector3 p = RunnerPlayer.RP.transform.position;
		var sb = new StringBuilder();
		sb.AppendFormat(CultureInfo.InvariantCulture,
			"t={0:F2} state={1} score={2} best={3} combo={4}/{5} player=({6:F2},{7:F2}) speed={8:F2} |",
			Time.time, cv.systemState, (int)cv.fscore, cv.highScore, cv.comboNum, cv.maxCombo, p.x, p.y, cv.RunningSpeed);
		var pools = new List<string>();
		foreach (KeyValuePair<string, PoolManager.Pool> pool in PoolManager.Pools)
		{
			var counts = pool.Value.spawned.GroupBy(t => t.name).OrderBy(g => g.Key, StringComparer.Ordinal)
				.Select(g => g.Key + " x" + g.Count()).ToList();
			if (counts.Count > 0)
				pools.Add(pool.Key + ": " + string.Join(", ", counts));
		}
		sb.Append(pools.Count > 0 ? " " + string.Join("; ", pools) : " no pooled objects");
		return sb.ToString();
	}
}
