/*
 * Drives a pooled worker enemy that never moves on its own. OnSpawned hides the enemy, disables
 * its collider and picks a random facing. Update reveals it just inside the right edge with either
 * an idle or a working animation. Update despawns it once it is off the left or bottom of the
 * screen, or one second after SetDie. Before despawning it detaches any LightningEffect child.
 */
using UnityEngine;

public class EnemyWorker : MonoBehaviour
{
    private Transform trans;
    public tk2dAnimatedSprite animEnemy;
    public Transform RayToGround1;
    public Transform RayToGround2;
    
    private EnemyClass enemyClass;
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

    Component tempComp;

    private float diedTime;
    
    void Awake()
    {
        // 캐쉬
        trans = transform;
    }
    
    void Start()
    {
        // Three quarters of the way from the centre to the left edge; halfWidth 4 gives -3.
        playerPosX = -ConstVariable.halfWidth * 3f / 4f;
        layerMask =  (1 << LayerMask.NameToLayer("Land"));
    }
    
    public void OnSpawned()
    {
        enemyState = EnemyState.Spawned;
        curVelY = 0f;
                
        // The pattern is fixed at 0, so the hide-and-face block below always runs.
        spawnedPatternIndex = 0;

        if(spawnedPatternIndex == 0)
        {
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
    }
    
    void Update()
    {
        // Despawns on the first frame more than one second after SetDie, leaving time for the
        // death clip.
        if(enemyState == EnemyState.Die && Time.time - diedTime > 1f)
        {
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
            // Detaching the enemy and its LightningEffect child keeps them from going into the
            // pool still attached.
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
            // Visibility and collision come back together once it is just inside the right edge.
            animEnemy.color = Color.white;
            collider.enabled = true;
            // Each reveal picks idle or working with equal chance.
            if(Random.value < 0.5f)
            {
                animEnemy.Play("Worker_Idle");
            }
            else
            {
                animEnemy.Play("Worker_Work");
            }
        }
    }

    /// <summary>
    /// Collider off at once; the timestamp starts the Update despawn countdown.
    /// </summary>
    public void SetDie()
    {
        diedTime = Time.time;
        collider.enabled = false;
        enemyState = EnemyState.Die;
        animEnemy.Play("Worker_Die");
        animEnemy.animationCompleteDelegate = DieCompleteDelegate;
    }
    
    /// <summary>
    /// Blanks the sprite after the death clip so nothing shows until despawn.
    /// </summary>
    public void DieCompleteDelegate (tk2dAnimatedSprite sprite, int clipId)
    {
        animEnemy.color = Color.clear;
    }
}
