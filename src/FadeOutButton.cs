using UnityEngine;

/// <summary>
/// Shown at full alpha when a run starts, then faded out and deactivated.
/// </summary>
public class FadeOutButton : MonoBehaviour {

	public tk2dSprite sprite;
	
	private bool isEffectOn;
	private float colorChangeSpeed = 1f;
	
	private Color colorTemp = Color.white;
	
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
	
	public void Init(){
		sprite.gameObject.active = true;
		isEffectOn = true;
		
		colorTemp = Color.white;
		sprite.color = colorTemp;
	}
	
	public void SetInvisible(){
		isEffectOn = false;
		sprite.gameObject.active = false;
	}
}
