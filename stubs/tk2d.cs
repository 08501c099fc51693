// Stand-in for the tk2d 2D sprite toolkit (tk2dSprite, tk2dAnimatedSprite): the toolkit cannot be
// had here. It draws nothing; the art is a placeholder: a list of sprite names, a bounds size,
// and clips that are a name, a frame count, a frame rate and whether they loop.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	/// <summary>The placeholder sprite collection: an id is a name's index here.</summary>
	public string[] spriteNames = new string[0];
	/// <summary>The placeholder sprite's size, before the transform's scale.</summary>
	public Vector3 size = new Vector3(0.1f, 0.1f, 0f);
	public int spriteId;
	public Color color = Color.white;

	public int GetSpriteIdByName(string name) => Array.IndexOf(spriteNames, name);

	public Bounds GetBounds() => new Bounds(Vector3.zero, Vector3.Scale(size, transform.lossyScale));
}

public class tk2dClip
{
	public readonly string name;
	public readonly int frames;
	public readonly float fps;
	public readonly bool loop;

	public tk2dClip(string name, int frames, float fps, bool loop)
	{
		this.name = name;
		this.frames = frames;
		this.fps = fps;
		this.loop = loop;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public tk2dClip[] clips = new tk2dClip[0];
	/// <summary>The clip playing, or last played; Play() plays it.</summary>
	public int clipId;
	/// <summary>Called when a clip that does not loop ends.</summary>
	public AnimationCompleteDelegate animationCompleteDelegate;
	bool playing;
	float clipTime;

	public tk2dClip CurrentClip => playing ? clips[clipId] : null;

	public int GetClipIdByName(string name) => Array.FindIndex(clips, c => c.name == name);

	public void Play() { Play(clipId); }

	/// <summary>A name that no clip has plays nothing.</summary>
	public void Play(string name)
	{
		int id = GetClipIdByName(name);
		if (id >= 0) Play(id);
	}

	void Play(int id)
	{
		if (id < 0 || id >= clips.Length) return;
		clipId = id;
		clipTime = 0f;
		playing = true;
	}

	public void SetFrame(int frame)
	{
		if (playing) clipTime = frame / clips[clipId].fps;
	}

	void Update()
	{
		if (!playing) return;
		clipTime += Time.deltaTime;
		tk2dClip clip = clips[clipId];
		if (clip.loop || clipTime < clip.frames / clip.fps) return;
		playing = false;
		animationCompleteDelegate?.Invoke(this, clipId);
	}
}
