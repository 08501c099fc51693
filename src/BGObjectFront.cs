/*
 * Moves a pooled foreground sprite left at a fixed 6 units per second, despawning it past the left
 * limit or as soon as play stops.
 */
using UnityEngine;

public class BGObjectFront : MonoBehaviour
{
	#region instance
	Transform trans;
	private tk2dSprite sprite;
	
	private float OffsetX = -0.3f;
	#endregion
	
	Vector3 vecSpeed = new Vector3(-20.0f * 0.3f, 0.0f, 0.0f);
	
	void Awake()
	{
		trans = transform;
		sprite = GetComponent<tk2dSprite>();
		
		// OffsetX is negative here, so the limit sits 0.3 to the right of the left edge.
		OffsetX = -ConstVariable.halfWidth - OffsetX;
	}
	
	void Start () 
	{
	}
	
	void Update() 
	{
		if(ConstVariable.CV.systemState != SystemState.Play)
		{
			PoolManager.Pools["BG"].Despawn(trans);
			return;
		}
		
		trans.Translate(vecSpeed * Time.deltaTime);
		
		if(trans.position.x < OffsetX)
			PoolManager.Pools["BG"].Despawn(trans);
	}

	void OnSpawned()
	{
		// Picks BgFront0 or BgFront1, since the integer range excludes 2.
		sprite.spriteId = sprite.GetSpriteIdByName("BgFront" + UnityEngine.Random.Range(0,2));
	}
}
