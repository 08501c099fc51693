/*
 * Handles a pooled, breakable pot. OnSpawned enables its collider and picks kind 0 or 1, which
 * selects the Pot0 or Pot1 clip. SetBreaked sets stateIndex from 0 to 1, plays the matching break
 * clip and spawns sound, effects and score. The clip's completion sets state 2, after which Update
 * fades the sprite at 3 alpha per second and then despawns the pot. Update also despawns the pot
 * once it leaves the left edge.
 */
using UnityEngine;

public class Pot : MonoBehaviour {
	Transform trans;
	tk2dAnimatedSprite anim;
	
	public Transform Prefab_BreakPot;
	public Transform Prefab_BurningSoul;
	
	int indexKind;
	int stateIndex;
	
	bool isOutOfCamera;
	Color colorTemp = Color.white;
	
	void Awake() {
		trans = transform;
		anim = GetComponent<tk2dAnimatedSprite>();
	}	
	
	void Start () {
	}
	
	public void OnSpawned() {
		collider.enabled = true;
		
		// The integer overload excludes the upper bound, so this gives 0 or 1.
		indexKind = Random.Range(0, 2);
		
		anim.Play("Pot" + indexKind);
		anim.color = Color.white;
		
		stateIndex = 0;
		
		isOutOfCamera = false;
	}
	
	public void OnDespawned() {
		transform.parent = null;
	}
	
	void Update () {
		if (ConstVariable.CV.isThisFrameSkip == true) {
			return;
		}
		
		// A pot that passed the left edge and then shows up beyond the right edge is despawned
		// instead of staying there.
		if (trans.position.x < -ConstVariable.halfWidth) {
			isOutOfCamera = true;
		}
		
		if (isOutOfCamera == true) {
			if (trans.position.x > ConstVariable.halfWidth) {
				PoolManager.Pools["Pool"].Despawn(trans);
				return;
			}
		}
		
		if (trans.position.x < -ConstVariable.halfWidth - 0.2f) {
			PoolManager.Pools["Pool"].Despawn(trans);
			return;
		}
		
		if (stateIndex == 2) {
			colorTemp = anim.color;
			colorTemp.a -= Time.deltaTime * 3.0f;
			anim.color = colorTemp;
			
			if (colorTemp.a <= 0.0f) {
				stateIndex++;
				PoolManager.Pools["Pool"].Despawn(trans);
			}
		}
	}
	
	public void SetBreaked() {
		if (stateIndex == 1) {
			return;
		}
		
		stateIndex = 1;
		
		collider.enabled = false;
		
		anim.Play("Pot" + indexKind + "_Break");	
		anim.animationCompleteDelegate = BreakCompleteDelegate;
																			
		PoolManager.Pools["Sound"].Spawn(Prefab_BreakPot, trans.position, Quaternion.identity);

		ObjectSpawner.OS.SpawnEffectBlade(trans.position + Vector3.up * 0.1f);
		// One break in four, on average, also spawns the soul effect.
		if (Random.value < 0.25f) {
			PoolManager.Pools["Effect"].Spawn(Prefab_BurningSoul, trans.position + Vector3.up * 0.065f + Vector3.forward * (-0.01f), Quaternion.identity);
		}	
		if (RunnerPlayer.RP.isComboOn == true) {
			ConstVariable.CV.AddComboNum();
		}
		ObjectSpawner.OS.SpawnEffectPlusScore(trans.position + Vector3.forward * (-0.03f) + Vector3.up * 0.2f, ConstVariable.CV.AddScore(15.0f));		
	}
	
    public void BreakCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		stateIndex = 2;
	}
}
