/*
 * A pooled throwing-star hazard that first shows a warning at the screen's right edge, then flies
 * left, and can be knocked away by a player attack for score. OnSpawned resets it to the first
 * warning. Update makes it track the player's height for 2.5 seconds. Then the Warning2 clip's
 * completion callback launches it, and SetHit either removes it or sends it into the hit-out
 * state.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour 
{
	private Transform trans;
	private tk2dAnimatedSprite anim;
	private LayerMask layerMask;
	
	private Vector3 tempVector = Vector3.zero;
	private int stateIndex; // 0: Warning1, 1: Warning2, 3: Shuriken, 4: HitOut
	private float timer;
	public Collider colAttacked;
	
	public Transform Effect_HitOutShuriken;
	
	private float dir;
	private float state0VSpeed = 0.5f;
	private float blinkTimer;
	private float blinkTerm = 0.15f;
	
	private float state2HSpeed = 3;
	private float tempHSpeed;
	private float plusHSpeed = 1.0f;
	
	private Color colorTemp = Color.white;
	
	public AudioSource AsHitOut;
	public AudioSource AsRotate;
	
	public AudioClip[] ClipsHitOut;

	private float speedRate = 1.0f;
	
	private Vector3 vecHit = Vector3.one;
	
	// Use this for initialization
	void Awake () 
	{
		trans = transform;
		anim = GetComponent<tk2dAnimatedSprite>();
	}
	
	void Start()
	{
		layerMask = LayerMask.NameToLayer("PlayerAttack");
	}
	
	public void OnSpawned()
	{
		trans.localScale = Vector3.one;
		collider.enabled = true;
		colAttacked.enabled = true;
		stateIndex = 0;
		timer = 0;
		anim.color = Color.white;
		blinkTimer = 0;
		// Placed 0.1 inside the right edge at the player's height, with up to 0.2 of jitter, and
		// parented to the camera so the warning moves with the view.
		tempVector.Set(ConstVariable.halfWidth - 0.1f, RunnerPlayer.RP.trans.position.y  + Random.Range(-0.2f, 0.2f), trans.position.z);
		trans.position = tempVector;
		trans.rotation = Quaternion.identity;
		trans.parent = Camera.mainCamera.transform;
		anim.Play("Shuriken_Warning1");
		anim.SetFrame(0);
		tempHSpeed = ConstVariable.CV.RunningSpeed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// Outside play it is always removed. Once play is ending, only stars still in a warning
		// phase are removed, while flying or hit stars carry on.
		if(ConstVariable.CV.systemState != SystemState.Play && ConstVariable.CV.systemState != SystemState.PlayEnd)
		{
			PoolManager.Pools["Pool"].Despawn(trans);
			return;
		}
		else if(stateIndex < 3 && ConstVariable.CV.systemState == SystemState.PlayEnd)
		{
			PoolManager.Pools["Pool"].Despawn(trans);
			return;
		}
		
		timer += Time.deltaTime;
	
		if(stateIndex == 0) // Warning1
		{	
			// Drifts at 0.5 units per second toward a point 0.13 above the player, and holds still
			// once within 0.01 of it.
			dir = RunnerPlayer.RP.trans.position.y + 0.13f - trans.position.y;
			
			if(Mathf.Abs(dir) > 0.01f)
				trans.Translate(Vector3.up * Time.deltaTime * Mathf.Sign(dir) * state0VSpeed);
			
			if(timer > 2.5f)
			{
				timer = 0;
				stateIndex++;
				anim.Play("Shuriken_Warning2");
				anim.animationCompleteDelegate = Warning2CompleteDelegate;
				SoundManager.SM.ShurikenBeep.Play();
			}
		}
		else if(stateIndex == 3) // Normal
		{
			// Moves left in world space at the running speed plus 1 unit per second, and is
			// removed 0.2 past the left edge.
			trans.Translate(Vector3.left *  Time.deltaTime * (ConstVariable.CV.RunningSpeed + plusHSpeed), Space.World);
						
			if(trans.position.x < -ConstVariable.halfWidth - 0.2f)
			{
				AsRotate.Stop();
				PoolManager.Pools["Pool"].Despawn(trans);
			}
		}
		else if(stateIndex == 4) // Hit Out
		{
			// Removed once outside horizontally or vertically.
			if((trans.position.x < -ConstVariable.halfWidth - 0.2f || trans.position.x > ConstVariable.halfWidth + 0.2f) || 
				(trans.position.y < -0.5f || trans.position.y > 2.5f))
			{
				PoolManager.Pools["Pool"].Despawn(trans);
				return;
			}
			
			trans.Translate(vecHit * Time.deltaTime, Space.World);
			
			// The tint starts red from SetHit; green and blue rise by 3 per second, returning to
			// white in about 0.27 seconds.
			if(anim.color.g < 1.0f)
			{
				colorTemp.g += Time.deltaTime * 3.0f;
				
				colorTemp.b += Time.deltaTime * 3.0f;
				anim.color = colorTemp;
			}
		}
	}
	
	private void HitOutCompleteDelegate( tk2dAnimatedSprite sprite, int clipId)
	{
		PoolManager.Pools["Pool"].Despawn(trans);
	}
	
	// Warning2 끝날떄  Delegate
	private void Warning2CompleteDelegate( tk2dAnimatedSprite sprite, int clipId ) // 딜리게이트, tk2d 전용
	{
		// Steps 1.5 along its right before detaching from the camera, so from here it moves in
		// world space rather than with the view.
		trans.Translate(Vector3.right * 1.5f);
		trans.parent = null;
		anim.Play("Shuriken_Rotate");
		AsRotate.Play();
		
		stateIndex = 3;
	}
	
	public void SetHit(Transform transAttackTrigger)
	{
		// A hit during a warning phase just removes the star, with no score or effects.
		if(stateIndex < 3) // Warning1, 2 에서 Hit 면 걍 despawn
		{
			collider.enabled = false;
			colAttacked.enabled = false;
			PoolManager.Pools["Pool"].Despawn(trans);
			return;
		}
		
		trans.localScale = Vector3.one * 0.9f;
		
		stateIndex = 4;
		collider.enabled = false;
		
		colAttacked.enabled = false;
		
		timer = 0;
		// Flies straight away from the attack at 5 units per second. For example, with the trigger
		// at the origin, a star at (3,4) moves (3,4) per second, and trans.right turns the sprite
		// along that path.
		vecHit = ((trans.position - transAttackTrigger.position).normalized) * 5.0f;

		trans.right = vecHit;
		colorTemp.r = 1.0f;
		colorTemp.g = 0.2f;
		colorTemp.b = 0.2f;
		anim.color = colorTemp;
		
		PoolManager.Pools["Effect"].Spawn(Effect_HitOutShuriken, trans.position, Quaternion.identity);
		ObjectSpawner.OS.SpawnEffectBlade(trans.position);
		AsRotate.Stop();
		AsHitOut.clip = ClipsHitOut[0];
		AsHitOut.Play();
		
		if(RunnerPlayer.RP.isComboOn)
			ConstVariable.CV.AddComboNum();
		
		// Adds 50 points through AddScore and shows the returned value as a floating label just in
		// front of and above the star.
		ObjectSpawner.OS.SpawnEffectPlusScore(trans.position + Vector3.forward * (-0.01f) + Vector3.up * 0.2f, ConstVariable.CV.AddScore(50.0f));
	}
}
