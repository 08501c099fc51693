using UnityEngine;

/// <summary>
/// The camera shake: ShakeRandom on the main camera, reached through CQ.
/// </summary>
public class CameraQuake : ShakeRandom 
{
	public static CameraQuake CQ;
	
	void Awake()
	{
		CQ = this;
	}
	
	public void SetQuakeOn(float intensity, float duration)
	{
		SetShakeOn(intensity, duration);
	}
}
