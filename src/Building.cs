/*
 * Two instances leapfrog to form the running ground: each scrolls left at RunningSpeed during Play
 * and, once past the left edge, moves beyond its partner with a random gap, height and width. The
 * static buildingIndex counts placements across both. Each placement rebuilds the collider and
 * half-unit Land tiles and asks ObjectSpawner for pots and enemies; flagged buildings sink once
 * the player passes them.
 */
using UnityEngine;

public class Building : MonoBehaviour 
{
	public Transform Prefab_Sprite;
	
	[HideInInspector]
	public Transform trans;
	private float resetPosX;
	
	BoxCollider boxcol;
		
	public RunnerPlayer playerScript;
	public Building otherBuildingScript;
	
	public CameraQuake cameraquakeScript;
	
	public Transform transSpritesRoot;
	
	public static int buildingIndex;
	
	/// <summary>
	/// Twenty slots cap the tiles at ten units of width.
	/// </summary>
	Transform[] transLandsSliced = new Transform[20];
	
	/// <summary>
	/// Bird reads this as its trigger x.
	/// </summary>
	public static float curResetPosX;
	
	public static int themaChangeCountDown = 0;
	public static float themaChangeTempVar = 0;
	
	[HideInInspector]
	public bool isCollapse = false;
	[HideInInspector]
	public Vector3 collapsePos;
	[HideInInspector]
	public Vector3 collapseScale;
	bool isCollapsing;
	float collapseStartVel = 0.25f;
	float collapseVel;
	float collapseAcc = 0.125f;
	
	public float leftGap;
	public float width;
	
	public const float BOTTOM_POSY = -0.6f;
	
	public static float colliderOffsetY;
	
	int spriteIndex;
	
	bool isMeteor;
	
	bool isEndOfThema;
	
	public static int shortWidthCount;
	
	Vector3 vecMoveLeft = Vector3.one;
	Vector3 tempVector = Vector3.zero;
	Vector3 otherPos = Vector3.zero;
	
	void Start () 
	{
		resetPosX = -ConstVariable.halfWidth - 0.35f;
	
		trans = transform;
		boxcol = (BoxCollider)collider;
		
		
		Init();
		
		// One fixed step left; multiplied by RunningSpeed, this makes RunningSpeed units per
		// second.
		vecMoveLeft.Set(-Time.fixedDeltaTime, 0, 0);
	}
	
	public void Init()
	{
		themaChangeCountDown = 0;
		themaChangeTempVar = 0;
		
		isCollapsing = false;
		isCollapse = false;
		
		isMeteor = false;
		isEndOfThema = false;
		
		ClearSprite();
		
		// The first building to run Init starts at the left edge with width 6; the second sits 0.4
		// past its right end with width 4.
		if(buildingIndex == 0)
		{
			buildingIndex++;
			
			width = 6;
			
			tempVector.Set(-ConstVariable.halfWidth, 0.2f + colliderOffsetY, 0);
			trans.position = tempVector;
			
			isCollapse = false;
			
			SetSprite();
			
			SetCollider();
			
			ObjectSpawner.OS.SpawnPot(trans, width);
		}
		
		else if(buildingIndex == 1)
		{
			buildingIndex++;
			
			width = 4;
			
			tempVector.x = otherBuildingScript.trans.position.x + otherBuildingScript.width + 0.4f;
			tempVector.y = 0.1f + colliderOffsetY;
			tempVector.z = trans.position.z;
			
			trans.position = tempVector;
			
			SetSprite();
			
			SetCollider();
			
			ObjectSpawner.OS.SpawnPot(trans, width);
		}
	}
		
	void FixedUpdate()
	{
		if(ConstVariable.CV.systemState == SystemState.Play)
		{
			trans.Translate(vecMoveLeft * ConstVariable.CV.RunningSpeed);
		}
	}
		
