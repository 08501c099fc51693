/*
 * Drives the game through the test host and checks how its screens change. Every test begins with
 * Game.Launch(1), then feeds presses, taps, Escape, waits and backgrounding through Game.Do or
 * Host. It then reads the shared ConstVariable state, the SoundManager sources, Time values and
 * PlayerPrefs. A hidden object is recognised by a local x of -10000 and a shown one by its
 * on-screen local position. The steps inside a test depend on their order, since each press acts
 * on the screen the step before it left.
 */
using UnityEngine;
using Xunit;

/// <summary>The screens and their switches: menu, run, pause, game over, popups, ads and sound.</summary>
public class FlowTests
{
	static ConstVariable CV => ConstVariable.CV;

	/// <summary>Runs without a tap until the player falls into a gap; fails if it never does.</summary>
	static void RunToGameOver()
	{
		// The loop runs at most 60 * 30 = 1800 frames with no input and stops as soon as the state
		// leaves Play. The assert then requires that the state left for PlayEnd, not for a pause
		// or the menu.
		for (int i = 0; i < 60 * 30 && CV.systemState == SystemState.Play; i++)
			Host.Frame();
		Assert.Equal(SystemState.PlayEnd, CV.systemState);
	}

	static float X(Transform t) => t.localPosition.x;

	[Fact]
	public void LaunchOpensMenuWithMusicAndOpening()
	{
		Game.Launch(1);
		SoundManager sm = SoundManager.SM;
		Assert.Equal(SystemState.MainMenu, CV.systemState);
		Assert.True(sm.BGM.isPlaying);
		Assert.Contains(sm.BGM.clip, sm.clipsBgm);
		Assert.Same(sm.clipStartEffect, sm.PlayOneShot.clip);
		Assert.True(sm.PlayOneShot.isPlaying);
		// The attack sphere grows after launch: its x scale starts at 0.1 or less, lies between
		// 0.5 and 0.8 after 0.4 s, and is 1.15, to three decimals, after another 0.6 s.
		Transform sphere = AttackTriggerSphere.st.transform;
		Assert.InRange(sphere.localScale.x, 0f, 0.1f);
		Game.Do("wait 0.4");
		Assert.InRange(sphere.localScale.x, 0.5f, 0.8f);
		Game.Do("wait 0.6");
		Assert.Equal(1.15f, sphere.localScale.x, 3);
		// PlayNum counts launches in PlayerPrefs: it is 1 after the first launch and 2 after a
		// relaunch, so the count survives the relaunch.
		Assert.Equal(1, PlayerPrefs.GetInt("PlayNum"));
		Game.Launch(1, relaunch: true);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayNum"));
	}

	[Fact]
	public void PlayButtonStartsRunAndScoreGrows()
	{
		Game.Launch(1);
		Game.Do("press play");
		Assert.Equal(SystemState.Play, CV.systemState);
		Assert.Equal(-10000f, X(CV.title));
		Assert.Equal(-10000f, X(CV.menubar));
		foreach (Transform t in new[] { CV.pauseButton, CV.scoreDisplay, CV.gauge, CV.combo })
			Assert.Equal(Vector3.zero, t.localPosition);
		// One second at RunningSpeed 1.8 must raise score and distance by the same 12.6, to two
		// decimals, so the two grow in step.
		float score = CV.fscore, distance = CV.displacement;
		Game.Do("wait 1");
		Assert.Equal(1.8f, CV.RunningSpeed);
		Assert.Equal(12.6f, CV.fscore - score, 2);
		Assert.Equal(12.6f, CV.displacement - distance, 2);
	}

