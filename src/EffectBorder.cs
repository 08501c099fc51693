/*
 * Flashes a set of border sprites and fades them out. SetEffectOn starts them white at 0.5 alpha
 * and SetRedEffectOn starts them red at 0.8 alpha. Update then lowers alpha by 4 per second on
 * every sprite, reaching zero after about 0.125 s or 0.2 s. The sprites stay active while
 * transparent.
 */
using UnityEngine;

public class EffectBorder : MonoBehaviour {

	public static EffectBorder EB;
	
	public tk2dSprite[] sprites;
	
	private bool isEffectOn;
	
	private Color colorTemp = Color.white;
	
	void Awake(){
		EB = this;
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		if (isEffectOn){
			colorTemp.a -= Time.deltaTime * 4f;
			for (int i = 0; i < sprites.Length; i++)
				sprites[i].color = colorTemp;
			
			if (colorTemp.a <= 0f){
				isEffectOn = false;
			}
		}
	}
	
	public void SetEffectOn(){
		if (sprites == null || sprites[0] == null) return;
		isEffectOn = true;
		
		colorTemp = Color.white;
		colorTemp.a = 0.5f;
		for (int i = 0; i < sprites.Length; i++)
			sprites[i].color = colorTemp;
	}
	
	public void SetRedEffectOn(){
		isEffectOn = true;
		
		colorTemp = Color.red;
		colorTemp.a = 0.8f;
		for (int i = 0; i < sprites.Length; i++)
			sprites[i].color = colorTemp;
	}
}
