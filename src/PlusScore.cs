/*
 * Shows a floating "+N" score. SetScore splits the score into up to three digits, picks a digit
 * sprite for each and lays them out right to left, then puts the plus sign left of the highest
 * digit. Each call restarts an effect that Update steps through: scale up to 1.5, scale back to 1,
 * hold half a second, then fade until alpha reaches zero. After Awake, PS points at the latest
 * instance.
 */
using UnityEngine;

public class PlusScore : MonoBehaviour {
	
	public static PlusScore PS;
	
	Transform trans;
	
	public tk2dSprite[] NumbersSprite;
	Transform[] transNumbers;
	Vector3 vecTemp=Vector3.zero;
	int[] numbers;
	
	public tk2dSprite Plus;
	Transform transPlus;
	
	
	Color colorTemp;
	
	bool isExtentionEffectOn=false;
	int effectStateIndex=0;
	
	float timer=0;
	
	float scaleMax=1.5f;
	float scale;		// for scale
	
	float effectDuration=0.5f;
	
	
	void Awake () {
		PS=this;
		
		trans=transform;
	}

	// Use this for initialization
	void Start () {
		// Digits are stored least significant first, and -1 marks an unused slot; SetScore and
		// Update both index NumbersSprite by these slots, so exactly three sprites are needed.
		numbers=new int[3]{-1,-1,-1};
		transNumbers=new Transform[NumbersSprite.Length];
		for (int i=0; i<transNumbers.Length; i++) {
			transNumbers[i]=NumbersSprite[i].transform;
		}
		transPlus=Plus.transform;
	}

	// Update is called once per frame
	void Update () {
		if(ConstVariable.CV.isThisFrameSkip){
			return;
		}
		
		if(isExtentionEffectOn){
			timer+=Time.deltaTime;
			
			if(effectStateIndex==0){	// Scale Up
				// At 7 units per second, going from 1 to 1.5 takes about 0.07 seconds.
				scale+=Time.deltaTime*7;
				if(scale>scaleMax){
					scale=scaleMax;
					effectStateIndex++;
				}
				vecTemp.Set(scale,scale,scale);
				trans.localScale=vecTemp;
			}else if(effectStateIndex==1){	// Scale Down
				scale-=Time.deltaTime*7;
				if(scale<1){
					scale=1;
					effectStateIndex++;
					// Resetting here makes the wait state count its 0.5 seconds from the end of
					// the scale-down.
					timer=0;// for alpha decrease
				}
				vecTemp.Set(scale,scale,scale);
				trans.localScale=vecTemp;

			}else if(effectStateIndex==2){	// wait
				if(timer>0.5f){
					effectStateIndex++;
					timer=0;
				}
			}else if(effectStateIndex==3){	// decrease alpha
				// Alpha is taken from the ones digit, so all shown parts fade in step, and hidden
				// slots stay clear.
				colorTemp=NumbersSprite[0].color;
				colorTemp.a-=Time.deltaTime*3;
				Plus.color=colorTemp;
				for (int i=0; i<NumbersSprite.Length; i++) {
					if(numbers[i]!=-1){
						NumbersSprite[i].color=colorTemp;
					}
				}
				
				if(colorTemp.a<=0){
					effectStateIndex++;
					isExtentionEffectOn=false;
				}
			}
			
		}
		
	}
	
	
	
	
	
	
	
	
	
	public void SetScore ( int score) {
		SetExtentionEffectOn();
		
		int tempScore=score;
		for (int i=0; i<numbers.Length; i++) {
			// For example, 45 gives {5,4,-1}, and a score of 0 or less leaves every slot at -1.
			if(tempScore<=0){
				numbers[i]=-1;
				continue;
			}
			
			numbers[i]=tempScore%10;
			tempScore/=10;
		}
		
		Plus.color=Color.white;
		int maxScoreDigit=0;
		
		for (int i=0; i<numbers.Length; i++) {
			if(numbers[i]==-1){
				NumbersSprite[i].color=Color.clear;
				continue;
			}
			
			NumbersSprite[i].color=Color.white;
			NumbersSprite[i].spriteId=NumbersSprite[i].GetSpriteIdByName("Number_"+numbers[i]);
			if(i!=0){
				// Each digit sits left of the previous one, offset by that digit's width, so the
				// number grows leftward from slot 0.
				vecTemp.Set(transNumbers[i-1].position.x-NumbersSprite[i-1].GetBounds().size.x,
					transNumbers[i].position.y,
					transNumbers[i].position.z);
				transNumbers[i].position=vecTemp;
			}
			maxScoreDigit=i;
		}
		
		vecTemp.Set(transNumbers[maxScoreDigit].position.x-NumbersSprite[maxScoreDigit].GetBounds().size.x,
					transPlus.position.y,
					transPlus.position.z);
		transPlus.position=vecTemp;
	}
	
	public void SetExtentionEffectOn(){
		isExtentionEffectOn=true;
		timer=0;
		effectStateIndex=0;
		
		scale=1;
		vecTemp.Set(scale,scale,scale);
		trans.localScale=vecTemp;
	}
	
	
	
	
	
}
