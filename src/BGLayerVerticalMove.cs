using UnityEngine;

public class BGLayerVerticalMove : MonoBehaviour 
{
	private Transform trans;
	Transform transMainCam;
	
	private Vector3 pos = Vector3.zero;
	public float RelativePosY;
	private float startPosY;
	private float startCamPosY;
	
	
	// Use this for initialization
	void Start () 
	{
		trans = transform;
		startPosY = trans.localPosition.y;
		
		transMainCam = Camera.main.transform;
		startCamPosY = transMainCam.position.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Follows the camera's vertical offset scaled by RelativePosY, e.g. 0.5 with the camera 2
		// lower moves the layer down 1. It is applied only below the start height.
		pos.Set(trans.localPosition.x, startPosY + ((transMainCam.position.y - startCamPosY)*RelativePosY), trans.localPosition.z);
		
		//to avoid hell gate eol
		if(pos.y < startPosY)
			trans.localPosition = pos;
	}
}
