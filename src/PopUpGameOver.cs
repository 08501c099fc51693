using UnityEngine;

/// <summary>
/// The game-over popup. It counts the run's score and the high score, and keeps the restart tap
/// blocked until the score has been counted.
/// </summary>
public class PopUpGameOver : MonoBehaviour {
	
	public ScoreGameOver scriptScore;
	public ScoreGameOver scriptHighScore;
	
	bool isCounting;
	
	Vector3 vecTemp = Vector3.zero;
	
	// Update is called once per frame
	void Update () {
		if (isCounting && scriptScore.stateIndex == 4){
			isCounting = false;
			ConstVariable.CV.isGameoverCounting = false;
		}
	}
	
	public void OpenPopUp(){
		vecTemp.Set(0, 0, -0.1f);
		transform.localPosition = vecTemp;
		
		scriptScore.StartCounting((int)ConstVariable.CV.fscore);
		scriptHighScore.StartCounting(ConstVariable.CV.highScore);
		
		isCounting = true;
		ConstVariable.CV.isGameoverCounting = true;
	}
	
	public void Close(){
		vecTemp.Set(-10000, 0, 0);
		transform.localPosition = vecTemp;
		
		isCounting = false;
		ConstVariable.CV.isGameoverCounting = false;
	}
}
