/*
 * While the game is in Play, spawns bud prefabs from the BG pool at this position every two to
 * five seconds, alternating between the first two entries of Prefab_BgBud.
 */
using UnityEngine;

public class BgTreeBudSpawner : MonoBehaviour 
{
	Transform trans;
	
	public Transform[] Prefab_BgBud;
	
	float lastSpawnedTime;
	float term = 5;
	
	int spawnIndexBud;
	
	float lastUpdateTime;
	float updateDeltaTime = 0.066f;
	
	Vector3 vecTemp = Vector3.zero;
	
	void Start () 
	{
		trans = transform;
		term = Random.Range(2, 6);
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
		term = Random.Range(2, 6);
		
		// Toggles 0, 1, 0, 1, so only indices 0 and 1 are used.
		spawnIndexBud = (spawnIndexBud + 1) % 2;
		
		PoolManager.Pools["BG"].Spawn(Prefab_BgBud[spawnIndexBud], trans.position, Quaternion.identity);
	}
}
