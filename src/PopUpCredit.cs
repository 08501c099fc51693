using UnityEngine;

public class PopUpCredit : MonoBehaviour {
	
	public tk2dAnimatedSprite anim;
	public tk2dSprite sprite;
	
	public int stateIndex=0;  // 0 none, 1 opening, 2 opened, 3 closing
	
	float timer=0;
	
	Vector3 vecTemp=Vector3.zero;
	
	Color colorTemp=Color.white;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(stateIndex==1){			// open, wait time
			timer+=Time.deltaTime;
			// Timer is only ever zero or more here, so this state lasts at most one frame.
			if(timer>0){
				stateIndex++;
			}
			
		}else if(stateIndex==2){	// open, alpha change
			colorTemp=sprite.color;
			colorTemp.a+=Time.deltaTime*1.5f;
			sprite.color=colorTemp;

			if(colorTemp.a>=1){
				stateIndex++;
			}
		}else if(stateIndex==3){	// opened, wait close or press Cancel button

			
		}else if(stateIndex==4){	// close, alpha change
			// The artwork fades out at 1.5 alpha per second, starting from full alpha set by
			// ClosePopUp.
			colorTemp=sprite.color;
			colorTemp.a-=Time.deltaTime*1.5f;
			sprite.color=colorTemp;
			if(colorTemp.a<=0){
				// State 5 has no branch, so the popup stays idle until it is opened again.
				stateIndex++;
			}
		}
		
	}
	
	
	public void OpenPopUp(){
		stateIndex=1;
		timer=0;
		vecTemp.Set(0,0,-0.1f);
		transform.localPosition=vecTemp;
		anim.Play("Open");
		anim.animationCompleteDelegate=OpenCompleteDelegate;
		
		colorTemp=Color.white;
		colorTemp.a=0;
		sprite.color=colorTemp;
	}
	
	public void ClosePopUp(){
		stateIndex=4;
		timer=0;
		anim.Play("Close");
		anim.animationCompleteDelegate=CloseCompleteDelegate;
		
		colorTemp=Color.white;
		sprite.color=colorTemp;
	}
	
	
	
	public void OpenCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){

	}
	
	public void CloseCompleteDelegate(tk2dAnimatedSprite sprite, int clipId){
		// A closed popup is moved far off screen rather than being disabled; OpenPopUp moves it
		// back.
		vecTemp.Set(-10000,0,0);
		transform.localPosition=vecTemp;
	}
	
	
	
}