	void Update () 
	{
		// Resets when the right end passes resetPosX, 0.35 beyond the left edge.
		if(trans.position.x + width < resetPosX)
		{
			Reset();
		}
		
		if(isCollapse)
		{
			if(isCollapsing)
			{
				trans.Translate(Vector3.down * Time.deltaTime * collapseVel);
				
				collapseVel += collapseAcc * Time.deltaTime;
				
				if(trans.position.y < Building.BOTTOM_POSY)
				{
					isCollapsing = false;
				}
			}
			
			if(!isCollapsing)
			{	
				// A flagged building sinks once the player passes its left end, quaking for (width
				// + 1.5 × leftGap) / RunningSpeed seconds; the y check stops a sunk building from
				// restarting.
				if(playerScript.trans.position.x > trans.position.x)
				{
					if(trans.position.y > BOTTOM_POSY)
					{
						isCollapsing = true;
						collapseVel = collapseStartVel;
						
						cameraquakeScript.SetQuakeOn(0.0056f, (width + leftGap * 1.5f) / ConstVariable.CV.RunningSpeed);
					}
				}
			}
		}
	}
	
	public void SetCollapsingByMeteor()
	{
		isCollapsing = true;
		collapseVel = collapseStartVel;
		
		// The quake lasts 1.2 s at width 1.5, rising to 1.6 s at width 6; width 3.75 gives 1.4 s.
		cameraquakeScript.SetQuakeOn(0.0056f, Mathf.Lerp(1.2f, 1.6f, Mathf.InverseLerp(1.5f, 6, width)));
	}
	
	public void SetCollapsingByPlayer()
	{
		isCollapsing = true;
		collapseVel = collapseStartVel;
		
		cameraquakeScript.SetQuakeOn(0.0056f, Mathf.Lerp(1.2f, 1.6f, Mathf.InverseLerp(1.5f, 6, width)));
	}
	
	void Reset()
	{
		isCollapsing = false;
		isCollapse = false;
		
		isMeteor = false;

		ClearSprite();
		
		// Every third placement has a 30% collapse chance.
		if(buildingIndex % 3 == 0 && Random.value <= 0.3f)
		{
			isCollapse = true;
		}
		
		buildingIndex++;
		
		// Gaps are measured from a collapsing partner's lowered top: half its width deep, but kept
		// 0.1 above colliderOffsetY.
		if(otherBuildingScript.isCollapse == false && otherBuildingScript.isMeteor == false)
		{
			otherPos = otherBuildingScript.trans.position;
		}
		else
		{
			float meteorDepth = otherBuildingScript.width * 0.5f;
			
			if(meteorDepth > otherBuildingScript.trans.position.y - colliderOffsetY - 0.1f)
			{
				meteorDepth = otherBuildingScript.trans.position.y - colliderOffsetY - 0.1f;
			}
			
			otherPos.Set(otherBuildingScript.trans.position.x, otherBuildingScript.trans.position.y - meteorDepth, otherBuildingScript.trans.position.z);
		}
		
		otherPos.y -= colliderOffsetY;
			
        float maxLeftGap = ConstVariable.CV.RunningSpeed * 0.45f;
		
		float minLeftGap = maxLeftGap * 0.4f;
		
        if (minLeftGap < 0.5f)
        {
            minLeftGap = 0.5f;
        }
		
        if(ConstVariable.CV.displacement >= 3000)
        {
			maxLeftGap *= 1.25f;
		}
		
		float randVal = Random.value;
		// The gap is 40–100% of 0.45 × RunningSpeed, with a minimum of 0.5 and the maximum widened
		// 25% past displacement 3000, truncated to tenths; speed 2 with randVal 0.5 gives 0.7.
		float leftGap = ((int)((minLeftGap + randVal * (maxLeftGap - minLeftGap)) * 10)) * 0.1f;
		
		float rightGap = 3.2f - leftGap;
        
		if(rightGap < 2)
		{
			rightGap = 2;
		}
		
		
		
        float jumpGap = rightGap * 2;
		
        // The rise keeps the new top at most 1.1 and is capped by a fall limit based on jumpLimit;
        // reusing randVal means wide gaps come with small rises.
        float maxJumpGap = 1.1f - otherPos.y;
		
		float maxFallGap = 0.6f * playerScript.jumpLimit * 2.8571f;
		
		if(ConstVariable.CV.displacement < 1000)
		{
			maxFallGap *= 1.5f;
		}
		else
		{
			maxFallGap *= 2.5f;
		}
		
		if(maxJumpGap > maxFallGap)
		{
			maxJumpGap = maxFallGap;
		}

		if(maxJumpGap > 0)
		{
			maxJumpGap = Mathf.Ceil(maxJumpGap * (1f - randVal) * 10) * 0.1f;
		}
		

        float maxFallGap2 = otherPos.y - 0.1f;

        if (maxFallGap2 > 1)
        {
            maxFallGap2 = 1;
        }
		maxFallGap2 *= Random.value;
		
		// The drop is up to min(otherPos.y - 0.1, 1) minus the rise, truncated to tenths; a
		// negative value raises the building, and zero becomes a 0.1 rise.
		float fallGap = (int)((maxFallGap2 - maxJumpGap) * 10) * 0.1f;

        if (fallGap == 0)
        {
            fallGap -= 0.1f;
        }

        tempVector.y = otherPos.y - fallGap + colliderOffsetY;
		
		if(ConstVariable.CV.displacement < 1000)
		{
			width = Random.Range(3.0f, 4.0f);
		}
		else if(ConstVariable.CV.displacement > 5000 && buildingIndex % 2 == 0)
		{
			width = Random.Range(2f, 4f);
		}
		else
		{
			width = Random.Range(2f, 5.5f);
		}
		
		// Floors width to half units to match the tiles; 3.7 becomes 3.5.
		width = (int)(width * 2) * 0.5f;
		
		tempVector.x = otherPos.x + otherBuildingScript.width + leftGap;
		// Keeps the left end at or beyond the right screen edge.
		if(tempVector.x < ConstVariable.halfWidth)
		{
			tempVector.x = ConstVariable.halfWidth;
		}

		tempVector.z = trans.position.z;
		
		trans.position = tempVector;
		
		this.leftGap = leftGap;
		
		curResetPosX = trans.position.x;
		
		tempVector = Vector3.zero;
		
		SetCollider();
		
		if(!isEndOfThema)
		{
			if(isCollapse)
			{
				// Cancels the collapse when width / height exceeds 3.5 × RunningSpeed and undoes
				// this placement's index increment.
				if(width / trans.position.y > ConstVariable.CV.RunningSpeed * 3.5f)
				{
					isCollapse = false;
					buildingIndex--;
				}
			}
			
			if(!isCollapse)
			{
					ObjectSpawner.OS.SpawnEnemy(trans, width);
			}
		}
		
		ObjectSpawner.OS.SpawnPot(trans, width);
		
		SetSprite();
	}
	
