/*
 * Drives a pooled mage enemy that stands still and may attack once. OnSpawned hides the enemy,
 * turns off its collider, picks a random facing and decides whether it will react. Update shows
 * the enemy once it scrolls just inside the right edge. It then plays an attack clip when the
 * enemy passes a random x. Update returns the enemy to the "Pool" pool when it leaves the left or
 * bottom of the screen, or one second after SetDie. The sprite's completion delegate sends the
 * attack back to idle and blanks the sprite after the death clip.
 */
using UnityEngine;

public class EnemyMage : MonoBehaviour
{
    private Transform trans;
    public tk2dAnimatedSprite animEnemy;
    public Transform RayToGround1;
    public Transform RayToGround2;
    
    private EnemyClass enemyClass  = EnemyClass.Mage;
    private EnemyState enemyState = EnemyState.Idle;
    
    private Vector3 tempVector = Vector3.zero;
    private Vector3 groundedPos = Vector3.zero;
    private float playerPosX = 0f;
    
    private LayerMask layerMask;
    RaycastHit hit;
    
    private float GroundedPosY = 0f;
    private Transform groundedTransform;
    
    private float curVelY = 0f;
    
    private int spawnedPatternIndex = 0;
    private float randPosX;
    
    private float MaxVelocityY = 2.25f;
    private float AccelerationY = 7.5f;
                                    
    private float curVelX = 0.5f;

    private bool bNotice = false;
    private float noticeX = 0;

    Component tempComp;

    private float diedTime;
    
    void Awake()
    {
        // 캐쉬
        trans = transform;
    }
    
    void Start()
    {
        // A point three quarters of the way from the centre to the left edge; with a halfWidth of
        // 4 it is -3.
        playerPosX = -ConstVariable.halfWidth * 3f / 4f;
        // A bit mask holding only the bit of the layer named Land.
        layerMask =  (1 << LayerMask.NameToLayer("Land"));
    }
    
    /// <summary>
    /// Resets per-spawn state; Update keys every transition off the Spawned state set here, so this
    /// must run before the reused object updates again.
    /// </summary>
    public void OnSpawned()
    {
        enemyState = EnemyState.Spawned;
        curVelY = 0f;
                
        spawnedPatternIndex = 0;
        
        // spawnedPatternIndex was just set to 0, so this block always runs.
        if(spawnedPatternIndex == 0)
        {
            // Color.clear keeps the sprite invisible and the disabled collider keeps it out of
            // hits until Update reveals it.
            animEnemy.color = Color.clear;
            collider.enabled = false;
            if(Random.value < 0.5f)
            {
                trans.right = Vector3.right;
            }
            else
            {
                trans.right = Vector3.left;
            }
        }

        // About 30% of spawns start with bNotice false and will attack; the rest skip the attack
        // branch for this spawn.
        if(Random.value < 0.3f)
        {
            bNotice = false;
        }
        else
        {
            bNotice = true;
        }

        // Attack trigger x, between 0.5 and 1.3; the attack fires on the first frame x drops below
        // it.
        noticeX = Random.Range(0.5f, 1.3f);
    }
    
    void Update()
    {
        // Despawn on the first frame more than one second after SetDie; dying at 10.0 despawns
        // just after 11.0.
        if(enemyState == EnemyState.Die && Time.time - diedTime > 1f)
        {
            // Detach from any parent and pull out a LightningEffect child so neither goes into the
            // pool with the enemy.
            trans.parent = null;
            tempComp =this.GetComponentInChildren<LightningEffect>();
            if(tempComp != null)
            {
                tempComp.transform.parent = null;
            }
            PoolManager.Pools["Pool"].Despawn(trans);
            return;
        }
        
        // 젤 왼쪽에 도달했다면
        if(trans.position.x < -ConstVariable.halfWidth - 0.3f || trans.position.y < -1f)
        {
            // Past 0.3 beyond the left edge or below y = -1 counts as gone.
            trans.parent = null;
            tempComp =this.GetComponentInChildren<LightningEffect>();
            if(tempComp != null)
            {
                tempComp.transform.parent = null;
            }

            PoolManager.Pools["Pool"].Despawn(trans);
            return;
        }
        
        // 등장중이면
        if(enemyState == EnemyState.Spawned && spawnedPatternIndex == 0)
        {
            // x축이 보이는 쪽까지 나타나지 않았다면
            if(trans.position.x >= ConstVariable.halfWidth + 0.1f)
                return;
            
            // idle로 바꾼다.
            enemyState = EnemyState.Idle;
            // White restores full opacity, matching the re-enabled collider.
            animEnemy.color = Color.white;
            collider.enabled = true;
            animEnemy.Play("Mage_Idle");
        }

        // Checked every frame until it fires; bNotice then stays true, so the attack plays at most
        // once per spawn.
        if(enemyState != EnemyState.Die && bNotice == false)
        {
            // 플레이어 위치에 도달하면 공격
            if(trans.position.x < noticeX)
            {
                bNotice = true;
                // Faces left whatever facing OnSpawned chose.
                trans.right = Vector3.left;
                animEnemy.Play("Mage_Attack");
                // SetDie later overwrites this delegate with DieCompleteDelegate, so a death
                // mid-attack doesn't fall back to idle.
                animEnemy.animationCompleteDelegate = AttackCompleteDelegate;
            }
        }
    }

    /// <summary>
    /// Starts the one-second despawn timer read by Update; the collider goes off at once so the
    /// enemy can't be hit again.
    /// </summary>
    public void SetDie()
    {
        diedTime = Time.time;
        collider.enabled = false;
        enemyState = EnemyState.Die;
        animEnemy.Play("Mage_Die");
        animEnemy.animationCompleteDelegate = DieCompleteDelegate;
    }
    
    /// <summary>
    /// Hides the sprite after the death clip ends; it stays invisible until the Update timer
    /// despawns it.
    /// </summary>
    public void DieCompleteDelegate (tk2dAnimatedSprite sprite, int clipId)
    {
        animEnemy.color = Color.clear;
    }

    /// <summary>
    /// Loops back to idle after the single attack.
    /// </summary>
    public void AttackCompleteDelegate (tk2dAnimatedSprite sprite, int clipId)
    {
        animEnemy.Play("Mage_Idle");
    }

}
