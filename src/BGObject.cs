/*
 * Moves a pooled background sprite left and returns it to the BG pool once it passes a limit
 * beyond the left edge; each spawn picks a random sprite.
 */
using UnityEngine;

public class BGObject : MonoBehaviour {
	#region instance
	Transform trans;
	private tk2dSprite sprite;
	
	public float OffsetX = 0.4f;
	public int MinIndex;
	public int MaxIndex;
	public static int lastIndex;
	public string SpriteNamePrefix = string.Empty;
	public float AbsSpeed;
	#endregion
	
	public float relativeSpeed = 1.0f;
	
	void Awake()
	{
		trans = transform;
		sprite = GetComponent<tk2dSprite>();
	}
	
	void Start () 
	{
		// Start runs once per object, so this conversion to a world-space limit is not repeated
		// when the pool reuses it.
		OffsetX = -ConstVariable.halfWidth - OffsetX;
	}
	
	void Update () 
	{
		trans.Translate(Vector3.left * Time.deltaTime * (ConstVariable.CV.RunningSpeed * relativeSpeed + AbsSpeed));
		
		if(trans.position.x < OffsetX)
		{
			PoolManager.Pools["BG"].Despawn(trans);
		}
	}

	void OnSpawned()
	{
		// +1 because integer Random.Range excludes its maximum.
		sprite.spriteId = sprite.GetSpriteIdByName(SpriteNamePrefix + Random.Range(MinIndex, MaxIndex+1));
	}
}
