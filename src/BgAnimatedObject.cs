/*
 * Moves a pooled background animation left each frame and despawns it to the BG pool past the left
 * edge; spawning plays a random numbered clip.
 */
using UnityEngine;

public class BgAnimatedObject : MonoBehaviour 
{
	Transform trans;
	tk2dAnimatedSprite anim;
	
	public string AnimNamePrefix;
	public int MinIndex;
	public int MaxIndex;
	
	public float AbsSpeed;
	
	public float OffsetX = 0.4f;
	
	public float relativeSpeed = 1;	
	
	Vector3 vecTemp = Vector3.one;
	
	void Awake()
	{
		trans = transform;
		anim = GetComponent<tk2dAnimatedSprite>();
	}
	
	void Start () 
	{
		// Converts the margin to an absolute despawn x: halfWidth 2 with margin 0.4 gives -2.4.
		OffsetX = -ConstVariable.halfWidth - OffsetX;
	}
	
	void Update () 
	{
		trans.Translate(Vector3.left
						* Time.deltaTime
						* (ConstVariable.CV.RunningSpeed * relativeSpeed + AbsSpeed), Space.World);
		
		if(trans.position.x < OffsetX)
		{
			PoolManager.Pools["BG"].Despawn(trans);
		}
	}
	
	public void OnSpawned()
	{
		int rand = Random.Range(MinIndex, MaxIndex + 1);
		anim.Play(AnimNamePrefix+rand);
	}
}
