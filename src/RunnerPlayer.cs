using UnityEngine;

/// <summary>
/// The player's ninja. It keeps its x while the world scrolls; a tap slashes, and jumps when it is
/// on the ground. Falling below y = -1 ends the run.
/// </summary>
public class RunnerPlayer : MonoBehaviour 
{
	public static RunnerPlayer RP;
	
	[HideInInspector]
	public Transform trans;
	public tk2dAnimatedSprite animPlayer;
	
	[HideInInspector]
	public bool isBloodyMode;
	[HideInInspector]
	public bool isComboOn;
	
	/// <summary>
	/// Building scales its steps by 0.6 * jumpLimit * 2.8571, 0.6 at 0.35. The jump peaks at twice
	/// that, above the highest step Building makes (1.0).
	/// </summary>
	public float jumpLimit = 0.35f;
	
	private Vector3 startPos;
	private float startSpeed;
	private Vector3 groundedPos = Vector3.zero;
	
	private LayerMask layerMask;
	private RaycastHit hit;
	private float GroundedPosY;
	
	private float curVelY;
	
	// [Settings]
	float MaxFallVelocityY = 2.25f;
	float AccelerationY    = 7.5f;
	float JumpVelocityY;
	
	void Awake()
	{
		RP = this;
		trans = transform;
	}
	
	void Start()
	{
		startPos = trans.position;
		startSpeed = ConstVariable.CV.RunningSpeed;
		layerMask = 1 << LayerMask.NameToLayer("Land");
		
		// v = sqrt(2 * a * h): at 0.35 a 1.2 high jump, 1.13 s long on flat ground, about 2 units at
		// the start speed.
		JumpVelocityY = Mathf.Sqrt(2f * AccelerationY * 0.6f * jumpLimit * 2.8571f * 2f);
	}
	
	public void InitPlayState()
	{
		InitRun();
		animPlayer.Play("Run");
	}
	
	public void InitMainMenuState()
	{
		InitRun();
		animPlayer.Play("Idle");
	}
	
	void InitRun()
	{
		trans.position = startPos;
		curVelY = 0f;
		ConstVariable.CV.RunningSpeed = startSpeed;
		isBloodyMode = false;
		isComboOn = false;
	}
	
	void Update()
	{
		if (ConstVariable.CV.systemState != SystemState.Play)
			return;
		
		// The ray starts a little above the feet, so a top that was just sunk into is still hit.
		if (Physics.Raycast(trans.position + Vector3.up * 0.1f, Vector3.down, out hit, 1f, layerMask))
			GroundedPosY = hit.point.y - Building.colliderOffsetY;
		else
			GroundedPosY = -10f;
		
		bool isGrounded = trans.position.y - GroundedPosY < 0.01f;
		
		if (Input.GetMouseButtonDown(0))
		{
			isComboOn = true;
			AttackTriggerSphere.st.SetTriggerOn();
			
			if (isGrounded)
			{
				curVelY = JumpVelocityY;
				SoundManager.SM.Jump.clip = SoundManager.SM.JumpClips[Random.Range(0, SoundManager.SM.JumpClips.Length)];
				SoundManager.SM.Jump.Play();
				animPlayer.Play("Jump");
			}
		}
		
		curVelY -= AccelerationY * Time.deltaTime;
		if (curVelY < -MaxFallVelocityY) curVelY = -MaxFallVelocityY;
		
		trans.Translate(Vector3.up * curVelY * Time.deltaTime);
		
		if (trans.position.y < GroundedPosY)
		{
			groundedPos.Set(trans.position.x, GroundedPosY, trans.position.z);
			trans.position = groundedPos;
			
			if (curVelY < 0f && !isGrounded)
				animPlayer.Play("Run");
			curVelY = 0f;
		}
		
		// The enemies' despawn line.
		if (trans.position.y < -1f)
			ConstVariable.CV.SetState(SystemState.PlayEnd);
	}
}
