using UnityEngine;

/// <summary>
/// Spawns the effects, and the pots and enemies on a building's top, from the pools.
/// </summary>
public class ObjectSpawner : MonoBehaviour 
{
	public static ObjectSpawner OS;
	
	public Transform Prefab_EffectBlade;
	public Transform Prefab_EffectHit;
	public Transform Prefab_EffectPlusScore;
	public Transform Prefab_Pot;
	public Transform[] Prefab_Enemies;
	
	Vector3 tempVector = Vector3.zero;
	
	void Awake()
	{
		OS = this;
	}
	
	/// <summary>
	/// Despawns every enemy, pot and star, so a new run starts on clean rooftops.
	/// </summary>
	public void Init()
	{
		PoolManager.Pools["Pool"].DespawnAll();
	}
	
	public void SpawnEffectBlade(Vector3 pos)
	{
		PoolManager.Pools["Effect"].Spawn(Prefab_EffectBlade, pos, Quaternion.identity);
	}
	
	public void SpawnEffectHit(Vector3 pos)
	{
		PoolManager.Pools["Effect"].Spawn(Prefab_EffectHit, pos, Quaternion.identity);
	}
	
	public void SpawnEffectPlusScore(Vector3 pos, int score)
	{
		Transform temp = PoolManager.Pools["Effect"].Spawn(Prefab_EffectPlusScore, pos, Quaternion.identity);
		temp.GetComponent<EffectPlusScore>().SetScore(score);
	}
	
	public void SpawnPot(Transform building, float width)
	{
		SpawnOnTop(Prefab_Pot, building, width);
	}
	
	public void SpawnEnemy(Transform building, float width)
	{
		SpawnOnTop(Prefab_Enemies[Random.Range(0, Prefab_Enemies.Length)], building, width);
	}
	
	void SpawnOnTop(Transform prefab, Transform building, float width)
	{
		// At a random x on the top, parented to the building so that it scrolls with it.
		tempVector.Set(building.position.x + Random.Range(0f, width), building.position.y - Building.colliderOffsetY, building.position.z);
		
		PoolManager.Pools["Pool"].Spawn(prefab, tempVector, Quaternion.identity).parent = building;
	}
}
