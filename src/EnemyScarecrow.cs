/*
 * Drives a pooled scarecrow enemy in a side-scrolling runner. On spawn it is hidden and harmless.
 * Update reveals it once it scrolls within a random distance ahead of the player, then either
 * launches it upward with a surprise sound or drops it with an "In" clip. On every frame except
 * while dying, Update raycasts down to the Land layer, applies gravity, snaps the body to the
 * ground and reparents it onto what it landed on. SetDie switches to the Die state, which Update
 * plays out as a drift, a colour fade and a despawn. PlayAnim ties clips to the completion
 * callbacks that chain the next animation.
 */
using UnityEngine;

public class EnemyScarecrow : MonoBehaviour
{
	#region [Field]
	// enemy state
	private EnemyState enemyState = EnemyState.Idle;
	private Vector3   tempVector  = Vector3.zero;
	private Vector3   groundedPos = Vector3.zero;
	private Transform trans;		// cached transform component

	public  Transform Center;		// 몸체 중앙
	public  Transform Prefab_EffectSurprise;	// 놀람 이펙트 프리팹
	public  Transform Prefab_BurningSoul;		// 소울 이펙트 프리팹.
	public  Transform Prefab_SoundSlashEnemy;	// 적을 베었을 때 나는 소리 프리팹.
	public  Transform[] Prefab_DiePieces;	// 죽었을 때 튀는 조각 프리팹.

	public  tk2dAnimatedSprite animEnemy;
	public  Transform RayToGround1;		// 낙하 때 사용하는 지형 판정용 레이 시작 위치.
	public  Transform RayToGround2;		// 낙하 때 사용하는 지형 판정용 레이 시작 위치.
	public  Collider  colAttacked;		// 피격 판정용 콜라이더
	private Collider  colAttack;		// 몸통 판정용 콜라이더

	public  int enemyColorIndex;		// 개체 색상 인덱스 변수. 0이면 빨간색, 1이면 파란색.

	// ground detection
	private float playerPosX;	// Scarecrow가 솟아오르지 시작하는 x 기준 좌표값.
	private LayerMask layerMask;		// raycast 가 특정 layer에 대해서만 일어나도록 하기 위함.
	private RaycastHit hit;
	private float GroundedPosY;			// 기본 else로 돌아갈 때 pos.y 값.
	private Transform groundedTransform;// 바닥에 닿은 Transform 참조변수.

	// fall variable
	private float curVelY;				// y축으로의 속도
	    
	/// <summary>
	/// Selects the spawn behaviour branch in OnSpawned and Update; OnSpawned sets it to 1 or 9.
	/// </summary>
	private int spawnedPatternIndex;
	private float randPosX;             // 점프 전에 Run하는 시간을 튜닝하기 위한 변수
	/// <summary>
	/// Distance ahead of the player's x at which a hidden scarecrow reveals itself; OnSpawned draws
	/// it from a range that depends on enemyColorIndex.
	/// </summary>
	private float randPosXsurprise;

	// Check out of camera
	private bool isOutOfCamera;
	
	// die target index list
	private Component[] tempComp;
	/// <summary>
	/// Seconds since SetDie; Update times the death drift, fade and despawn from it.
	/// </summary>
	private float timerDead;
	private float randDie;
	
	// [Settings]
	float  MaxFallVelocityY = 2.25f;
	float  AccelerationY    = 7.5f;
	float  curVelX          = 0.5f;
	float  JumpVelocityY    = 2.25f;
	
	// dead settings
	Color  colorTemp        = Color.white;
	/// <summary>
	/// Rate per second at which Update raises the green and blue channels of the red death tint
	/// back toward white.
	/// </summary>
	float  colorChangeSpeed = 3.0f;
	#endregion

	// ############################### Monobehavior functions ###############################
	#region [Monobehavior functions]
	// will be run once when building
	void Awake ()
	{
		trans = transform;
		// Body collider; it and colAttacked are toggled together so a hidden or dying scarecrow
		// neither hits nor can be hit.
		colAttack = collider;
	}

	void Start()
	{
		// Two thirds of the half screen width left of centre; for example, a halfWidth of 3 gives
		// -2.
		playerPosX = -ConstVariable.halfWidth * 2.0f / 3.0f;
		// The bit shift turns the layer index into a one-bit mask, so the ground raycasts ignore
		// every other layer.
		layerMask = 1 << LayerMask.NameToLayer("Land");		// 닿았을 때 "Land" 레이어에 대해서만 작동하도록.
	}
	#endregion

