/*
 * Caches the attached tk2dSprite and its bounds once at start; nothing else runs.
 */
using UnityEngine;

public class SpriteTest : MonoBehaviour 
{
	private tk2dSprite sprite;
	
	private Bounds bounds;
	
	// Use this for initialization
	void Start () 
	{
		sprite = GetComponent<tk2dSprite>();
		
		bounds = sprite.GetBounds();
	}
	
	void Update()
	{
	}
}
