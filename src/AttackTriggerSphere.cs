/*
 * Drives a sphere-shaped slash hit area. SetTriggerOn starts a swing that shrinks the sphere,
 * regrows it, and keeps the trigger live for one physics step. SetBloodyEffectOn instead runs a
 * shrink, a white flash and a large expansion, and the trigger stays live for all of it.
 * FixedUpdate advances triggerState and quakeVar, and Update animates scale and sprite colour.
 * CheckTrigger reacts to Enemy-layer colliders with border effects and calls into Shuriken,
 * EnemyScarecrow or Pot components; other scripts reach the instance through st, set in Awake.
 */
using UnityEngine;

public class AttackTriggerSphere : MonoBehaviour {
	public static AttackTriggerSphere st;
	private Transform trans;
	private Vector3 tempVector = Vector3.zero;
	
	private tk2dAnimatedSprite anim;
	public Transform Prefab_EffectBlade;
	public Transform Prefab_EffectBlack;
	public Transform Prefab_EffectPlusScore;
	public EffectBorder scriptEffectBorder;
	public Transform[] transLandSpriteRoots;
	
	private SphereCollider col;
	/// <summary>
	/// Holds the index returned by NameToLayer, not a bitmask, and CheckTrigger compares it
	/// directly with gameObject.layer.
	/// </summary>
	private LayerMask layerMask;
	private float quakeDistance = 0.009375f;
	
	/// <summary>
	/// -1 idle, 0 armed, 1 live; the trigger callbacks act only at 1.
	/// </summary>
	private int triggerState = -1;
	private float scaleNormal = 1.15f;
	private float scale = 1.0f;
	private float scaleMax = 1.0f;
	private float scaleMin;
	private float scaleChangeTime = 1.0f;
	private float scaleChangeSpeed = 1.3f * 6.0f;
	private int stateIndex = 0;
	private float timer = 0.0f;

	private Color colorTemp = Color.white;

	private bool flagOneShotTrigger = false;
	
	[HideInInspector]public int bloodyEffectIndex = 0;
	public Color bloodyColor;
	private bool flagOneShotQuake;
	
	/// <summary>
	/// -1 idle, 0 after SetTriggerOn, 1 after the next FixedUpdate, 2 once an Enemy is hit; Update
	/// then moves 1 or 2 through 3 or 4 back to -1, so only a hit before that Update turns the
	/// sprite red.
	/// </summary>
	private int quakeVar = -1;
	private float quakeRateOnEnemyHit = 4.0f;
	
	private Transform transTemp;
	
	
	void Awake(){
		st = this;
	}
	
	// Use this for initialization
	void Start () {
		trans = transform;
		anim = GetComponent<tk2dAnimatedSprite>();
		col = (SphereCollider)collider;
		layerMask = LayerMask.NameToLayer("Enemy");
		
		scaleMax = scaleNormal;
		tempVector.Set(scaleMax, scaleMax, scaleMax);
		trans.localScale = tempVector;
		// Fixed here at 0.69 (0.6 × 1.15) and not recalculated when scaleMax later changes.
		scaleMin = scaleMax * 0.6f;
	}
    
    /// <summary>
    /// State 0 becomes 1 on the first physics step after SetTriggerOn, and 1 drops back to -1 on
    /// the next step, unless a bloody effect is running, which keeps the trigger live until
    /// bloodyEffectIndex returns to 0.
    /// </summary>
    void FixedUpdate()
    {
		//to set collider on after fixedupdate jobs maybe.(because jobs of fixedupdate of enemies can check collider on)
		if(triggerState == 0)
			triggerState++;
		else if(triggerState == 1 && bloodyEffectIndex == 0)
			triggerState = -1;
		
		
		if(quakeVar == 0) quakeVar = 1;
	}
	
	public void SetBloodyEffectOn()
	{
		bloodyEffectIndex = 1;
		// Goes live at once, skipping the armed step; FixedUpdate will not clear it while
		// bloodyEffectIndex is nonzero.
		triggerState = 1;
		scaleMax = 1.3f;
	}
	
	public void SetBloodyOff()
	{
		scaleMax = scaleNormal;
		scale = scaleMax;
		tempVector.Set(scale, scale, scale);
		trans.localScale = tempVector;
	}
	
