/*
 * Scrolls a repeating background layer left at RunningSpeed × relativeSpeed, moving at most once
 * per updateTime and wrapping back by its 7.125 repeat width.
 */
using UnityEngine;

public class BGLayerFull : MonoBehaviour {
	Transform trans;
	public float relativeSpeed = 1.0f;
	
	public float updateTime = 0.022f;
	float lastUpdateTime;
	float realDeltaTime;
	
	// Use this for initialization
	void Start () 
	{
		trans = transform;
		lastUpdateTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Time.time - lastUpdateTime < updateTime)
			return;
		
		realDeltaTime = Time.time - lastUpdateTime;
		lastUpdateTime = Time.time;
		trans.Translate(Vector3.left * realDeltaTime  * ConstVariable.CV.RunningSpeed * relativeSpeed);
		
		// -3.5625 is half of 7.125; e.g. x = -3.6 wraps to 3.525.
		if(trans.position.x < -3.5625f)
			trans.Translate(Vector3.right * 7.125f);
	}
}
