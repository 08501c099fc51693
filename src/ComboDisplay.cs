/*
 * Shows the current combo count as up to four digit sprites plus an animated label, and plays a
 * pop-and-fade effect on them. ConstVariable.AddComboNum calls SetScore with each new count.
 * SetScore restarts the effect through SetExtentionEffectOn, splits the count into digits and lays
 * them out from right to left. Update advances the effect at most every 0.04 seconds through
 * states 0 to 4: grow to 1.5x scale, shrink back to 1, wait until the shared combo timer reaches 2
 * s, dim to 0.7 alpha, then fade to zero and hide once that timer reaches 4 s. Leaving the Play
 * state while the effect runs hides everything at once.
 */
using UnityEngine;

public class ComboDisplay : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake; other scripts reach the display through this static, so a second instance
	/// would replace it.
	/// </summary>
	public static ComboDisplay CD;

	private Transform trans;

	public tk2dSprite[] NumbersSprite;
	private Transform[] transNumbers;
	/// <summary>
	/// Digit per slot, ones digit first, with -1 marking an unused slot. The loops index numbers
	/// and NumbersSprite together, so NumbersSprite is expected to hold exactly four sprites.
	/// </summary>
	private int[] numbers;

	public tk2dAnimatedSprite animCombo;

	private Vector3 originLocalPos;
	private Color colorTemp;
	private Vector3 vecTemp = Vector3.zero;

	/// <summary>
	/// Update does its work no more often than this interval, so the rates below are applied per
	/// real second through realDeltaTime.
	/// </summary>
	private float updateTime = 0.04f;
	private float lastUpdateTime = 0f;
	private float realDeltaTime;
	
	private bool isExtentionEffectOn;
	/// <summary>
	/// 0 grow, 1 shrink, 2 wait, 3 dim, 4 final fade; 5 means the effect has finished.
	/// </summary>
	private int effectStateIndex;
	private float timer;
	
	private float scale;
	private float scaleMax = 1.5f;
	private float effectDuration = 0.5f;

	void Awake(){
		CD = this;
		trans = transform;
	}
	
	// Use this for initialization
	void Start () {
		numbers = new int[] { -1, -1, -1, -1 };
		transNumbers = new Transform[NumbersSprite.Length];
		for (int i = 0; i < transNumbers.Length; i++){
			transNumbers[i] = NumbersSprite[i].transform;
			transNumbers[i].gameObject.active = false;
		}
		animCombo.gameObject.active = false;
		
		// Kept so SetExtentionEffectOn can put the display back at its starting spot.
		originLocalPos = trans.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - lastUpdateTime < updateTime) return;
		// This is the full gap since the last processed tick, usually 0.04 s or a little more.
		realDeltaTime = Time.time - lastUpdateTime;
		lastUpdateTime = Time.time;
		
		// Pausing, game over or returning to the menu hides the combo immediately instead of
		// letting it fade.
		if (ConstVariable.CV.systemState!=SystemState.Play && isExtentionEffectOn)
			SetInvisible();
		
		if (isExtentionEffectOn){
			timer += realDeltaTime;
			
			if (effectStateIndex == 0){
				// At 7 per second the scale goes from 1 to 1.5 in about 0.07 s, roughly two
				// throttled ticks.
				scale += realDeltaTime * 7f;
				if (scale > scaleMax){
					scale = scaleMax;
					effectStateIndex++;
				}
				vecTemp.Set(scale, scale, scale);
				trans.localScale = vecTemp;
			}
			else if (effectStateIndex == 1){
				scale -= realDeltaTime * 7f;
				if (scale < 1f){
					scale = 1f;
					effectStateIndex++;
					timer = 0f;
				}
				vecTemp.Set(scale, scale, scale);
				trans.localScale = vecTemp;
			}
			else if (effectStateIndex == 2){
				// timerCombo is reset by each AddComboNum and counted up by ConstVariable.Update,
				// so a new hit restarts this wait.
				if (ConstVariable.CV.timerCombo >= 2f){
					effectStateIndex++;
					timer = 0f;
				}
			}
			else if (effectStateIndex == 3){
				// The ones digit is the alpha reference because SetScore fills slot 0 for any
				// positive count. At 0.5 per second, alpha falls from 1 to 0.7 in about 0.6 s.
				colorTemp = NumbersSprite[0].color;
				colorTemp.a -= realDeltaTime * 0.5f;
				if (colorTemp.a <= 0.7f){
					colorTemp.a = 0.7f;
					effectStateIndex++;
				}
				for (int i = 0; i < NumbersSprite.Length; i++){
					if (numbers[i] != -1){
						NumbersSprite[i].color = colorTemp;
					}
				}
				colorTemp = animCombo.color;
				// The label copies the digits' alpha so both fade together.
				colorTemp.a = NumbersSprite[0].color.a;
				animCombo.color = colorTemp;				
			}
			else if (effectStateIndex == 4){
				// ConstVariable ends the combo when timerCombo passes 4 and then pins it at
				// exactly 4, so this condition holds after the combo ends. At 3 per second, 0.7
				// alpha reaches 0 in about 0.23 s.
				if (ConstVariable.CV.timerCombo >= 4f){
					colorTemp = NumbersSprite[0].color;
					colorTemp.a -= realDeltaTime * 3f;
					for (int i = 0; i < NumbersSprite.Length; i++){
						if (numbers[i] != -1){
							NumbersSprite[i].color = colorTemp;
						}
					}
					colorTemp = animCombo.color;
					colorTemp.a = NumbersSprite[0].color.a;
					animCombo.color = colorTemp;
					if (colorTemp.a <= 0f){
						effectStateIndex++;
						isExtentionEffectOn = false;
						SetInvisible();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Example: 123 gives numbers {3, 2, 1, -1}. Counts of 10000 or more keep only the lowest four
	/// digits. A count of zero or less marks every slot -1, so no digits are shown.
	/// </summary>
	public void SetScore(int score){
		SetExtentionEffectOn();
	
		int temp = score;
		for (int i = 0; i < numbers.Length; i++){
			if (temp <= 0) numbers[i] = -1;
			else{
				numbers[i] = temp % 10;
				temp /= 10;
			}
		}
		animCombo.color = Color.white;
		
		if (score >= 100)
			colorTemp = Color.white;
		else
			colorTemp = Color.white;
		
		for (int i = 0; i < numbers.Length; i++){
			if (numbers[i] == -1){
				NumbersSprite[i].color = Color.clear;
				NumbersSprite[i].gameObject.active = false;
			}
			else {
				NumbersSprite[i].gameObject.active = true;
				NumbersSprite[i].color = colorTemp;
				
				NumbersSprite[i].spriteId = NumbersSprite[i].GetSpriteIdByName("NumberYellow_" + numbers[i]);
				// Each higher digit is placed left of the one before it, at 1.3x that digit's
				// width. Slot 0 keeps its own position.
				if (i != 0){
					vecTemp.Set(transNumbers[i-1].position.x - NumbersSprite[i-1].GetBounds().size.x * 1.3f, 
								transNumbers[i].position.y, transNumbers[i].position.z);
					transNumbers[i].position = vecTemp;
				}
			}
		}
	}
	
	/// <summary>
	/// Restarts the effect from state 0 at scale 1 and the original position, and replays the label
	/// animation. Each SetScore call goes through here.
	/// </summary>
	public void SetExtentionEffectOn(){
		isExtentionEffectOn = true;
		
		timer = 0f;
		effectStateIndex = 0;
		
		scale = 1f;
		
		vecTemp.Set(scale, scale, scale);
		trans.localScale = vecTemp;
		
		trans.localPosition = originLocalPos;
		
		animCombo.gameObject.active = true;
		animCombo.Play();
	}
	
	/// <summary>
	/// Jumps straight to the final fade. The fade only advances once timerCombo is at least 4.
	/// </summary>
	public void SetFadeOut(){
		isExtentionEffectOn = true;
		effectStateIndex = 4;
	}
	
	/// <summary>
	/// Zeroes alpha and deactivates the label and each used digit. Slots holding -1 were already
	/// deactivated by SetScore or Start.
	/// </summary>
	public void SetInvisible(){
		isExtentionEffectOn = false;
	
		colorTemp = animCombo.color;
		colorTemp.a = 0f;
		animCombo.color = colorTemp;
		animCombo.gameObject.active = false;
		
		colorTemp = NumbersSprite[0].color;
		colorTemp.a = 0f;
		for (int i = 0; i < NumbersSprite.Length; i++){
			if (numbers[i] != -1){
				NumbersSprite[i].color = colorTemp;
				NumbersSprite[i].gameObject.active = false;
			}
		}
	}
}