	// ############################### User-Defined functions ###############################
	#region [User Defined functions]
	public void OnSpawned()
	{
		// set state
		isOutOfCamera = false;
		// Resets per-spawn state because the instance is reused from a pool; curVelY must be
		// zeroed or a leftover velocity would carry into the next life.
		enemyState = EnemyState.Spawned;
		curVelY = 0;
		
		// 60% of spawns take pattern 1 (random jump height) and 40% take pattern 9 (fixed small
		// hop).
		if (Random.value < 0.6f) spawnedPatternIndex = 1;
		else spawnedPatternIndex = 9;
		
		if (spawnedPatternIndex == 0) {
			animEnemy.color = Color.clear;
			colAttack.enabled = false;
			colAttacked.enabled = false;
			curVelX = 0;
			trans.right = Vector3.left;
		}
		else {
			animEnemy.color = Color.clear;	// 숨어 있도록
			randPosX = Random.Range(1f, 1.5f);
			colAttack.enabled = false;
			colAttacked.enabled = false;
			trans.right = Vector3.left;
			curVelX = 0;
			// Blue scarecrows reveal closer to the player (2.0 to 2.3 units) than red ones (2.5 to
			// 3.0); any other index uses the whole 2.0 to 3.0 range.
			if (enemyColorIndex == 1) {
				randPosXsurprise = Random.Range( 2.0f, 2.3f );
			}
			else if(enemyColorIndex == 0) {
				randPosXsurprise = Random.Range( 2.5f, 3.0f );
			}
			else {
				randPosXsurprise = Random.Range( 2.0f, 3.0f );
			}
				
			if (spawnedPatternIndex == 2) {
				trans.Translate(Vector3.left * ConstVariable.CV.RunningSpeed * Mathf.Sqrt(2 * (Camera.mainCamera.transform.position.y + 1 - trans.position.y) / AccelerationY), Space.World);
			}
			else if (spawnedPatternIndex ==3) {
				trans.Translate(Vector3.left * ConstVariable.CV.RunningSpeed * 1f, Space.World);
			}
		}

		// play default animation
		PlayAnim( "Idle" );
	}
	    
	// despawn this enemy
	void EnemyDespawn()
	{
		// Detaching first keeps the pooled instance from staying a child of the ground piece it
		// stood on.
		trans.parent = null;
		PoolManager.Pools[ "Pool" ].Despawn( trans );
	}
	    
