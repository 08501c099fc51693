/*
 * Shows a score as a row of digit sprites. The digits count up from zero to a target, then the
 * whole row pops in scale and settles. StartCounting, called from outside, arms the state machine
 * held in stateIndex. Update then moves it from counting (1) through grow (2) and shrink (3) to
 * done (4), redrawing the digits through SetScore on every counting frame.
 */
using UnityEngine;

public class ScoreGameOver : MonoBehaviour 
{
	private Transform trans;
	public tk2dSprite[] NumbersSprite;
	private Transform[] transNumbers;
	private Vector3 vecTemp = Vector3.zero;
	private int[] numbers;
	public Color colorNumber = Color.white;
	public string SpriteNamePrefix = string.Empty;
	
	public int stateIndex; // 0:before start, 1:counting, 2:scale up, 3:scale and wait, 4:end
	private float timer;
	private float targetScore;
	
	private float countingTime = 1.0f; // 카운팅 시간
	private float scale;
	private float scaleMax = 1.5f;
	private float scaleMin = 1.2f;
	private float effectDuration = 0.5f; // scaleUp 시간
	
	private float placeCount;

	// Use this for initialization
	void Start () 
	{
		// [ Cache ]
		trans = transform;
		
		// Seven slots hold the score's digits, ones digit first; -1 marks an unused higher place.
		numbers = new int[7]{-1,-1,-1,-1,-1,-1,-1};
		transNumbers = new Transform[NumbersSprite.Length];
		for(int i = 0 ; i< transNumbers.Length ; i++)
		{
			transNumbers[i] = NumbersSprite[i].transform;
		}
	}
	
	public void StartCounting(int _targetScore) // 외부에서 불러줌
	{
		// A zero target skips the animation: it jumps straight to state 4 and draws a single 0 at
		// normal scale.
		if(_targetScore == 0)
		{
			stateIndex = 4;
			SetScore(_targetScore);
		}
		else
		{
			stateIndex = 1; // 숫자 조정중...		
		}
		
		timer = 0;
		targetScore = _targetScore;
		
		// For example, a target of 10 counts up over 0.2 seconds and a target of 500 over 0.4
		// seconds.
		if(targetScore < 30)
			countingTime = 0.2f; // 카운팅 시간
		else
			countingTime = 0.4f; // 카운팅 시간
		
		scale = 1; // 스케일바운스 시작스케일
		vecTemp.Set(scale,scale,scale);
		trans.localScale = vecTemp;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(stateIndex == 1)// counting
		{
			timer += Time.deltaTime;
			
			if(timer >= countingTime)
			{
				++stateIndex;
				timer = 0;
				// 스코어가 카운팅 종료
				SetScore((int)targetScore);
				SoundManager.SM.MiddleScore.Play();
			}
			else
				SetScore((int)(targetScore * (timer/countingTime)));
		}
		else if(stateIndex == 2) // scale up bounce
		{
			// At 7 units per second the scale goes from 1 to 1.5 in about 0.07 seconds, then state
			// 3 shrinks it to 1.2 at the same rate.
			scale += Time.deltaTime * 7.0f;
			if(scale > scaleMax)
			{
				scale = scaleMax;
				++stateIndex;
			}
			vecTemp.Set(scale,scale,scale);
			trans.localScale = vecTemp;
		}
		else if(stateIndex == 3) // scale and wait
		{
			scale -= Time.deltaTime * 7.0f;
			if(scale < scaleMin)
			{
				scale = scaleMin;
				++stateIndex;
				timer = 0;
			}
			vecTemp.Set(scale,scale,scale);
			trans.localScale = vecTemp;
		}
	}
	
	public void SetScore(int score) // 숫자 계산
	{
		if(score == 0)
		{
			NumbersSprite[0].color = colorNumber;
			NumbersSprite[0].spriteId = NumbersSprite[0].GetSpriteIdByName(SpriteNamePrefix + 0);
			for(int i = 1 ; i < NumbersSprite.Length ; i++)
			{
				NumbersSprite[i].color = Color.clear;
			}
			return;
		}
		
		// Repeated mod and divide split the score, e.g. 305 gives 5, 0, 3 and then -1 for every
		// remaining place.
		int temp = score;
		for(int i = 0 ; i < numbers.Length ; i++)
		{
			if(temp <= 0) numbers[i] = -1;
			else
			{
				numbers[i] = temp % 10;
				temp = temp / 10;
			}
		}
		
		for(int i = 0 ; i < numbers.Length ; i++)
		{
			if(numbers[i] == -1) NumbersSprite[i].color = Color.clear;
			else
			{
				NumbersSprite[i].color = colorNumber;
				NumbersSprite[i].spriteId = NumbersSprite[i].GetSpriteIdByName(SpriteNamePrefix + numbers[i].ToString());
				
				// Each higher digit is placed just left of the previous one, offset by that
				// sprite's bounds width, so the number grows leftward from the ones digit.
				if(i != 0)
				{
					vecTemp.Set(transNumbers[i-1].position.x - NumbersSprite[i-1].GetBounds().size.x, transNumbers[i].position.y, transNumbers[i].position.z);
					transNumbers[i].position = vecTemp;
				}
			}
		}
	}
}
