/*
 * Pooled bomb that spawns invisible and without collision, waits until it is within 3 units right
 * of the player, then appears, plays a sound, effect and animation, and jumps while spinning under
 * gravity. SetDie spawns explosion and blade effects and despawns it; it also despawns when it
 * leaves the screen.
 */
using UnityEngine;

public class Bomb : MonoBehaviour 
{
	Transform trans;
	
	EnemyState enemyState = EnemyState.Idle;
	
	public Transform Prefab_EffectSurprise;
	public Transform Prefab_EffectBomb;
	
	tk2dAnimatedSprite animEnemy;
	
	Collider col;
	
	float playerPosX;
	
	LayerMask layerMask;
	
	float MaxFallVelocityY = 2.25f;
	float curVelY;
	float AccelerationY = 7.5f;
	
	float curVelX = 0.5f;
	
	float JumpVelocityY = 2.25f;
	
	bool isOutOfCamera;
	
	float rotateSpeed;
	
	void Awake()
	{
		trans = transform;
		col = collider;
		animEnemy = GetComponent<tk2dAnimatedSprite>();
	}
	
	void Start () 
	{
		playerPosX = -ConstVariable.halfWidth * 2.0f / 3.0f;
	}
	
	public void OnSpawned()
	{
		isOutOfCamera = false;
		
		enemyState = EnemyState.Spawned;
		curVelY = 0;
		animEnemy.color = Color.clear;
		col.enabled = false;
		
		trans.right = Vector3.left;
		
		
		curVelX = 0;
		rotateSpeed = Random.Range(-15.0f, 15.0f);
	}
	
	void EnemyDespawn()
	{
		trans.parent = null;
		
		PoolManager.Pools["Pool"].Despawn(trans);
	}
	
	void Update () 
	{
		// Once it has passed the left edge, reappearing beyond the right edge also despawns it.
		if(trans.position.x < -ConstVariable.halfWidth)
		{
			isOutOfCamera = true;
		}
		
		if(isOutOfCamera)
		{
			if(trans.position.x > ConstVariable.halfWidth)
			{
				EnemyDespawn();
			}
		}
		
		if(trans.position.x < -ConstVariable.halfWidth - 0.3f || trans.position.y < - 1f)
		{
			EnemyDespawn();
			
			return;
		}

		
		if(enemyState == EnemyState.Spawned)
		{
			if(trans.position.x >= RunnerPlayer.RP.trans.position.x + 3)
			{
				return;
			}
			
			enemyState = EnemyState.Jump;
			
			animEnemy.color = Color.white;
			
			col.enabled = true;
			
			// Launch speed is twice JumpVelocityY, 4.5 per second; gravity of 7.5 then slows it
			// and caps the fall at 2.25 per second.
			curVelY = JumpVelocityY * 2;
			
			SoundManager.SM.Surprise.clip = SoundManager.SM.SurpriseClips[0];
			SoundManager.SM.Surprise.Play();
			
			PlayAnim("Bomb_Light");
			PoolManager.Pools["Effect"].Spawn(Prefab_EffectSurprise, trans.position, Quaternion.identity).parent = trans.parent;
		}
		
		if(enemyState != EnemyState.Die)
		{
			curVelY -= AccelerationY * Time.deltaTime;

			if(curVelY < -MaxFallVelocityY)
			{
				curVelY = -MaxFallVelocityY;
			}
		
			trans.Translate(Vector3.up * curVelY * Time.deltaTime, Space.World);
			
			// rotateSpeed is degrees per frame, not scaled by deltaTime.
			trans.Rotate(Vector3.forward, rotateSpeed, Space.World);
		}
	}
	
	public void SetDie()
	{
		// Guards against a second kill spawning the effects twice.
		if(enemyState == EnemyState.Die)
		{
			return;
		}
		
		enemyState = EnemyState.Die;
		
		curVelY = 0;
		
		// Spawns the explosion 0.01 lower in z than the bomb.
		PoolManager.Pools["Effect"].Spawn(Prefab_EffectBomb, trans.position - Vector3.forward * 0.01f ,Quaternion.identity);
		ObjectSpawner.OS.SpawnEffectBlade(trans.position);
		
		EnemyDespawn();
	}
	
	void PlayAnim(string animName)
	{
		// Clears any completion callback so a previous clip's handler does not fire; unknown clip
		// names are ignored.
		if(animEnemy.animationCompleteDelegate != null)
		{
			animEnemy.animationCompleteDelegate = null;
		}
		
		if(animEnemy.GetClipIdByName(animName) == -1)
		{
			return;
		}
		animEnemy.Play(animName);
	}
}
