/*
 * Runs a popup as a state machine in stateIndex: 1 waits, 2 fades the sprite in, 3 stays open, 4
 * fades it out, 5 is finished. OpenPopUp moves the popup on screen and starts the Open clip, whose
 * completion places the two buttons. ClosePopUp hides the buttons and plays Close, whose
 * completion moves the popup off screen. ClosePopUpAndQuit swaps that completion for one that also
 * quits the application.
 */
using UnityEngine;

public class PopUpQuit : MonoBehaviour {
	public tk2dAnimatedSprite anim;
	public tk2dSprite sprite;
	public Transform transNoButton;
	public Transform transYesButton;

	public int stateIndex;
	float timer;

	Vector3 vecTemp = Vector3.zero;
	Color colorTemp = Color.white;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 열리기 전 딜레이중.
		if (stateIndex == 1) {
			timer += Time.deltaTime;
			
			// Any frame with a positive deltaTime passes this test, so the wait lasts one frame.
			if (timer > 0.0f) {
				stateIndex++;
			}			
		} else if (stateIndex == 2) {
			colorTemp = sprite.color;
			// Alpha rises by 2 per second, about 0.033 per frame at 60 fps, so the fade from 0
			// takes about half a second.
			colorTemp.a += Time.deltaTime * 2.0f;
			sprite.color = colorTemp;						
			
			if (colorTemp.a >= 1.0f) {
				stateIndex++;
			}				
		} else if (stateIndex == 3) {
			;
		} else if (stateIndex == 4) {
				colorTemp = sprite.color;
				colorTemp.a -= Time.deltaTime * 2.0f;
				sprite.color = colorTemp;						
				
				if (colorTemp.a <= 0.0f) {
					stateIndex++;
				}			
		}
	}
	
	public void OpenPopUp() {
		// While open, a second call closes instead. During either fade it does nothing. From any
		// other state it restarts the opening.
		if (stateIndex == 3) {
			ClosePopUp();
		} else if (stateIndex == 2 || stateIndex == 4) {
			;
		} else {
			stateIndex = 1;
			timer = 0.0f;
			vecTemp.Set(0.0f, 0.0f, -0.1f);
			transform.localPosition = vecTemp;
	
			anim.Play("Open");		
			anim.animationCompleteDelegate = OpenCompleteDelegate;
	
			colorTemp = Color.white;
			colorTemp.a = 0.0f;
			sprite.color = colorTemp;
			
			SoundManager.SM.Rollpaper.Play();
		}
	}
	
	public void ClosePopUp() {
		stateIndex = 4;
		timer = 0.0f;
		
		vecTemp.Set(-10000.0f, 0.0f, 0.0f);
		transNoButton.localPosition = vecTemp;
		transYesButton.localPosition = vecTemp;
		
		anim.Play("Close");		
		anim.animationCompleteDelegate = CloseCompleteDelegate;
		
		// Alpha is reset to 1 so the state 4 fade starts from full.
		colorTemp = Color.white;
		sprite.color = colorTemp;
	}

    public void OpenCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		vecTemp.Set(0.3392481f, -0.113083f, -0.01f);
		transNoButton.localPosition = vecTemp;
		vecTemp.Set(0.5793766f, -0.113083f, -0.01f);
		transYesButton.localPosition = vecTemp;

		anim.Play("Opened");		
		anim.animationCompleteDelegate = null;
	}
	
    public void CloseCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		vecTemp.Set(-10000.0f, 0.0f, 0.0f);
		transform.localPosition = vecTemp;
	}
	
    public void CloseAndQuitCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		vecTemp.Set(-10000.0f, 0.0f, 0.0f);
		transform.localPosition = vecTemp;
		
		Application.Quit();
	}
	
	public void ClosePopUpAndQuit() {
		// ClosePopUp must run first because it assigns CloseCompleteDelegate, which the next line
		// then replaces.
		ClosePopUp();
		anim.animationCompleteDelegate = CloseAndQuitCompleteDelegate;
	}
}
