using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game as the example does, each test with a PlayerPrefs file of its own, and
/// catches what the stand-ins print.
/// </summary>
static class Game
{
	public static string Prefs;

	/// <summary>A fresh install, or a relaunch on the same PlayerPrefs file.</summary>
	public static string Launch(int seed = 1, bool relaunch = false)
	{
		if (!relaunch)
		{
			Prefs = Path.Combine(Path.GetTempPath(), "runner-prefs-" + Guid.NewGuid() + ".txt");
		}
		return Program.Launch(seed, Prefs);
	}

	public static string Do(string line) => Program.Run(line);

	/// <summary>Runs the action and returns what it printed.</summary>
	public static string Printed(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		try { action(); }
		finally { Console.SetOut(old); }
		return text.ToString();
	}
}
