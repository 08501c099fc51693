/*
 * Floating "+N" label taken from the "Effect" pool. SetScore fills up to five digit sprites and
 * centres the plus sign and digits on the object. Update holds the label for 0.1 s, then fades
 * everything at 2.8 alpha per second and despawns it back to the pool once transparent, drifting
 * up 0.4 units per second throughout. OnSpawned resets the state so a reused instance replays the
 * effect. Frames with ConstVariable's isThisFrameSkip set are skipped entirely, including the
 * drift.
 */
using UnityEngine;

public class EffectPlusScore : MonoBehaviour {

	private Transform trans;
	
	public tk2dSprite[] NumbersSprite;
	private Transform[] transNumbers;
	/// <summary>
	/// Digit per slot, ones digit first, with -1 marking an unused slot. A score of 100000 or more
	/// keeps only its lowest five digits.
	/// </summary>
	private int[] numbers;
	
	public tk2dSprite Plus;
	private Transform transPlus;
	
	private Color colorTemp;
	private float sumWidth;
	
	private int effectStateIndex;
	private float timer;
	
	private Vector3 vecTemp = Vector3.zero;
	private Color colorBloodyMode = new Color(230f/255f, 201f/255f, 69f/255f, 1f);
	
	void Awake(){
		trans = transform;
		numbers = new int[] { -1, -1, -1, -1, -1 };
		transNumbers = new Transform[NumbersSprite.Length];
		for (int i = 0; i < transNumbers.Length; i++)
			transNumbers[i] = NumbersSprite[i].transform;
		transPlus = Plus.transform;
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		if (ConstVariable.CV.isThisFrameSkip) return;

		if (effectStateIndex == 0){
			timer += Time.deltaTime;
			if (timer > 0.1f)
				effectStateIndex++;
		}
		else if (effectStateIndex == 1){
			colorTemp = NumbersSprite[0].color;
			// The ones digit is the alpha reference because SetScore fills slot 0 for any positive
			// score.
			colorTemp.a -= Time.deltaTime * 2.8f;
			
			Plus.color = colorTemp;
			for (int i = 0; i < NumbersSprite.Length; i++){
				if (numbers[i] != -1)
					NumbersSprite[i].color = colorTemp;
			}
			
			if (colorTemp.a <= 0f){
				effectStateIndex++;				
				
				PoolManager.Pools["Effect"].Despawn(trans);
			}
		}
		
		trans.Translate(Vector3.up * Time.deltaTime * 0.4f);
	}
	
	public void OnSpawned(){
		effectStateIndex = 0;
		timer = 0f;
	}
	
	public void SetScore(int score){
		int temp = score;
		for (int i = 0; i < numbers.Length; i++){
			if (temp <= 0) numbers[i] = -1;
			else{
				numbers[i] = temp % 10;
				temp /= 10;
			}
		}
		
		if (RunnerPlayer.RP.isBloodyMode)
			Plus.color = colorBloodyMode;
		else
			Plus.color = Color.white;
		
		// The total width of the plus sign and the used digits, used to centre the row. Example: a
		// plus sign 0.1 wide and three digits each 0.1 wide give 0.4, so the ones digit sits at x
		// + 0.2.
		sumWidth = Plus.GetBounds().size.x;
		
		for (int i = 0; i < numbers.Length; i++){
			if (numbers[i] == -1){
				NumbersSprite[i].color = Color.clear;
			}
			else {
				if (RunnerPlayer.RP.isBloodyMode)
					NumbersSprite[i].color = colorBloodyMode;
				else
					NumbersSprite[i].color = Color.white;
				
				NumbersSprite[i].spriteId = NumbersSprite[i].GetSpriteIdByName("Number_" + numbers[i]);
				
				sumWidth += NumbersSprite[i].GetBounds().size.x;
			}
		}
		
		vecTemp.Set( trans.position.x + sumWidth/2f, transNumbers[0].position.y, transNumbers[0].position.z );
		transNumbers[0].position = vecTemp;
		for (int i = 1; i < transNumbers.Length; i++){
			// Each slot steps left by the width of the slot before it, including cleared slots.
			vecTemp.Set(transNumbers[i-1].position.x - NumbersSprite[i-1].GetBounds().size.x, transNumbers[i].position.y, transNumbers[i].position.z);
			transNumbers[i].position = vecTemp;
		}

		vecTemp.Set(trans.position.x - sumWidth/2f + Plus.GetBounds().size.x, transPlus.position.y, transPlus.position.z);
		transPlus.position = vecTemp;
	}
}