	public void SetStartUp()
	{
		// Grows from 0 to scaleMax at 1.56 per second, about 0.74 s at the normal 1.15.
		stateIndex = 2;
		scaleChangeSpeed = 1.3f * 1.2f;
		scale = 0;
		tempVector.Set(scale, scale, scale);
		trans.localScale = tempVector;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// On skipped frames all scale and colour animation pauses.
		if (ConstVariable.CV.isThisFrameSkip)
			return;
		
		if (quakeVar > 0)
		{
			if (quakeVar == 1)
			{
				quakeVar += 2;
			}
			else if (quakeVar == 2)
			{
				quakeVar += 2;
			}
			else if (quakeVar == 3)
			{
				quakeVar = -1;
			}
			else if (quakeVar == 4)
			{
				quakeVar = -1;
			}
		}
		
		
		
		if(bloodyEffectIndex == 1)
		{
			// Captures the current scale so the shrink starts from whatever size a swing left.
			anim.color = bloodyColor;
			scale = trans.localScale.x;
			bloodyEffectIndex ++;
		}
		else if(bloodyEffectIndex == 2)
		{
			// At 7.8 per second, 1.15 reaches 0 in about 0.15 s, and then the white flash and
			// camera quake fire once.
			scale -= (Time.deltaTime * 1.3f) * 6.0f;
		
			if(scale <= 0.0f)
			{
				scale = 0.0f;
				bloodyEffectIndex ++;
				WhiteScreenEffect.st.SetEffectOn();
				CameraQuake.CQ.SetQuakeOn(0.008f, 0.25f);
			}
			tempVector.Set(scale, scale, scale);
			trans.localScale = tempVector;
		}
		else if(bloodyEffectIndex == 3)
		{
			// Grows at 15.6 per second to 6.7, about 0.43 s from 0, then snaps to scaleMax, which
			// SetBloodyEffectOn raised to 1.3.
			scale += (Time.deltaTime * 1.3f) * 12.0f;
			tempVector.Set(scale, scale, scale);
			trans.localScale = tempVector;
			
			if(scale >= 6.7f)
			{
				bloodyEffectIndex = 0;
				scale = scaleMax;
				tempVector.Set(scale, scale, scale);
				trans.localScale = tempVector;
			}
		}
		else
		{
			if(anim.color.r > 0.0f)
			{
				colorTemp = anim.color;
				// The red channel drops 5 per second, so a full red tint from CheckTrigger fades
				// in 0.2 s.
				colorTemp.r -= Time.deltaTime * 5.0f;
				anim.color = colorTemp;
			}
			
			
			if(stateIndex != 0)
				timer += Time.deltaTime;
			
			switch(stateIndex)
			{
			case 1:
				// At 7.8 per second, 1.15 reaches scaleMin 0.69 in about 0.06 s. The regrow then
				// runs at 1.56 in bloody mode or 0.78 otherwise, e.g. 0.69 back to 1.15 in about
				// 0.59 s at 0.78.
				scale -= Time.deltaTime * scaleChangeSpeed;
				
				if(scale <= scaleMin)
				{
					scale = scaleMin;
					stateIndex ++;
					if(RunnerPlayer.RP.isBloodyMode)
						scaleChangeSpeed = 1.3f * 1.2f;
					else
						scaleChangeSpeed = 1.3f * 0.6f;
				} 
				
				tempVector.Set(scale, scale, scale);
				trans.localScale = tempVector;					
				break;
			case 2:
				scale += Time.deltaTime * scaleChangeSpeed;
				
				if(scale >= scaleMax)
				{
					scale = scaleMax;
					stateIndex = 0;
					// Restores the fast speed used by the next shrink.
					scaleChangeSpeed = 1.3f * 6.0f;
				}
				
				tempVector.Set(scale, scale, scale);
				trans.localScale = tempVector;
				break;
			}
		}
	}


	void OnTriggerEnter(Collider other)
	{
		if(triggerState == 1)
			CheckTrigger(other);
	}

	/// <summary>
	/// Stay repeats CheckTrigger every physics step while overlapping, so during a bloody effect
	/// the border effects fire each step for each touching Enemy.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if(triggerState == 1)
			CheckTrigger(other);
	}
	
	
	
	
	
	public void SetTriggerOn()
	{
		// Blocks only while bloodyEffectIndex is 1; later bloody stages still accept a swing
		// request.
		if(bloodyEffectIndex == 1)
			return;
		
		
		triggerState = 0;
		stateIndex = 1;
		
		timer = 0.0f;
		scaleChangeTime = 0.1f * 2;
		// The shrink starts from the current scale, so a swing issued mid-regrow continues from
		// that size.
		scale = trans.localScale.x;
		scaleChangeSpeed = 1.3f * 6.0f;

		quakeVar = 0;
		SoundManager.SM.PlayRandomSlash();
	}
	
	void CheckTrigger(Collider other)
	{
		if(other.gameObject.layer == layerMask)
		{
			// In the first bloody stage quakeVar jumps to 2, which skips the red tint below.
			if(bloodyEffectIndex == 1)
				quakeVar = 2;
			
			
			if(quakeVar == 1)
			{
				quakeVar = 2;
				anim.color = Color.red;
			}
			
			
			if(RunnerPlayer.RP.isBloodyMode)
			{
				CameraQuake.CQ.SetQuakeOn(0.004f, 0.2f);//quake
				
				EffectBorder.EB.SetRedEffectOn();
			}
			else
				EffectBorder.EB.SetEffectOn();
			
			// Shuriken and EnemyScarecrow components are on the collider's parent, while Pot is
			// read from the collider's own object.
			if(other.tag == "Shuriken")
				other.transform.parent.GetComponent<Shuriken>().SetHit(trans);
			else if(other.tag == "EnemyScarecrow")
				other.transform.parent.GetComponent<EnemyScarecrow>().SetDie(1);
			else if(other.tag == "Pot")
				other.GetComponent<Pot>().SetBreaked();
		}
	}
}