	void SetCollider()
	{
		// The collider spans the width minus 0.25 and reaches 1.6 deep below the top.
		tempVector.Set(width / 2, -0.8f, 0);
		boxcol.center = tempVector;
		
		tempVector.Set(width - 0.25f, 1.6f, 0.2f);
		boxcol.size = tempVector;
	}
	
	void SetSprite()
	{
		// Half-unit tiles run from the left end, so width 3 gives six; end caps sit 0.01 lower in
		// z, middles pick one of four variants, and tiles past 20 are skipped.
		int slicedSize = (int)(width * 2);
		
		for(int i = 0; i < slicedSize; ++i)
		{
			if(i >= transLandsSliced.Length)
			{
				break;
			}
			if(i == 0 || i == slicedSize-1)
			{
				tempVector = trans.position + Vector3.right * (i * 0.5f) - Vector3.forward * 0.01f;
			}
			else
			{
				tempVector = trans.position + Vector3.right * (i * 0.5f);
			}
			transLandsSliced[i] = PoolManager.Pools["Land"].Spawn(Prefab_Sprite, tempVector, Quaternion.identity);
			
			transLandsSliced[i].parent = transSpritesRoot;
			
			tk2dSprite sprite = transLandsSliced[i].GetComponent<tk2dSprite>();
				
			if(i == 0)
			{
				sprite.spriteId = sprite.GetSpriteIdByName("LandLeft_0");
			}
			else if(i == slicedSize-1)
			{
				sprite.spriteId = sprite.GetSpriteIdByName("LandRight_0");
			}
			else
			{
				sprite.spriteId = sprite.GetSpriteIdByName("LandMiddle_" + Random.Range(0, 4));
			}
		}
	}
	
	void ClearSprite()
	{
		// Nulls each slot so a later call does not despawn a tile twice.
		for(int i = 0; i < transLandsSliced.Length; ++i)
		{
			if(transLandsSliced[i] != null)
			{
				PoolManager.Pools["Land"].Despawn(transLandsSliced[i]);
				transLandsSliced[i] = null;
			}
		}
	}
}