	// update is called once per frame
	void Update()
	{
		if (enemyState == EnemyState.Die) {
			// For 0.3 s the body drifts right at 1 unit per second; from 0.2 s its alpha drops by
			// 3 per second, so it is gone by about 0.53 s; after 1 s it is despawned.
			timerDead += Time.deltaTime;
			if (timerDead < 0.3f) trans.Translate(Vector3.right * Time.deltaTime * 1, Space.World);
			if (timerDead > 0.2f) {
				if (animEnemy.color.a > 0) {
					colorTemp = animEnemy.color;
					colorTemp.a -= Time.deltaTime * 3;
					animEnemy.color = colorTemp;
				}
			}
			if (timerDead > 1f) {
				EnemyDespawn();
				return;
			}
			colorTemp = animEnemy.color;
			// Green and blue rise from the 0.2 that SetDie sets, so the red tint turns white; at 3
			// per second they reach 1 after about 0.27 s.
			colorTemp.g += Time.deltaTime * colorChangeSpeed;
			colorTemp.b += Time.deltaTime * colorChangeSpeed;
			animEnemy.color = colorTemp;
		}
		
		// Once the body passes the left edge it is flagged, and crossing the right edge afterwards
		// also despawns it; falling below y = -1, as happens with no ground under it, despawns it
		// too.
		if (trans.position.x < -ConstVariable.halfWidth) isOutOfCamera = true;
		if (isOutOfCamera) { if (trans.position.x > ConstVariable.halfWidth) EnemyDespawn(); }
		if (trans.position.x < -ConstVariable.halfWidth - 0.3f || trans.position.y < -1) {
			EnemyDespawn();
			return;
		}

		// when this object is spawned..
		if (enemyState == EnemyState.Spawned) {
			if (spawnedPatternIndex == 0) {
				if (trans.position.x < ConstVariable.halfWidth + 0.1f) {
					enemyState = EnemyState.Idle;
					animEnemy.color = Color.white;
					colAttack.enabled = true;
					colAttacked.enabled = true;
					PlayAnim("Idle");
				}
				else return;
			}
			else if (spawnedPatternIndex == 1 || spawnedPatternIndex == 9) {
				// ..and when this object reaches the point where player is..
				if (trans.position.x < RunnerPlayer.RP.trans.position.x + randPosXsurprise) {
					// At the reveal point the scarecrow becomes visible and hittable; 60% of the
					// time it jumps, otherwise it rises a random 0 to 1.3 units and drops.
					animEnemy.color = Color.white;
					colAttack.enabled = true;
					colAttacked.enabled = true;
					if (Random.value < 0.6f) {
						enemyState = EnemyState.Jump;
						if (spawnedPatternIndex == 1) {
							curVelY = Random.Range(2f, 4.5f);
							// A short reveal distance means a lower jump; a blue scarecrow always
							// has randPosXsurprise below 2.5, so a drawn 4.0 becomes 2.8.
							if (randPosXsurprise < 2.5f) { curVelY *= 0.7f; }
							SoundManager.SM.Surprise.clip = SoundManager.SM.SurpriseClips[0];
						}
						else if (spawnedPatternIndex == 9) {
							curVelY = 1;
							SoundManager.SM.Surprise.clip = SoundManager.SM.SurpriseClips[1];
						}
						// 놀람 효과음.
						SoundManager.SM.Surprise.Play();
						
						// play jump animation
						PlayAnim( "Jump" );
	
						// spawn surprise mark effect
						Transform temp = PoolManager.Pools[ "Effect" ].Spawn( Prefab_EffectSurprise, trans.position, Quaternion.identity );
						// The surprise mark shares the scarecrow's parent so it follows the same
						// ground piece.
						temp.parent = trans.parent;
					}
					else {
						enemyState = EnemyState.Fall;
						curVelY = 0;
						trans.Translate(Vector3.up * Random.Range(0f, 1.3f));
						
						SoundManager.SM.SatgatIn.Play();
						
						// play in animation
						PlayAnim( "In" );

					}
				}
				else return;
			}	
			else if (spawnedPatternIndex == 2) {
				if (trans.position.x < RunnerPlayer.RP.trans.position.x + randPosX) {
					enemyState = EnemyState.Fall;
					animEnemy.color = Color.white;
					trans.parent = null;
					colAttack.enabled = true;
					colAttacked.enabled = true;
					tempVector.Set(trans.position.x, Camera.mainCamera.transform.position.y + 1f, trans.position.z);
					trans.position = tempVector;
					PlayAnim("Fall1");
				}
				else return;
			}
		} else if (enemyState == EnemyState.Jump && curVelY < 0) {
			// This check sees the velocity left by the previous frame's gravity step, so the
			// switch to Fall comes on the frame after the jump apex.
			enemyState = EnemyState.Fall;
			PlayAnim( "Fall" );
		}

		// A dying scarecrow skips ground detection, gravity and landing, so only the death drift
		// moves it.
		if (enemyState == EnemyState.Die) return;

		// ground
		if (Physics.Raycast(RayToGround1.position, Vector3.down, out hit, 1f, layerMask) || 
			Physics.Raycast(RayToGround2.position, Vector3.down, out hit, 1f, layerMask)) {
			// Each ray looks 1 unit down and hits only the Land layer; the || stops at the first
			// hit, so hit holds that ray's result. With no hit, GroundedPosY is -10, so the body
			// falls until the y = -1 despawn.
			GroundedPosY = hit.point.y - Building.colliderOffsetY;
			groundedTransform = hit.transform;
		}
		else {
			GroundedPosY = -10f;
		}
		
		// apply accel
		curVelY -= AccelerationY * Time.deltaTime;
		// Gravity is 7.5 per second, clamped at -2.925; a jump starting at 2.8 reaches its apex
		// after about 0.37 s.
		if (curVelY < -MaxFallVelocityY * 1.3f) curVelY = -MaxFallVelocityY * 1.3f;

		if (enemyState == EnemyState.Move) {
			// A walking scarecrow more than 0.2 above the ground starts falling from rest.
			if (trans.position.y - GroundedPosY > 0.2f) {
				enemyState = EnemyState.Fall;
				curVelY = 0;
			}
		}
	    
		// apply velocity
		trans.Translate(Vector3.up * curVelY * Time.deltaTime);
	    
		// is enemy on the ground?
		if (trans.position.y < GroundedPosY) {
			// Snapping to the ground height keeps the body from sinking into the surface.
			groundedPos.Set(trans.position.x, GroundedPosY, trans.position.z);
			trans.position = groundedPos;
	    
			if (enemyState == EnemyState.Fall) {
				enemyState = EnemyState.Idle;
				PlayAnim( "Land" );
			}
			else if (enemyState != EnemyState.Idle && enemyState != EnemyState.In) {
				enemyState = EnemyState.Idle;
				PlayAnim( "Idle" );
			}
			// Parenting onto the landed-on transform makes the scarecrow move with that ground
			// piece.
			if (trans.parent == null) trans.parent = groundedTransform;
		}
	}

