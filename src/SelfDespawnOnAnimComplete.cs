/*
 * On spawn, plays the default clip, or a random clip named prefix plus an index from MinIndex to
 * MaxIndex inclusive. When a clip finishes, the object detaches and returns to the pool named
 * PoolName.
 */
using UnityEngine;

public class SelfDespawnOnAnimComplete : MonoBehaviour 
{
	private tk2dAnimatedSprite anim;
	public string PoolName;
	public string AnimNamePrefix = string.Empty;
	public int MinIndex;
	public int MaxIndex;
	
	// Use this for initialization
	void Awake () 
	{
		anim = GetComponent<tk2dAnimatedSprite>();
		if(anim != null)
		{
			anim.animationCompleteDelegate = SelfDespawn;
		}
	}
	
	public void OnSpawned()
	{
		if(AnimNamePrefix == string.Empty || MaxIndex == 0)
			anim.Play();
		else
			anim.Play(AnimNamePrefix + Random.Range(MinIndex, MaxIndex+1));
	}
	
	public void SelfDespawn(tk2dAnimatedSprite sprite, int clipId)
	{
		transform.parent = null;
		if(gameObject.active)
			PoolManager.Pools[PoolName].Despawn(transform);
	}
}
