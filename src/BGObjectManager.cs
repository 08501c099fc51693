/*
 * Keeps one chain of pooled background objects per prefab, placing each new object a random gap
 * after the right edge of the previous one, starting from transBasis. Init pre-fills non-front
 * layers. Update, throttled to every 0.066 s, spawns the next object once the last has moved far
 * enough left of this manager's x, which acts as the spawn line. Spawned objects are parented here
 * and move themselves.
 */
using UnityEngine;

public class BGObjectManager : MonoBehaviour 
{
	private Transform trans;
	private Vector3 tempVector = Vector3.zero;
	
	public Transform[] Prefab_BgObject;
	public Transform transBasis;
	/// <summary>
	/// Gap before the next object in each chain; for front layers Init never sets it, so it stays 0
	/// until the first spawn.
	/// </summary>
	private float[] randomGap0;
	public float[] minGap;
	public float[] maxGap;
	
	private Transform[] lastObjectTrans;
	
	public float[] minY;
	public float[] maxY;
	
	public bool IsBgFront = false;
	public bool IsCloud = false;
	private int objectCount = 0;
	private float[] lastObjectWidth;

	private float lastUpdateTime;
	private float updateDeltaTime = 0.066f;

	
	void Start()
	{
		trans = transform;
		
		randomGap0 = new float[Prefab_BgObject.Length];
		lastObjectTrans = new Transform[Prefab_BgObject.Length];
	
		lastObjectWidth = new float[Prefab_BgObject.Length];
		
		lastUpdateTime = Time.time;
		
		Init();
	}
	
	
	
	private void Init()
	{
		objectCount = 0;
		for (int i = 0; i < Prefab_BgObject.Length; i++) 
		{
			lastObjectTrans[i] = transBasis;		
			
			if(IsBgFront == false)
				for (int j = 0; j < 10; j++) 
				{
					randomGap0[i] = Random.Range(minGap[i], maxGap[i]);
					if(IsCloud)
					{
						objectCount++;
						// Clouds alternate: every second one is raised by maxY above the usual
						// band.
						if(objectCount % 2 == 0)
							tempVector.Set(lastObjectTrans[i].position.x + lastObjectWidth[i] + randomGap0[i], 
								trans.position.y + maxY[i] + Random.Range(minY[i], maxY[i]), trans.position.z);
						else
							tempVector.Set(lastObjectTrans[i].position.x + lastObjectWidth[i] + randomGap0[i], 
								trans.position.y + Random.Range(minY[i], maxY[i]), trans.position.z);							
					}
					else
						tempVector.Set(lastObjectTrans[i].position.x + lastObjectWidth[i] + randomGap0[i], 
							trans.position.y + Random.Range(minY[i], maxY[i]), trans.position.z);
					
					// Only candidates at or left of the spawn line are placed; a rejected one
					// leaves the chain end unchanged, and at most 10 tries are made.
					if(tempVector.x <= trans.position.x)
					{
						lastObjectTrans[i] = PoolManager.Pools["BG"].Spawn(Prefab_BgObject[i], tempVector, Quaternion.identity);
						lastObjectTrans[i].parent = trans;
						
						// The width feeds the next placement, so gaps are measured from the right
						// edge.
						lastObjectWidth[i] = lastObjectTrans[i].GetComponent<tk2dSprite>().GetBounds().size.x;					
					}
				}
			
		}
	}
	

	void Update()
	{
		if(Time.time - lastUpdateTime < updateDeltaTime)
			return;
		
		lastUpdateTime = Time.time;
		
		for (int i = 0; i < Prefab_BgObject.Length; i++) 
		{
			// A front object is despawned when the Play state is left; the chain then starts again
			// from transBasis.
			if(!lastObjectTrans[i].gameObject.active)
			{
				lastObjectTrans[i] = transBasis;
				lastObjectWidth[i] = 0;
			}
			
			// Example: manager x 4, last object at 2.3 with width 1 and gap 0.5 gives 4 − 3.3 =
			// 0.7 ≥ 0.5, so the next object spawns at 3.8.
			if(trans.position.x - (lastObjectTrans[i].position.x + lastObjectWidth[i]) >= randomGap0[i])
			{
				if(IsCloud)
				{
					objectCount++;
					if(objectCount % 2 == 0)
					{
						// Resetting keeps the counter small without changing the high/low
						// alternation.
						objectCount = 0;
						tempVector.Set(lastObjectTrans[i].position.x + lastObjectWidth[i] + randomGap0[i], 
							trans.position.y + maxY[i] + Random.Range(minY[i], maxY[i]), trans.position.z);
					}
					else
						tempVector.Set(lastObjectTrans[i].position.x + lastObjectWidth[i] + randomGap0[i], 
							trans.position.y + Random.Range(minY[i], maxY[i]), trans.position.z);							
				}
				else
					tempVector.Set(lastObjectTrans[i].position.x + lastObjectWidth[i] + randomGap0[i], 
						trans.position.y + Random.Range(minY[i], maxY[i]), trans.position.z);
				
				lastObjectTrans[i] = PoolManager.Pools["BG"].Spawn(Prefab_BgObject[i], tempVector, Quaternion.identity);
				lastObjectTrans[i].parent = trans;
				
				lastObjectWidth[i] = lastObjectTrans[i].GetComponent<tk2dSprite>().GetBounds().size.x;
				
				// The next gap is rolled only after a spawn, so each chain waits on one fixed gap
				// at a time.
				randomGap0[i] = Random.Range(minGap[i], maxGap[i]);
			}
		}
	}
}