	public void SetDie(int bsNum)
	{
		// Later hits are ignored, so souls, score and pieces spawn only once per death.
		if (enemyState == EnemyState.Die) return;
		enemyState = EnemyState.Die;
		curVelY = 0;
		timerDead = 0f;
		colAttack.enabled = false;
		colAttacked.enabled = false;
		// Sets a red tint at full alpha, which the death branch in Update fades to white and
		// transparent.
		colorTemp.r = 1.0f;  colorTemp.g = 0.2f;  colorTemp.b = 0.2f;  colorTemp.a = 1.0f;
		animEnemy.color = colorTemp;
		
		// effect 및 burning soul 표시.
		ObjectSpawner.OS.SpawnEffectBlade( Center.position );
		ObjectSpawner.OS.SpawnEffectHit( Center.position );
		
		if (enemyColorIndex == 1) {
			// Blue scarecrows always drop two souls whatever bsNum was passed; others drop bsNum
			// souls, and zero or a negative value drops none.
			bsNum = 2;
			for (int i = 0; i < bsNum; i++) {
				PoolManager.Pools ["Effect"].Spawn (Prefab_BurningSoul, trans.position + Vector3.up * 0.1f + Vector3.forward * 0.01f, Quaternion.identity);
			}
		}
		else {
			for (int i = 0; i < bsNum; i++) {
				PoolManager.Pools ["Effect"].Spawn (Prefab_BurningSoul, trans.position + Vector3.up * 0.1f + Vector3.forward * 0.01f, Quaternion.identity);
			}
		}
		
		// sound 재생.
		PoolManager.Pools ["Sound"].Spawn (Prefab_SoundSlashEnemy, trans.position, Quaternion.identity);
	
		// Combo
		if (RunnerPlayer.RP.isComboOn) { ConstVariable.CV.AddComboNum(); }
	
		// 점수표시
		ObjectSpawner.OS.SpawnEffectPlusScore( trans.position + Vector3.forward * -0.01f + Vector3.up * 0.2f,
			ConstVariable.CV.AddScore(30) );
	
		// 튀는 조각 표시
		randDie = Random.value;
		
		// Half of deaths spawn pieces 2 and 3, a quarter spawn pieces 4 and 5, and a quarter spawn
		// pieces 0 and 1, so Prefab_DiePieces needs at least six entries; the two pieces in each
		// pair get different z offsets.
		if (randDie < 0.5f) {
			PoolManager.Pools[ "DiePiece" ].Spawn( Prefab_DiePieces[ 2 ], Center.position - Vector3.forward * 0.02f + Vector3.up * 0.035f , Quaternion.identity );
			Transform temp = PoolManager.Pools[ "DiePiece" ].Spawn( Prefab_DiePieces[ 3 ], Center.position - Vector3.forward * 0.01f, Quaternion.identity );
			temp.parent = trans.parent;
		}
		else if (randDie < 0.75f) {
			Transform temp = PoolManager.Pools[ "DiePiece" ].Spawn( Prefab_DiePieces[ 4 ], Center.position - Vector3.forward * 0.02f, Quaternion.identity );
			temp.parent = trans.parent;
			temp = PoolManager.Pools[ "DiePiece" ].Spawn( Prefab_DiePieces[ 5 ], Center.position - Vector3.forward * 0.01f, Quaternion.identity );
			temp.parent = trans.parent;
		}
		else {
			Transform temp = PoolManager.Pools[ "DiePiece" ].Spawn( Prefab_DiePieces[ 0 ], Center.position - Vector3.forward * 0.02f, Quaternion.identity );
			temp.parent = trans.parent;
			temp = PoolManager.Pools[ "DiePiece" ].Spawn( Prefab_DiePieces[ 1 ], Center.position - Vector3.forward * 0.01f, Quaternion.identity );
			temp.parent = trans.parent;
		}
	}

	void PlayAnim(string animName)
	{
		// Animation complete callback
		if(animName == "Land")
		{
			// Each named clip gets its completion callback; any other name clears it, so an
			// earlier callback cannot fire after an unrelated clip.
			animEnemy.animationCompleteDelegate = LandCompleteDelegate;
		}
		else if(animName == "Die0" || animName == "Die1" || animName == "Die2")
		{
			animEnemy.animationCompleteDelegate = DieCompleteDelegate;
		}
		else if(animName == "In")
		{
			animEnemy.animationCompleteDelegate = InCompleteDelegate;
		}
		else
		{
			animEnemy.animationCompleteDelegate = null;
		}
		
		// An unknown clip name is not played, but the callback assigned above stays set.
		if(animEnemy.GetClipIdByName(animName) == -1) return;
		
		animEnemy.Play(animName);
	}

	public void DieCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// Hides the sprite once a Die clip ends.
		animEnemy.color = Color.clear;
	}	

	public void LandCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// Returns to the Idle clip after the landing clip ends.
		PlayAnim("Idle");
	}

	public void InCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		// If the scarecrow has already landed, Update has already chosen its animation, so nothing
		// changes here.
		if (enemyState == EnemyState.Fall) {
			PlayAnim ("Fall");
		}
	}
	#endregion
}
