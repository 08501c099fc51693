/*
 * Applies TargetFrameRate to the application at start when the flag is set.
 */
using UnityEngine;

public class SetTargetFrameRate : MonoBehaviour 
{
	public bool IsSetTargetFrameRate;
	public int TargetFrameRate = 60;
	
	void Start()
	{
		if(IsSetTargetFrameRate)
		  Application.targetFrameRate = TargetFrameRate;
	}
}
