/*
 * Schedules shurikens by distance run. Each time displacement has advanced more than 100 past the
 * last check, it rolls a chance. On success it queues one or two stars, which spawn 1.5 seconds
 * apart at this object's position. Init resets the counters for a new run.
 */
using UnityEngine;

public class ShurikenSpawner : MonoBehaviour 
{
	public static ShurikenSpawner SS;
	
	private Vector3 spawnPos = Vector3.zero;
	
	private Transform player;
	
	public Transform Prefab_Shuriken;
	
	private int countShuriken;
	private float term = 1.5f; // 블레이드 이벤트(3웨이)시 블레이드 간격
	private float timer;
	
	private float displacementTerm = 100f;
	private float lastSpawnedDisplacement;
	
	private float probability;
	
	void Awake()
	{
		SS = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		spawnPos.Set(ConstVariable.halfWidth - 0.1f, 0, 0);
	}
	
	public void Init()
	{
		lastSpawnedDisplacement = 0;
		
		countShuriken = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ConstVariable.CV.systemState != SystemState.Play)
			return;
		
		if(ConstVariable.CV.isThisFrameSkip) // 걍 패스
			return;
		
		// The chance is 0.5 below a running speed of 2.4 and 0.6 otherwise; speeds above 3.2 queue
		// two stars instead of one.
		if(ConstVariable.CV.displacement - lastSpawnedDisplacement > displacementTerm)
		{
			lastSpawnedDisplacement = ConstVariable.CV.displacement;
			
			if(ConstVariable.CV.RunningSpeed < 2.4f)
				probability = 0.5f;
			else if(ConstVariable.CV.RunningSpeed < 3f)
				probability = 0.6f;
			else
				probability = 0.6f;
			
			if(Random.value < probability)
			{
				if(ConstVariable.CV.RunningSpeed > 3.2f)
					countShuriken = 2;
				else
					countShuriken = 1;
				
				// Presetting the timer to term makes the first star spawn on the next counted
				// frame instead of after a 1.5-second wait.
				timer = term;
			}
		}
		
		if(countShuriken > 0) // 공격 시작
		{
			timer += Time.deltaTime;
			
			if(timer > term) // 공격(블레이드) 생성
			{
				timer = 0;
				--countShuriken;
				
				PoolManager.Pools["Pool"].Spawn(Prefab_Shuriken, transform.position, Quaternion.identity);
			}
		}
	}
}
