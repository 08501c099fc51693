/*
 * While the game is in Play, spawns a random background prefab from the BG pool at this position
 * every term seconds, checking at most every 66 ms, and gives it an x scale of 0.8 or 1.
 */
using UnityEngine;

public class BgTreeManager : MonoBehaviour 
{
	Transform trans;
	
	public Transform[] Prefab_BgObject;
	public Transform transBasis;
	
	float randomGap0;
	public float minGap;
	public float maxGap;
	
	Transform lastObjectTrans;
	int lastSpawnedIndex;
	
	float lastObjectWidth;
	
	float lastSpawnedTime;
	float term = 4f;
	
	float lastUpdateTime;
	float updateDeltaTime = 0.066f;
	
	Vector3 tempVector = Vector3.zero;
	
	void Start () 
	{
		trans = transform;
		lastUpdateTime = Time.time;
		lastSpawnedTime = Time.time;
		// Integer Random.Range excludes its maximum, so term is always 5.
		term = Random.Range(5, 6);
		
		Init();
	}
	
	void Init()
	{
		return;
	}
	
	void Update () 
	{
		if(ConstVariable.CV.systemState != SystemState.Play)
		{
			return;
		}
		
		if((Time.time - lastUpdateTime) < updateDeltaTime)
		{
			return;
		}
		lastUpdateTime = Time.time;
		if((Time.time - lastSpawnedTime) < term)
		{
			
			return;
		}
		
		lastSpawnedTime = Time.time;
		term = Random.Range(5, 6);
		
		int spawnIndex =  Random.Range(0, Prefab_BgObject.Length);
		// Avoids repeating the previous prefab by stepping to the next index with wrap-around;
		// with a single prefab the index stays 0.
		if(spawnIndex == lastSpawnedIndex)
		{
			spawnIndex = (spawnIndex + 1) % Prefab_BgObject.Length;
		}
		lastSpawnedIndex = spawnIndex;
		
		lastObjectTrans = PoolManager.Pools["BG"].Spawn(Prefab_BgObject[spawnIndex], trans.position, Quaternion.identity);
	
		int rand = Random.Range(0, 2);
		switch(rand)
		{
		case 0:
			tempVector.Set(0.8f, lastObjectTrans.localScale.y, lastObjectTrans.localScale.z);
			break;
		case 1:
			tempVector.Set(1, lastObjectTrans.localScale.y, lastObjectTrans.localScale.z);
			break;
		}
		lastObjectTrans.localScale = tempVector;
	}
	
	/// <summary>
	/// Restarts the spawn interval from now, delaying the next spawn by a full term.
	/// </summary>
	public void InitSpawnTime()
	{
		lastSpawnedTime = Time.time;
	}
}
