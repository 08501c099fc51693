	/*
	 * Central game controller: it holds tuning values, the current SystemState and the run's score
	 * and combo counters, and moves the game between main menu, play, pause and play-end. During
	 * Play, Update adds distance-based score and runs the combo timer, and Escape is routed
	 * according to the current state. LateUpdate turns a screen tap into unpausing or restarting.
	 * The transition methods reset the player, spawners and buildings through their singletons.
	 * HUD transforms are hidden by moving them to x = -10000 and shown again by returning them to
	 * the origin. High score, best combo and a play counter persist through PlayerPrefs.
	 */
	using UnityEngine;

public class ConstVariable : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake; ComboDisplay, EffectPlusScore and the other scripts read state, timers
	/// and flags through this static.
	/// </summary>
	public static ConstVariable CV;
	
	public bool IsAndroidAdVer;
	
	[HideInInspector]
	public float GameSpeed = 1f;
	public float RunningSpeed = 1.8f;
	public static float bgDeltaTime = 0.04f;
	public float BGLayer1Speed = 0.4f;
	public float PlayerHeight = 0.215f;
	public float LineAddedGap = 0.1f;
	public static float themaChangeScore = 1000f;
	
	public static float screenWidth;
	public static float screenHeight;
	public static float halfWidth;
	private float adHeight;
	
	public RunnerPlayer playerScript;
	public Building seq1Script;
	public Building seq2Script;
	
	public Transform title;
	public Transform menubar;
	public Transform pauseButton;
	public Transform pauseScreen;
	public Transform pauseScreenBack;
	public Transform scoreDisplay;
	public Transform gauge;
	public Transform bloodyTimer;
	public Transform combo;
	public Transform goPopup;
	
	public FadeOutButton scriptFadeOutButton;
	
	public BgTreeManager scriptBgTreeManager;
	public PopUpRating scriptRating;
	public PopUpCredit scriptCredit;
	public PopUpQuit scriptQuit;
	public PopUpGameOver scriptGameOver;
	private Transform[] goChildren;
	
	public SystemState systemState;
	[HideInInspector]
	public bool isPlayingGame;
	[HideInInspector]
	public float playStartTime;
	[HideInInspector]
	public float playingTime;
	
	[HideInInspector]
	public int highScore;
	[HideInInspector]
	public float scoreRate = 7f;
	public float fscore;
	[HideInInspector]
	public float displacement;
	
	[HideInInspector]
	public int comboNum;
	[HideInInspector]
	public int maxCombo;
	[HideInInspector]
	public int highMaxCombo;
	[HideInInspector]
	public float timerCombo;
	
	[HideInInspector]
	public Color colorBlood;
	[HideInInspector]
	public Color colorSoul;
	
	private Vector3 tempVector = Vector3.zero;
	
	private float pauseStartTime;
	private float gcCollectTime;
	
	public int enemyKills;
	
	[HideInInspector]
	public bool isThemaChanging;
	[HideInInspector]
	public int themaNum;
	
	[HideInInspector]
	public bool isThisFrameSkip;
	
	private AndroidJavaObject jo;
	
	private bool anyButtonDown;
	public bool isGameoverCounting;

	void Awake(){
		CV = this;
		
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		// Despite its name, this holds the width-to-height ratio; 1280x720 gives about 1.78.
		halfWidth = (float)Screen.width / Screen.height;
		
		colorBlood = new Color(255f/255f, 51f/255f, 51f/255f, 1f);
		colorSoul = new Color(0.3569f, 0.9059f, 0.9882f, 1f);
		LoadHighScore();
		LoadHighMaxCombo();
		
		// Cached once, including the popup's own transform. By default the call leaves out
		// inactive children, so only children that are active at Awake are toggled later.
		goChildren = scriptGameOver.GetComponentsInChildren<Transform>();
	}
	
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Menu setup runs here only when no object tagged LoadingScene exists; otherwise this step
		// is skipped.
		if(GameObject.FindGameObjectWithTag("LoadingScene")==null)
		{
			SetLoadingToMainMenu();
		}
	}
	
	/// <summary>
	/// Resets per-run counters only. highScore, highMaxCombo and timerCombo are left unchanged.
	/// </summary>
	void InitConst(){
		fscore = 0f;
		displacement = 0f;
		enemyKills = 0;
		themaNum = 1;
		
		comboNum = 0;
		maxCombo = 0;
	}
	
	public void SetLoadingToMainMenu()
	{
		systemState = SystemState.MainMenu;
		SoundManager.SM.PlayBgmSeq();
		StartProducing.SP.InitMainMenu();
		ProcessRatingApp();
	}
	
	void Update () {
		if (systemState == SystemState.Play){
			
	    	// With RunningSpeed 1.8 and scoreRate 7, about 12.6 points are added per second.
	    	// SetPlayToPlayEnd sets RunningSpeed to 0.
	    	displacement += Time.deltaTime * RunningSpeed * scoreRate;
	    	fscore += Time.deltaTime * RunningSpeed * scoreRate;
			
			// The cap is applied only here, so AddScore can push fscore past it until the next
			// Play frame.
			if (fscore > 9999999f) fscore = 9999999f;
	    	
	    	// Once the timer passes 4, SetComboEnd pins it at exactly 4. From then on neither line
	    	// changes it until AddComboNum resets it, so a combo ends about 4 s after the last
	    	// hit.
	    	if (timerCombo > 4f) SetComboEnd();
	    	if (timerCombo < 4f) timerCombo += Time.deltaTime;
	    	
		}
		else if (systemState == SystemState.PlayEnd){
		}

		if (Input.GetKeyDown(KeyCode.Escape)){
			if (systemState == SystemState.MainMenu)
				scriptQuit.OpenPopUp();
			
			else if (systemState == SystemState.Play)
				SetPause();
			else if (systemState == SystemState.Pause)
				SetPauseToMainMenu();
			else if (systemState == SystemState.PlayEnd)
				SetPlayEndToMainMenu();
		}

	}
	
	void LateUpdate(){
		if (systemState == SystemState.Pause){
			// Clicks in the first 0.08 s of real time after pausing are ignored. Real time is used
			// because timeScale is 0 while paused.
			if (Time.realtimeSinceStartup - pauseStartTime > 0.08f)
				if (Input.GetMouseButtonDown(0))
					SetPause();
		}
		else if (systemState == SystemState.PlayEnd){
			// On the game-over screen, a tap anywhere restarts the run, unless a popup button set
			// anyButtonDown or the counting flag is set.
			if (!anyButtonDown && !isGameoverCounting)
				if (Input.GetMouseButtonDown(0))
					SetPlayEndToPlay();
		}
		// Cleared at the end of each frame, so a button handler suppresses only the tap from its
		// own frame.
		if (anyButtonDown)
			anyButtonDown = false;
	}
	
	/// <summary>
	/// Restarts the 4 s combo window, tracks the best combo of the run and refreshes ComboDisplay.
	/// The sound plays on every tenth hit.
	/// </summary>
	public void AddComboNum(){
		timerCombo = 0f;
		comboNum++;
		if (comboNum > maxCombo) maxCombo = comboNum;

		ComboDisplay.CD.SetScore(comboNum);
		if (comboNum % 10 == 0)
			SoundManager.SM.ComboOn.Play();
	}
	
	/// <summary>
	/// timerCombo is set to 4 rather than 0 so that Update stops counting and ComboDisplay's timer
	/// checks see the combo as over.
	/// </summary>
	public void SetComboEnd(){
		timerCombo = 4f;
		comboNum = 0;
		RunnerPlayer.RP.isComboOn = false;
	}
	
	/// <summary>
	/// Example: base 10 with combo on at comboNum 45 adds 20, bloody mode doubles it and the final
	/// factor of 5 gives (10 + 20) * 2 * 5 = 300. fscore receives the float value and the return
	/// value truncates it.
	/// </summary>
	public int AddScore(float baseScore){
		float score = baseScore;
		if (RunnerPlayer.RP.isComboOn){
			if (comboNum < 30)
				score += 10f;
			else if (comboNum < 60)
				score += 20f;
			else if (comboNum < 90)
				score += 30f;
			else if (comboNum < 120)
				score += 40f;
			else if (comboNum < 200)
				score += 50f;
			else score += 60f;
		}
		
		if (RunnerPlayer.RP.isBloodyMode)
			score *= 2f;
		
		score *= 5f;
		
		fscore += score;
		
		return (int)score;
	}
	
	/// <summary>
	/// Setting the current state again does nothing. Only PlayEnd has side work, and it runs before
	/// systemState changes, so SetPlayToPlayEnd still sees the previous state.
	/// </summary>
	public void SetState(SystemState newState){
		if (systemState == newState)
			return;
			
		if (newState == SystemState.PlayEnd){
			SetPlayToPlayEnd();
		}
		systemState = newState;
		
	}
	
	public void SetPlayToPlayEnd(){
		AdvertisementHandler.ShowAds();
		
		// 하이스코어 기록
		if ((int)fscore > highScore) SaveHighScore((int)fscore);
		
		// 하이콤보 기록
		if (maxCombo > highMaxCombo) SaveHighMaxCombo();
		
		RunningSpeed = 0f;
		isPlayingGame = false;
		
		// The cached popup children are activated before the popup opens.
		foreach(Transform child in goChildren){
			child.gameObject.active = true;
		}
		
		scriptGameOver.OpenPopUp();
		
		tempVector.Set(-10000f, 0f, 0f);
		pauseButton.localPosition = tempVector;
		gauge.localPosition = tempVector;
		scoreDisplay.localPosition = tempVector;
		combo.localPosition = tempVector;
		bloodyTimer.localPosition = tempVector;
		
		SoundManager.SM.GameOver.Play();
		
		// A forced collection runs at game over at most once per 300 s of scaled game time.
		if (Time.time - gcCollectTime > 300f){
			System.GC.Collect();
			gcCollectTime = Time.time;
		}
	}
	
	/// <summary>
	/// Unlike SetPlayEndToPlay, this leaves ObjectSpawner, the buildings and ShurikenSpawner as
	/// they are; both paths back to the menu reset them.
	/// </summary>
	public void SetMainMenuToPlay(){
		AdvertisementHandler.HideAds();
		systemState = SystemState.Play;
		
		playerScript.InitPlayState();
		InitConst();
		
		// Moving HUD objects far off-screen hides them while keeping them active.
		tempVector.Set(-10000f, 0f, 0f);
		title.localPosition = tempVector;
		menubar.localPosition = tempVector;
		
		tempVector.Set(0f, 0f, 0f);
		pauseButton.localPosition = tempVector;
		
		tempVector.Set(0f, 0f, 0f);
		gauge.localPosition = tempVector;
		bloodyTimer.localPosition = tempVector;
		combo.localPosition = tempVector;

		scriptFadeOutButton.Init();
		scriptBgTreeManager.InitSpawnTime();
		
		tempVector.Set(0f, 0f, 0f);
		scoreDisplay.localPosition = tempVector;
	}
	
	public void SetPauseToMainMenu(){
		systemState = SystemState.MainMenu;
		// SetPause set timeScale to 0, so it has to be restored here.
		Time.timeScale = 1f;
		// Undoes the +10000 shift SetPause applied to bring the pause screen into view.
		pauseScreen.Translate(Vector3.right * -10000f);
		
		pauseScreen.gameObject.active = false;
		pauseScreenBack.gameObject.active = false;

		tempVector.Set(0f, 0f, 0f);
		pauseButton.localPosition = tempVector;
		
		SoundManager.SM.SetMuteOnOff();
		
		InitConst();
		Building.buildingIndex = 0;
		playerScript.InitMainMenuState();
		ObjectSpawner.OS.Init();
		seq1Script.Init();
		seq2Script.Init();
		ShurikenSpawner.SS.Init();
		
		// Title and menubar return to the origin. tempVector then becomes -10000 on x, so the HUD
		// lines below move those objects off-screen.
		tempVector = Vector3.zero;
		title.localPosition = tempVector;
		menubar.localPosition = tempVector;
		
		tempVector.Set(-10000f, 0f, 0f);
		pauseButton.localPosition = tempVector;
		
		scriptGameOver.Close();
		foreach(Transform child in goChildren){
			child.gameObject.active = false;
		}
		
		gauge.localPosition = tempVector;
		scoreDisplay.localPosition = tempVector;
		combo.localPosition = tempVector;
		bloodyTimer.localPosition = tempVector;
		
		scriptFadeOutButton.SetInvisible();
		
		StartProducing.SP.InitMainMenu();
	}
	
	/// <summary>
	/// Same reset as SetPauseToMainMenu, without the pause screen and timeScale handling.
	/// </summary>
	public void SetPlayEndToMainMenu(){
		systemState = SystemState.MainMenu;
		
		InitConst();
		Building.buildingIndex = 0;
		playerScript.InitMainMenuState();
		ObjectSpawner.OS.Init();
		seq1Script.Init();
		seq2Script.Init();
		ShurikenSpawner.SS.Init();
		
		tempVector = Vector3.zero;
		title.localPosition = tempVector;
		menubar.localPosition = tempVector;
		
		tempVector.Set(-10000f, 0f, 0f);
		pauseButton.localPosition = tempVector;
		
		scriptGameOver.Close();
		foreach(Transform child in goChildren){
			child.gameObject.active = false;
		}
		
		pauseButton.localPosition = tempVector;
		gauge.localPosition = tempVector;
		scoreDisplay.localPosition = tempVector;
		combo.localPosition = tempVector;
		bloodyTimer.localPosition = tempVector;
		
		scriptFadeOutButton.SetInvisible();
		
		StartProducing.SP.InitMainMenu();
	}
	
	/// <summary>
	/// Restarts straight from game over. It resets the player, counters, spawners and buildings,
	/// returns the HUD to the origin and closes the popup.
	/// </summary>
	public void SetPlayEndToPlay(){
		AdvertisementHandler.HideAds();
		systemState = SystemState.Play;
		
		playerScript.InitPlayState();
		InitConst();
		
		ObjectSpawner.OS.Init();
		Building.buildingIndex = 0;
		seq1Script.Init();
		seq2Script.Init();
		ShurikenSpawner.SS.Init();
		
		tempVector.Set(0f, 0f, 0f);
		pauseButton.localPosition = tempVector;
		
		tempVector = Vector3.zero;
		gauge.localPosition = tempVector;
		scoreDisplay.localPosition = tempVector;
		combo.localPosition = tempVector;
		bloodyTimer.localPosition = tempVector;

		scriptGameOver.Close();
		foreach(Transform child in goChildren){
			child.gameObject.active = false;
		}
		
		scriptFadeOutButton.Init();
		
		scriptBgTreeManager.InitSpawnTime();
		SoundManager.SM.PlayBgmSeq();
	}
	
	/// <summary>
	/// Toggles between Play and Pause. Pausing freezes scaled time, records the real time that
	/// LateUpdate's 0.08 s guard uses, shifts the pause screen +10000 into view and hides the pause
	/// button. Resuming reverses each step.
	/// </summary>
	public void SetPause(){
		if (systemState != SystemState.Pause){
			systemState = SystemState.Pause;

			GameSpeed = 0f;
			Time.timeScale = 0f;
			
			pauseStartTime = Time.realtimeSinceStartup;

			pauseScreen.Translate(Vector3.right * 10000f);
			
			tempVector.Set(-10000f, 0f, 0f);
			pauseButton.localPosition = tempVector;
			
			pauseScreen.gameObject.active = true;
			pauseScreenBack.gameObject.active = true;
			
			AdvertisementHandler.ShowAds();
		}
		else{
			systemState = SystemState.Play;
			
			GameSpeed = 1f;
			Time.timeScale = 1f;
			
			pauseScreen.gameObject.active = false;
			pauseScreenBack.gameObject.active = false;
			
			pauseScreen.Translate(Vector3.right * -10000f);
			
			tempVector.Set(0f, 0f, 0f);
			pauseButton.localPosition = tempVector;
			
			AdvertisementHandler.HideAds();
		}
		
		SoundManager.SM.SetMuteOnOff();
	}
	
	/// <summary>
	/// When the app is backgrounded during Play the game pauses. It does not resume on its own.
	/// </summary>
	void OnApplicationPause(bool pause){
		if (pause)
			if (systemState == SystemState.Play)
				SetPause();
	}

	public void OpenFacebook() {
		RevmobManager.ShowAdsLink();
	}
	public void OpenTwitter() {
		RevmobManager.ShowAdsLink();
	}
	
	public void CreditButtonUp(){
		SoundManager.SM.Rollpaper.Play();
		scriptCredit.OpenPopUp();
	}
	
	/// <summary>
	/// These handlers set anyButtonDown so that LateUpdate does not also treat the same click as a
	/// restart tap.
	/// </summary>
	public void GameOverScreenButtonDown() {
		anyButtonDown = true;
	}
	public void FacebookButtonUp() {
		anyButtonDown = true;
	}
	public void TwitterButtonUp() {
		anyButtonDown = true;
		RevmobManager.ShowAdsLink();
	}
	public void HomeButtonUp() {
		anyButtonDown = true;
		SetPlayEndToMainMenu();
	}
	public void LeaderboardButtonUp() {
		RevmobManager.ShowAdsLink();
		anyButtonDown = true;
	}
	
	/// <summary>
	/// Stored under "HighScore". When the key is absent, GetInt returns 0, so a first run starts
	/// from 0.
	/// </summary>
	public void SaveHighScore(int score){
		highScore = score;
		PlayerPrefs.SetInt("HighScore", highScore);
	}
	public void LoadHighScore(){
		highScore = PlayerPrefs.GetInt("HighScore");
	}
	
	public void SaveHighMaxCombo(){
		highMaxCombo = maxCombo;
		PlayerPrefs.SetInt("HighMaxCombo", highMaxCombo);
	}
	public void LoadHighMaxCombo(){
		highMaxCombo = PlayerPrefs.GetInt("HighMaxCombo");
	}
	
	/// <summary>
	/// PlayNum counts menu entries made through SetLoadingToMainMenu, and -1 stops all prompting. A
	/// missing key reads as 0, so the first count is 1. Every third count, if the high score is at
	/// least 50000, the rating popup opens.
	/// </summary>
	void ProcessRatingApp(){
		int temp = PlayerPrefs.GetInt("PlayNum");
		if (temp == -1) return;
		
		temp++;
		
		PlayerPrefs.SetInt("PlayNum", temp);
		
		if (temp % 3 == 0)
			if (ConstVariable.CV.highScore >= 50000)
				scriptRating.OpenPopUp();
	
	}
	public void OpenRatePage(){
		Application.OpenURL("market://details?id=com.lorvilin.ninjagaidenchop");
		// -1 makes ProcessRatingApp return early from now on.
		PlayerPrefs.SetInt("PlayNum", -1);
	}
}
