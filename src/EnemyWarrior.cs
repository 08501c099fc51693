/*
 * Drives a pooled warrior enemy that has gravity, ground detection and horizontal motion.
 * OnSpawned picks an entry pattern. Pattern 0 walks in, hidden, from past the right edge. Pattern
 * 2 is shifted left and later dropped from above the camera view. Each Update first handles
 * despawning and the Spawned-state entry logic. It then casts two rays down to find the ground,
 * applies capped gravity, switches a walking enemy to Fall when the ground drops away, and snaps
 * it back onto the ground on landing. On landing it parents the enemy to the object that was hit.
 * It then moves the enemy along its local right at curVelX.
 */
using UnityEngine;

public class EnemyWarrior : MonoBehaviour
{
    private Transform trans;
    public tk2dAnimatedSprite animEnemy;
    public Transform RayToGround1;
    public Transform RayToGround2;
    
    private EnemyClass enemyClass  = EnemyClass.Warrior;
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
        // Patterns 1 to 3 reveal the enemy relative to this x.
        playerPosX = -ConstVariable.halfWidth * 3f / 4f;
        // Limits the ground raycasts to the Land layer.
        layerMask =  (1 << LayerMask.NameToLayer("Land"));
    }
    
    public void OnSpawned()
    {
        enemyState = EnemyState.Spawned;
        curVelY = 0f;
        
        // 70% of spawns walk in (pattern 0), 30% drop from above (pattern 2).
        if(Random.value < 0.7f)
        {
            spawnedPatternIndex = 0;
        }
        else
        {
            spawnedPatternIndex = 2;
        }

        if(spawnedPatternIndex == 0)
        {
            animEnemy.color = Color.clear;
            collider.enabled = false;
            // Walking speed along local right, so the direction follows the random facing chosen
            // below.
            if(Random.value < 0.5f)
            {
                curVelX = 0.25f;
            }
            else
            {
                curVelX = 0.5f;
            }
            
            if(Random.value < 0.5f)
            {
                trans.right = Vector3.right;
            }
            else
            {
                trans.right = Vector3.left;
            }
        }
        else
        {
            animEnemy.color = Color.clear;
            // Reveal offset: patterns 1 to 3 appear once x falls below playerPosX plus 1 to 1.5.
            randPosX =  Random.Range(1f, 1.5f);
            collider.enabled = false;
            trans.right = Vector3.left;
            // Zero horizontal speed keeps a dropped warrior from walking.
            curVelX = 0f;
            
            if(spawnedPatternIndex == 2)
            {
                // Moves left by RunningSpeed times sqrt(2h / AccelerationY), the time of a free
                // fall of height h from camera y + 1 down to the current y. For camera y 0 and
                // enemy y -0.875, h = 1.875, the time is about 0.707, and RunningSpeed 2 gives a
                // shift of about 1.41.
                trans.Translate(Vector3.left * ConstVariable.CV.RunningSpeed * Mathf.Sqrt( (2f * ((Camera.mainCamera.transform.position.y+1f) - trans.position.y)) / AccelerationY ), Space.World);
            }
            else if(spawnedPatternIndex == 3)
            {
                trans.Translate(Vector3.left * ConstVariable.CV.RunningSpeed *1f, Space.World);
            }
            
            animEnemy.Play("Warrior_Idle");
        }
    }
    
    void Update()
    {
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
        if(enemyState == EnemyState.Spawned)
        {
            // 패턴이 0번일때
            if(spawnedPatternIndex == 0)
            {
                // x축이 보이는 쪽까지 나타나지 않았다면
                if(trans.position.x >= ConstVariable.halfWidth + 0.1f)
                    return;
                
                // 걷기로 바꾼다.
                enemyState = EnemyState.Move;
                // Pattern 0 becomes visible and starts running as soon as it crosses just inside
                // the right edge.
                animEnemy.color = Color.white;
                collider.enabled = true;
                animEnemy.Play("Warrior_Run");
            }
            // 캐릭터 주변에서 생성될 때
            else if(spawnedPatternIndex == 1)
            {
                // x축이 보이는 쪽까지 나타나지 않았다면
                if(trans.position.x >= playerPosX + randPosX)
                    return;

                // idle로 바꾼다.
                enemyState = EnemyState.Idle;
                animEnemy.color = Color.white;
                collider.enabled = true;
            }
            // 위에서 떨어지고 있을 때
            else if(spawnedPatternIndex == 2)
            {
                // x축이 보이는 쪽까지 나타나지 않았다면
                if(trans.position.x >= playerPosX + randPosX)
                    return;
                
                // 떨어지는 상태로 바꾼다.
                enemyState = EnemyState.Fall;
                // Detached so the drop isn't carried by the old parent; the drop starts from
                // camera y + 1 with curVelY still 0 from OnSpawned.
                animEnemy.color = Color.white;
                
                // 부모에서 뗀다
                trans.parent = null;
                
                collider.enabled = true;
                
                tempVector.Set(trans.position.x, (Camera.mainCamera.transform.position.y+1f), trans.position.z);
                trans.position = tempVector;
            }
            // 패턴3번, 캐릭터가 죽어 있는 동안 이동할 때 
            else if(spawnedPatternIndex == 3)
            {
                // x축이 보이는 쪽까지 나타나지 않았다면
                if(trans.position.x >= playerPosX + randPosX)
                    return;
                
                // Advancing to 4 makes this block run once; the enemy then reappears just past the
                // left edge, one unit higher, moving up at 2.
                spawnedPatternIndex ++;
                
                animEnemy.color = Color.white;
                
                // 부모에서 뗀다
                trans.parent = null;
                
                collider.enabled = true;
                
                tempVector.Set(-ConstVariable.halfWidth - 0.05f, trans.position.y + 1f, trans.position.z);
                trans.position = tempVector;
                
                curVelY = 2f;
            }
            // 패턴4번, 캐릭터가 죽어 있는 동안 이동할 때
            else if(spawnedPatternIndex == 4)
            {
                // Drifts right at 2 units per second in world space while still in the Spawned
                // state.
                trans.Translate(Vector3.right * Time.deltaTime*2f, Space.World);
            }
        }
        
        // Either probe hitting within 1 unit counts as ground; with short-circuit, hit holds the
        // first probe's result when that probe hits.
        if(Physics.Raycast (RayToGround1.position, Vector3.down, out hit,  1f, layerMask) || Physics.Raycast (RayToGround2.position, Vector3.down, out hit,  1f, layerMask))
        {
            // Stand height is the hit point minus Building.colliderOffsetY.
            GroundedPosY = hit.point.y - Building.colliderOffsetY;
            groundedTransform = hit.transform;
        }
        else
        {
            // With no ground found, -10 lies far below the despawn line at y = -1, so no snap
            // happens and the enemy falls until it is despawned.
            GroundedPosY = -10f;
        }
        
        // Gravity at 7.5 per second squared, clamped to -2.25; starting from rest the clamp is
        // reached after 0.3 s.
        curVelY = curVelY - AccelerationY*Time.deltaTime;
        if(curVelY < -MaxVelocityY)
        {
            curVelY = -MaxVelocityY;
        }
        
        if(enemyState == EnemyState.Move)
        {
            // Walking more than 0.2 above the ground means the enemy walked off an edge; its
            // vertical speed resets so the fall starts from rest.
            if(trans.position.y - GroundedPosY > 0.2f)
            {
                enemyState = EnemyState.Fall;
                curVelY = 0f;
            }
        }
        
        trans.Translate(Vector3.up*curVelY*Time.deltaTime);
        
        // 땅에 바닥을 파고 들어 가지 않게 위치 보정        
        if(trans.position.y < GroundedPosY)
        {
            // Snaps onto the ground so it never sinks below it.
            groundedPos.Set(trans.position.x, GroundedPosY, trans.position.z);
            
            trans.position = groundedPos;
            // Only Spawned and Fall change on landing: pattern 0 goes back to running and other
            // patterns stand idle.
            if(enemyState != EnemyState.Idle && enemyState != EnemyState.Move && enemyState != EnemyState.Die)
            {
                if(spawnedPatternIndex == 0)
                {
                    enemyState = EnemyState.Move;
                    animEnemy.Play("Warrior_Run");
                }
                else
                {
                    enemyState = EnemyState.Idle;
                    animEnemy.Play("Warrior_Idle");
                }
                
                curVelY = 0f;
            }
            
            // Parenting to the ground object makes the enemy follow it; an existing parent is
            // kept.
            if(trans.parent == null)
            {
                trans.parent = groundedTransform;
            }
        }
        
        if(enemyState != EnemyState.Idle && enemyState != EnemyState.Die)
        {
            // Idle and dead enemies don't slide; pattern 2's curVelX of 0 also keeps it in place.
            trans.Translate(Vector3.right * Time.deltaTime * curVelX);
        }
    }

    public void SetDie()
    {
        diedTime = Time.time;
        // Turning the collider off stops further hits; Update despawns the enemy one second later.
        collider.enabled = false;
        enemyState = EnemyState.Die;
        animEnemy.Play("Warrior_Die");
        animEnemy.animationCompleteDelegate = DieCompleteDelegate;
    }
    
    public void DieCompleteDelegate (tk2dAnimatedSprite sprite, int clipId)
    {
        // Hides the sprite after the death clip until despawn.
        animEnemy.color = Color.clear;
    }
}
