/*
 * Fades a pooled hit sprite from opaque to transparent in a quarter second after each spawn, then
 * returns it to its named pool.
 */
using UnityEngine;

public class EffectHitSprite : MonoBehaviour
{	
	private tk2dSprite sprite;
			
	public string PoolName;

	private Color colorTemp = Color.white;
	
	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();	
	}
	
	public void OnSpawned()
	{
		// Keeps the sprite's current tint, but resets alpha so each reuse starts fully opaque.
		colorTemp = sprite.color;
		colorTemp.a = 1f;
		sprite.color = colorTemp;
	}
	
	void Update()
	{
		colorTemp.a -= Time.deltaTime * 4;
				
		sprite.color = colorTemp;
		
		if(colorTemp.a <= 0 && gameObject.active)
		{
			PoolManager.Pools[PoolName].Despawn(transform);
		}
	}	
}
