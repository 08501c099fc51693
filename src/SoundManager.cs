/*
 * Holds the game's audio sources behind the static SM instance, which is set in Awake. It offers
 * toggles for music, pause and global mute, plus helpers that pick slash and background clips.
 * Start rebinds every named source by its position in this object's AudioSource list.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{

	public static SoundManager SM;
	
	private bool isSoundOff;
	private bool isMusicOff;
	
	public AudioSource Slash;
	public AudioSource BGM;
	public AudioSource Jump;
	public AudioSource Surprise;
	public AudioSource BloodOn;
	public AudioSource Attacked;
	public AudioSource PlayOneShot; // CountDown, NewRecord, GameOver
	public AudioSource ComboOn;
	public AudioSource ShurikenBeep;
	public AudioSource GameOver;
	public AudioSource Rollpaper;
	public AudioSource PlayButton;
	public AudioSource BloodOn2;
	public AudioSource MiddleScore;
	public AudioSource SatgatIn;
	
	public AudioClip[] SlashClips;
	public AudioClip[] JumpClips;
	public AudioClip[] SurpriseClips;
	public AudioClip clipStartEffect;
	public AudioClip[] clipsBgm;
	
	private int bgmPlayCount = 0;
	
	public int BgmIndex = 0;
	
	private bool isPause;
	
	void Awake()
	{
		SM = this;	
		// Integer Random.Range excludes its upper bound, so this picks 0 or 1.
		BgmIndex = Random.Range(0,2);
	}
	
	// Use this for initialization
	void Start () 
	{
		// Each source is taken by index from the components on this object, replacing any
		// inspector assignment, so the component order must run from Slash at 0 to SatgatIn at 14.
		Slash = gameObject.GetComponents<AudioSource>()[0];
		BGM = gameObject.GetComponents<AudioSource>()[1];
		Jump = gameObject.GetComponents<AudioSource>()[2];
		Surprise = gameObject.GetComponents<AudioSource>()[3];
		BloodOn = gameObject.GetComponents<AudioSource>()[4];
		Attacked = gameObject.GetComponents<AudioSource>()[5];
		PlayOneShot = gameObject.GetComponents<AudioSource>()[6];
		ComboOn = gameObject.GetComponents<AudioSource>()[7];
		ShurikenBeep  = gameObject.GetComponents<AudioSource>()[8];
		GameOver  = gameObject.GetComponents<AudioSource>()[9];
		Rollpaper  = gameObject.GetComponents<AudioSource>()[10];
		PlayButton  = gameObject.GetComponents<AudioSource>()[11];
		BloodOn2  = gameObject.GetComponents<AudioSource>()[12];
		MiddleScore = gameObject.GetComponents<AudioSource>()[13];
		SatgatIn = gameObject.GetComponents<AudioSource>()[14];
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void PlayBgmSeq()
	{
		// Alternates between clips 0 and 1, so the first call plays the track that Awake did not
		// choose.
		BgmIndex = (BgmIndex + 1) % 2;
		BGM.clip = clipsBgm[BgmIndex];
		BGM.Play();
	}
	
	public void PlayRandomSlash()
	{
		Slash.clip = SlashClips[Random.Range(0, SlashClips.Length)];
		Slash.Play();
	}
	
	public void SetSoundOnOff()
	{
		isSoundOff = !isSoundOff;
	}
	
	public void SetMusicOnOff()
	{
		// Turning music off only drops the volume to 0, leaving playback running. Turning it back
		// on restores volume 1 and restarts the track.
		if(isMusicOff)
		{
			BGM.volume = 1;
			BGM.Play();
		}
		else
		{
			BGM.volume = 0;
		}
		isMusicOff = !isMusicOff;
	}
	
	public void SetPauseOnOff()
	{
		// Pause affects only BGM and Slash, and is ignored entirely while music is off.
		if(!isMusicOff)
		{
			if(!isPause)
			{
				BGM.Pause();
				Slash.Pause();
			}
			else
			{
				BGM.Play();
				Slash.Play();
			}
			isPause = !isPause;
		}
	}
	
	private bool isMuted;
	
	public void SetMuteOnOff()
	{
		if(isMuted)
		{
			// AudioListener.volume is global, so this silences every source at once, separately
			// from the BGM volume and mute toggles.
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}	
		isMuted = !isMuted;
	}
	
	public void SetBgmOnOff()
	{
		BGM.mute = !BGM.mute;
	}
}
