/*
 * Pooled bird that idles until scrolling brings it within a randomized range, then plays Fly and
 * accelerates up and sideways; it despawns to the Pool pool past the left edge or above y 2.1.
 */
using UnityEngine;

public class Bird : MonoBehaviour 
{
	Transform trans;
	tk2dAnimatedSprite anim;
		
	float velX;
	float velY;
	float accX;
	float accY;
	
	float noticeRange;
	
	bool isNoticed = false;
	
	public AudioSource audioSrc;
	public AudioClip[] audioClips;
	
	void Awake()
	{
		trans = transform;
		anim = GetComponent<tk2dAnimatedSprite>();
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		if(!isNoticed)
		{
			if(trans.position.x + 1.0f < noticeRange)
			{
				isNoticed = true;
				anim.Play("Fly");
			}
		}
		
		
		if(isNoticed)
		{
			velX += Time.deltaTime * accX;
			velY += Time.deltaTime * accY;
			
			trans.Translate((Vector3.up*velY + Vector3.right*(velX+ConstVariable.CV.RunningSpeed*0.5f)) * Time.deltaTime, Space.World);
		}
		
		if(trans.position.x < -ConstVariable.halfWidth - 0.05f || trans.position.y > 2.1f)
		{
			PoolManager.Pools["Pool"].Despawn(trans);
		}
	}
	
	void OnEnable()
	{
		Reset(Building.curResetPosX);
	}
	
	public void Reset(float triggerX)
	{
		isNoticed = false;
		
		// The notice threshold is a random 50–100% of the distance from triggerX, which OnEnable
		// takes from Building.curResetPosX.
		noticeRange = (trans.position.x - triggerX) * Random.Range(0.5f, 1.0f);

		velY = Random.Range(0.6f, 0.625f);

		accY = Random.Range(0.6f, 2.1875f);
		
		velX = 0;
		accX = (ConstVariable.CV.RunningSpeed - 1.875f) * Random.Range(-1.0f, 1.0f);
		
		// Faces the sprite toward its horizontal acceleration: 180 degrees around y when accX is
		// non-negative.
		trans.rotation = Quaternion.Euler(0, accX >= 0 ? 180 : 0, 0);
		
		anim.Play("Idle");
	}
}