	[Fact]
	public void PauseResumesOnLateTapAndEscGoesToMenu()
	{
		Game.Launch(1);
		Game.Do("press play");
		Game.Do("wait 0.5");
		Game.Do("esc");
		Assert.Equal(SystemState.Pause, CV.systemState);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(CV.pauseScreen.gameObject.active);
		// While timeScale is 0, the stub clock adds no scaled time, so Time.time must not move
		// during the pause. The recorded x must still be the same after the later return to the
		// menu.
		float time = Time.time, x = RunnerPlayer.RP.transform.position.x;
		// The two tap comments show that each tap step adds one frame of about 1/60 s: the 0.05 s
		// wait plus one frame gives 0.067 s, and the next frame gives 0.083 s. The resume
		// threshold therefore lies between those two times.
		Game.Do("wait 0.05");
		Game.Do("tap"); // 0.067 s after the pause: too soon
		Assert.Equal(SystemState.Pause, CV.systemState);
		Assert.Equal(time, Time.time);
		Game.Do("tap"); // 0.083 s
		Assert.Equal(SystemState.Play, CV.systemState);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(CV.pauseScreen.gameObject.active);
		Assert.Equal(Vector3.zero, CV.pauseButton.localPosition);

		// Pausing with the button hides the button. Escape from the pause goes to the menu,
		// restores timeScale to 1 and resets the score to 0.
		Game.Do("press pause");
		Assert.Equal(SystemState.Pause, CV.systemState);
		Assert.Equal(-10000f, X(CV.pauseButton));
		Game.Do("esc");
		Assert.Equal(SystemState.MainMenu, CV.systemState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, CV.fscore);
		Assert.Equal(Vector3.zero, CV.title.localPosition);
		Assert.Equal(-10000f, X(CV.pauseButton));
		Assert.False(CV.pauseScreen.gameObject.active);
		Assert.Equal(x, RunnerPlayer.RP.transform.position.x);
	}

	[Fact]
	public void FallEndsRunSavesBestAndTapRestartsAfterCounting()
	{
		Game.Launch(1);
		Game.Do("press play");
		// Three combos added before the run must be saved as HighMaxCombo 3 once the run ends.
		for (int i = 0; i < 3; i++)
			CV.AddComboNum();
		RunToGameOver();
		Assert.True(RunnerPlayer.RP.transform.position.y < -1f);
		Assert.True(SoundManager.SM.GameOver.isPlaying);
		int score = (int)CV.fscore;
		Assert.True(score > 0);
		Assert.Equal(score, CV.highScore);
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(3, PlayerPrefs.GetInt("HighMaxCombo"));
		Assert.Equal(new Vector3(0f, 0f, -0.1f), CV.goPopup.localPosition);
		Assert.Equal(-10000f, X(CV.pauseButton));
		Assert.True(CV.isGameoverCounting);

		Game.Do("tap"); // still counting
		Assert.Equal(SystemState.PlayEnd, CV.systemState);
		// After one more second the counting is over, and a tap restarts the run with the popup
		// hidden and the speed back at 1.8.
		Game.Do("wait 1");
		Assert.False(CV.isGameoverCounting);
		Game.Do("tap");
		Assert.Equal(SystemState.Play, CV.systemState);
		Assert.Equal(-10000f, X(CV.goPopup));
		Assert.Equal(1.8f, CV.RunningSpeed);

		RunToGameOver();
		Game.Do("press home");
		Assert.Equal(SystemState.MainMenu, CV.systemState);
		Assert.Equal(Vector3.zero, CV.menubar.localPosition);
		Assert.Equal(-10000f, X(CV.goPopup));

		// A relaunch with a different argument must still load the best score and combo from
		// PlayerPrefs.
		Game.Launch(2, relaunch: true);
		Assert.Equal(score, CV.highScore);
		Assert.Equal(3, CV.highMaxCombo);
	}

	[Fact]
	public void EscTogglesQuitPopupAndYesQuitsAfterClose()
	{
		Game.Launch(1);
		PopUpQuit quit = CV.scriptQuit;
		// Escape on the menu opens the quit popup with the Rollpaper sound. After 1 s the popup is
		// at state 3 with the yes button on screen, and a second Escape closes it without
		// quitting.
		Game.Do("esc");
		Assert.Equal(new Vector3(0f, 0f, -0.1f), quit.transform.localPosition);
		Assert.True(SoundManager.SM.Rollpaper.isPlaying);
		Game.Do("wait 1");
		Assert.Equal(3, quit.stateIndex);
		Assert.True(X(quit.transYesButton) > 0f);
		Game.Do("esc");
		Game.Do("wait 1");
		Assert.Equal(-10000f, X(quit.transform));
		Assert.False(Host.Quit);

		Game.Do("esc");
		Game.Do("wait 1");
		// Quitting waits for the close, so Host.Quit is still false at 0.4 s and true by 0.6 s,
		// while the state stays MainMenu.
		Game.Do("press quit-yes");
		Assert.False(Host.Quit);
		Game.Do("wait 0.4"); // the Close clip lasts 0.5 s
		Assert.False(Host.Quit);
		Game.Do("wait 0.2");
		Assert.True(Host.Quit);
		Assert.Equal(SystemState.MainMenu, CV.systemState);
	}

