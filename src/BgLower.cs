/*
 * Tints this object's material once at start with a fixed color.
 */
using UnityEngine;

public class BgLower : MonoBehaviour 
{
	void Start () 
	{
		renderer.material.color = new Color(162f / 256f, 187f / 256f, 195f / 256f, 1f);
	}
	void Update () 
	{
		
	}
}
