/*
 * Stores the latest awakened instance in the static BC for global access.
 */
using UnityEngine;

public class BgChange : MonoBehaviour 
{
	public static BgChange BC;
	
	void Awake()
	{
		BC = this;
	}
	
	void Start () 
	{	
		
	}
	
	void Update () 
	{
		
	}
	
	public void ProcessBgChange()
	{
		
	}
}