	[Fact]
	public void RatingPromptsEveryThirdMenuEntryUntilRated()
	{
		Game.Launch(1); // entry 1
		PopUpRating rating = CV.scriptRating;
		// With the high score set to 50000, menu entry 2 leaves the prompt at state 0 and entry 3
		// opens it.
		CV.highScore = 50000;
		CV.SetLoadingToMainMenu();
		Assert.Equal(0, rating.stateIndex);
		CV.SetLoadingToMainMenu(); // entry 3
		Assert.Equal(1, rating.stateIndex);
		Assert.Equal(new Vector3(0f, 0f, -0.1f), rating.transform.localPosition);
		Game.Do("wait 1");
		// Game.Printed captures console output. The stub's Application.OpenURL prints "[url] "
		// before the address, so this output shows that the link opened. After rating, PlayNum is
		// -1, and three more menu entries leave the popup at state 5 with PlayNum still -1.
		string printed = Game.Printed(() => { Game.Do("press rate-yes"); Game.Do("wait 1"); });
		Assert.Contains("[url] market://", printed);
		Assert.Equal(-1, PlayerPrefs.GetInt("PlayNum"));
		Assert.Equal(-10000f, X(rating.transform));
		for (int i = 0; i < 3; i++)
			CV.SetLoadingToMainMenu();
		Assert.Equal(5, rating.stateIndex);
		Assert.Equal(-1, PlayerPrefs.GetInt("PlayNum"));
	}

	[Fact]
	public void CreditPopupOpensAndCloses()
	{
		Game.Launch(1);
		PopUpCredit credit = CV.scriptCredit;
		// The credit popup uses the same states as the quit popup: 3 once it is open after 1 s,
		// and 5 once it is closed and moved off screen.
		Game.Do("press credit");
		Assert.Equal(new Vector3(0f, 0f, -0.1f), credit.transform.localPosition);
		Assert.True(SoundManager.SM.Rollpaper.isPlaying);
		Game.Do("wait 1");
		Assert.Equal(3, credit.stateIndex);
		Game.Do("press credit-close");
		Game.Do("wait 1");
		Assert.Equal(5, credit.stateIndex);
		Assert.Equal(-10000f, X(credit.transform));
	}

	[Fact]
	public void SocialButtonsOpenAdLinkAndBannerShowsOffPlay()
	{
		Game.Launch(1);
		// Each step must print the ads line named. The banner is hidden during play, shown on
		// pause and at game over, and hidden again by the tap that resumes or restarts.
		Assert.Contains("[ads] link opened", Game.Printed(() => Game.Do("press facebook")));
		Assert.Contains("[ads] link opened", Game.Printed(() => Game.Do("press twitter")));
		Assert.Contains("[ads] banner hidden", Game.Printed(() => Game.Do("press play")));
		Assert.Contains("[ads] banner shown", Game.Printed(() => Game.Do("press pause")));
		Game.Do("wait 0.1");
		Assert.Contains("[ads] banner hidden", Game.Printed(() => Game.Do("tap")));
		Assert.Contains("[ads] banner shown", Game.Printed(RunToGameOver));
		Assert.Contains("[ads] link opened", Game.Printed(() => Game.Do("press go-twitter")));
		Assert.Contains("[ads] link opened", Game.Printed(() => Game.Do("press leaderboard")));
		Game.Do("wait 1");
		Assert.Contains("[ads] banner hidden", Game.Printed(() => Game.Do("tap")));
	}

