// Stand-in for the Unity engine's runtime services (Time, Input, Screen, Application, PlayerPrefs,
// Camera, Renderer, textures, audio): Unity cannot be had here. There is no renderer and no sound:
// a texture is its pixels, an audio clip a name and a length.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static double now, real, fixedLeft, frameDelta;

		/// <summary>The frame's time times timeScale; fixedDeltaTime inside FixedUpdate.</summary>
		public static float deltaTime { get; private set; }
		public static float time => (float)now;
		public static float realtimeSinceStartup => (float)real;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;

		internal static void Reset()
		{
			now = real = fixedLeft = frameDelta = 0;
			deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}

		internal static void BeginFrame(float dt)
		{
			real += dt;
			frameDelta = dt * timeScale;
			now += frameDelta;
			fixedLeft += frameDelta;
			deltaTime = (float)frameDelta;
		}

		/// <summary>Another fixed step, as long as the accumulated scaled time allows.</summary>
		internal static bool NextFixedStep()
		{
			if (fixedLeft < fixedDeltaTime - 1e-7) return false;
			fixedLeft -= fixedDeltaTime;
			deltaTime = fixedDeltaTime;
			return true;
		}

		internal static void EndFixedSteps() { deltaTime = (float)frameDelta; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>A queued tap is mouse button 0 down for one frame; keys likewise.</summary>
	public static class Input
	{
		internal static readonly List<int> queued = new List<int>();
		internal static readonly List<int> current = new List<int>();

		internal static void Clear() { current.Clear(); }

		public static bool GetMouseButtonDown(int button) => button == 0 && current.Contains(-1);

		public static bool GetKeyDown(KeyCode key) => current.Contains((int)key);
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		internal static bool isQuit;

		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

		public static void Quit() { isQuit = true; }
	}

	/// <summary>Ints kept in a file that the host names, one "key=value" a line.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		static string file;

		internal static void Load(string path)
		{
			values.Clear();
			file = path;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int eq = line.LastIndexOf('=');
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) values[line.Substring(0, eq)] = v;
			}
		}

		public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The enabled camera of an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.components)
					if (c is Camera cam && cam.enabled && cam.go.activeCached && cam.tag == "MainCamera") return cam;
				return null;
			}
		}

		public static Camera mainCamera => main;
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	/// <summary>Its pixels, row-major from the bottom-left.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();

		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials = { new Material() };

		public Material material
		{
			get { return sharedMaterials[0]; }
			set { sharedMaterials[0] = value; }
		}
	}

	public class AudioClip : Object
	{
		public readonly float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>Plays no sound: isPlaying stays true until the clip's length has played.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		bool playing, paused;
		float startedAt, playedBefore;

		public bool isPlaying => playing && !paused && playedBefore + Time.realtimeSinceStartup - startedAt < clip.length;

		/// <summary>Resumes a paused clip, else plays it from the start.</summary>
		public void Play()
		{
			if (clip == null) return;
			if (!playing || !paused) playedBefore = 0f;
			playing = true;
			paused = false;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Pause()
		{
			if (!playing || paused) return;
			paused = true;
			playedBefore += Time.realtimeSinceStartup - startedAt;
		}

		public void Stop() { playing = paused = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AndroidJavaObject { }
}
