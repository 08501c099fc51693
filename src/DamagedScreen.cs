/*
 * Briefly flashes a full-screen damage sprite: SetEffectOn activates it at 0.8 alpha, and Update
 * fades it at 5 per second, taking about 0.16 s, then deactivates it. If no sprite is assigned,
 * SetEffectOn does nothing.
 */
using UnityEngine;

public class DamagedScreen : MonoBehaviour {

	public static DamagedScreen DS;
	
	public tk2dSprite sprite;
	
	private bool isEffectOn;
	private float colorChangeSpeed = 5f;
	
	private Color colorTemp = Color.white;
	
	void Awake(){
		DS = this;
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		if (isEffectOn){
			colorTemp.a -= Time.deltaTime * colorChangeSpeed;
			sprite.color = colorTemp;
			
			if (colorTemp.a <= 0f){
				isEffectOn = false;
				sprite.gameObject.active = false;
			}
		}
	}
	
	public void SetEffectOn(){
		if (sprite == null) return;
		sprite.gameObject.active = true;
		isEffectOn = true;
		
		colorTemp = Color.white;
		colorTemp.a = 0.8f;
		sprite.color = colorTemp;
	}
}
