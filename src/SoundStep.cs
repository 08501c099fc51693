/*
 * Plays its own AudioSource when spawned from a pool, checks each frame until playback stops, then
 * despawns itself to the "Sound" pool.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundStep : MonoBehaviour 
{
	private AudioSource aud;
	
	void Awake()
	{
		aud = audio;
	}
	
	public void OnSpawned()
	{
		StartCoroutine(PlayClip());
	}
	
	private IEnumerator PlayClip()
	{
		aud.Play();
		
		while(aud.isPlaying)
			yield return 0;
		
		PoolManager.Pools["Sound"].Despawn(transform);
	}
}
