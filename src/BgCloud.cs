/*
 * Scrolls a pooled cloud sprite left in steps at least updateTime apart, using the real elapsed
 * time so the distance matches per-frame motion, and despawns it past the left edge. Each spawn
 * picks a random sprite and one of three uniform scales.
 */
using UnityEngine;

public class BgCloud : MonoBehaviour 
{
	Transform trans;
	tk2dSprite sprite;
	
	public int MinIndex;
	public int MaxIndex;
	
	public static int lastIndex;
	
	public string SpriteNamePrefix = string.Empty;
	
	public float AbsSpeed;
	
	public float OffsetX = 0.4f;
	
	public float relativeSpeed = 1;
	
	float lastUpdateTime;
	float realDeltaTime;
	float updateTime = 0.033f;
	
	Vector3 tempVector = Vector3.one;
	
	void Awake()
	{
		trans = transform;
		sprite = GetComponent<tk2dSprite>();
	}
	
	void Start () 
	{
		OffsetX = -ConstVariable.halfWidth - OffsetX;
	}
	
	void Update () 
	{
		// Skips frames until updateTime has passed; OnSpawned resets lastUpdateTime so the first
		// step does not cover time spent in the pool.
		if(Time.time - lastUpdateTime < updateTime)
		{
			return;
		}
		
		realDeltaTime = (Time.time - lastUpdateTime);
		lastUpdateTime = Time.time;
		
		trans.Translate(Vector3.left
						* realDeltaTime
						* (ConstVariable.CV.RunningSpeed * relativeSpeed + AbsSpeed), Space.World);
		
		if(trans.position.x < OffsetX)
		{
			PoolManager.Pools["BG"].Despawn(trans);
		}
	}
	
	void OnSpawned()
	{
		lastUpdateTime = Time.time;
		sprite.spriteId = sprite.GetSpriteIdByName(SpriteNamePrefix + Random.Range(MinIndex, MaxIndex + 1));
		switch(Random.Range(0, 3))
		{
		case 0:
			tempVector.Set(1.0f, 1.0f, 1.0f);
			break;
		case 1:
			tempVector.Set(1.2f, 1.2f, 1.2f);
			break;
		case 2:
			tempVector.Set(1.4f, 1.4f, 1.4f);
			break;
		}
		
		trans.localScale = tempVector;
	}
}