	[Fact]
	public void SoundTogglesAndMuteWhilePaused()
	{
		Game.Launch(1);
		AudioSource bgm = SoundManager.SM.BGM;
		// Pressing bgm toggles mute, and music-pause pauses and resumes the BGM source. Pressing
		// music sets the volume to 0 while the BGM keeps playing. After a manual Stop, turning the
		// music back on restores volume 1 and plays the BGM again.
		Game.Do("press bgm");
		Assert.True(bgm.mute);
		Game.Do("press bgm");
		Assert.False(bgm.mute);
		Game.Do("press music-pause");
		Assert.False(bgm.isPlaying);
		Game.Do("press music-pause");
		Assert.True(bgm.isPlaying);
		Game.Do("press music");
		Assert.Equal(0f, bgm.volume);
		Assert.True(bgm.isPlaying);
		Game.Do("press music-pause"); // ignored while the music is off
		Assert.True(bgm.isPlaying);
		bgm.Stop();
		Game.Do("press music");
		Assert.Equal(1f, bgm.volume);
		Assert.True(bgm.isPlaying);

		// AudioListener.volume is 0 while the game is paused and 1 after the resume tap. During
		// play, Escape pauses again, and Escape from that pause returns to the menu with volume 1.
		Game.Do("press play");
		Game.Do("press pause");
		Assert.Equal(0f, AudioListener.volume);
		Game.Do("wait 0.1");
		Game.Do("tap");
		Assert.Equal(1f, AudioListener.volume);
		Game.Do("esc");
		Assert.Equal(0f, AudioListener.volume);
		Game.Do("esc");
		Assert.Equal(SystemState.MainMenu, CV.systemState);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void GameOverRulesHoldAgainstRepeatsAndButtons()
	{
		Game.Launch(1);
		Game.Do("press play");
		RunToGameOver();
		Game.Do("wait 1");
		int best = CV.highScore;
		// The same state again: no second save, banner or popup.
		CV.fscore = best + 1000;
		// Printed must be exactly empty, so re-entering PlayEnd writes nothing to the console and
		// does not save the higher score of best + 1000.
		Assert.Equal("", Game.Printed(() => CV.SetState(SystemState.PlayEnd)));
		Assert.Equal(best, PlayerPrefs.GetInt("HighScore"));
		Assert.False(CV.isGameoverCounting);
		// A game-over button in the tap's frame blocks the restart, for that frame only.
		Host.Tap();
		Game.Do("press go-facebook");
		Assert.Equal(SystemState.PlayEnd, CV.systemState);
		Game.Do("tap");
		Assert.Equal(SystemState.Play, CV.systemState);
	}

	[Fact]
	public void BackgroundPausesOnlyFromPlay()
	{
		Game.Launch(1);
		// Backgrounding on the menu changes nothing; from play it pauses with timeScale 0.
		Game.Do("background");
		Assert.Equal(SystemState.MainMenu, CV.systemState);
		Game.Do("press play");
		Game.Do("background");
		Assert.Equal(SystemState.Pause, CV.systemState);
		Game.Do("background"); // a paused game is not toggled back
		Assert.Equal(SystemState.Pause, CV.systemState);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void ButtonsPressOnlyWhenOnScreen()
	{
		// Launch and Do return status text: the launch lists the screens in view. Pressing a
		// button that is not on screen returns "not on screen: " plus its name and does nothing,
		// as PlayNum staying at 1 shows.
		Assert.Contains("screen=Title,MenuBar music=", Game.Launch(1));
		Assert.Equal("not on screen: rate-yes", Game.Do("press rate-yes"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayNum"));
		Game.Do("press play");
		Game.Do("wait 1");
		Assert.Equal("not on screen: play", Game.Do("press play"));
		Assert.Equal("not on screen: home", Game.Do("press home"));
		Assert.Equal(SystemState.Play, CV.systemState);
		// The refused play and home presses neither restarted nor left the run, so the score kept
		// growing past 12 during the 1 s wait.
		Assert.True(CV.fscore > 12f);
		Assert.Contains("screen=PauseScreen,ScoreDisplay,Combo music=", Game.Do("press pause"));
	}

	[Fact]
	public void ScoreCapsAt9999999()
	{
		Game.Launch(1);
		Game.Do("press play");
		// A score above the cap is cut to 9999999 within the next 0.1 s of play.
		CV.fscore = 12000000f;
		Game.Do("wait 0.1");
		Assert.Equal(9999999f, CV.fscore);
	}
}
