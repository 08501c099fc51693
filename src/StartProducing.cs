using UnityEngine;

/// <summary>
/// The main menu's opening: the attack sphere grows in with the start sound.
/// </summary>
public class StartProducing : MonoBehaviour {

	public static StartProducing SP;
	
	void Awake(){
		SP = this;
	}
	
	public void InitMainMenu(){
		AttackTriggerSphere.st.SetStartUp();
		
		SoundManager.SM.PlayOneShot.clip = SoundManager.SM.clipStartEffect;
		SoundManager.SM.PlayOneShot.Play();
	}
}
