/*
 * Jitters this object's local position around the local origin for a set time after SetShakeOn. It
 * only does so while the game is in the Play state.
 */
using UnityEngine;

public class ShakeRandom : MonoBehaviour 
{
	private Transform trans;
	private bool isShaking;
	private float timer;
	private Vector3 posOrigin;
	private float timerShake;
	private float intensity;
	
	private Vector3 vecTemp = Vector3.zero;
	private float shakeTerm = 0.02f;
	
	private float updateTime = 0.04f;
	private float lastUpdateTime;
	private float realDeltaTime;
		
	// Use this for initialization
	void Start () 
	{
		trans = transform;
		
		posOrigin = Vector3.zero;
		
		lastUpdateTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// [ UpdateTime Check ]
		if(ConstVariable.CV.systemState != SystemState.Play)
			return;	
		
		// Work runs at most every 0.04 seconds, and realDeltaTime is the actual gap since the last
		// run, so both timers count real elapsed time.
		if(Time.time - lastUpdateTime < updateTime)
			return;
		
		realDeltaTime = Time.time - lastUpdateTime;
		lastUpdateTime = Time.time;
		
		if(isShaking)
		{
			timer -= realDeltaTime;
			if(timer < 0)
			{
				isShaking = false;
				trans.localPosition = posOrigin;
			}
			else
			{
				timerShake -= realDeltaTime;
				if(timerShake <= 0)
				{
					// Each run subtracts at least 0.04, which is more than the 0.02 shakeTerm, so
					// every run during a shake picks a new offset of up to intensity in x and y.
					timerShake = shakeTerm;
					vecTemp.Set(posOrigin.x + Random.Range(-intensity,intensity), posOrigin.y + Random.Range(-intensity,intensity), posOrigin.z);
					trans.localPosition = vecTemp;
				}
			}
		}
	}
	public void SetShakeOn(float _intensity, float duration)
	{
		isShaking = true;
		intensity = _intensity;
		timer = duration;
	}
}
