/*
 * Builds the whole game scene from code in one pass of Build. It resets two building statics, then
 * creates inactive templates: effects, sounds, a pot, seven enemy kinds, a thrown star and a land
 * slice. Next come the live objects that reference them: the camera rig, sound manager, player and
 * attack sphere, spawners, two linked buildings, HUD, popups and backdrop layers. Last comes the
 * ConstVariable, which is handed the finished parts. Templates reach the game only through the
 * Prefab_ fields of live components. The helpers at the bottom read halfWidth and enemyLayer, so
 * Build sets both before calling any of them.
 */
using UnityEngine;

/// <summary>
/// The game's scene, built in code: the objects, components and inspector values a Unity scene
/// file held, with blank placeholder art and sound. Call it inside Host.LoadScene, which wakes the
/// objects only once everything is set; it can be called again after Host.Reset.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Screen width over height, which the layout treats as the x of the right screen edge. On a
	/// 1920 by 1080 screen it is about 1.778, so the player starts near -1.185 and the star spawner
	/// near 1.678.
	/// </summary>
	static float halfWidth;
	/// <summary>
	/// Layer index looked up once per Build and stamped on every enemy root, hit child, pot and
	/// star, so all enemy colliders share one layer.
	/// </summary>
	static int enemyLayer;

	public static void Build()
	{
		// A fresh process starts with these statics at zero; a reloaded scene must too.
		Building.buildingIndex = 0;
		Building.curResetPosX = 0f;

		// The float cast makes this a float division; with plain ints, 1920 / 1080 would truncate
		// to 1.
		halfWidth = (float)Screen.width / Screen.height;
		enemyLayer = LayerMask.NameToLayer("Enemy");

		// ---- Prefabs (inactive roots, never awakened; the pools instantiate copies) ----
		Transform blade = Effect("EffectBlade", "Effect", 5, 20f);
		// Each template is built once and the same Transform is given to every user. The surprise
		// mark goes to both scarecrows and the bomb, and the soul goes to the pot and both
		// scarecrows.
		Transform surprise = Effect("EffectSurprise", "Effect", 8, 12f);
		Transform soul = Effect("BurningSoul", "Effect", 10, 12f);
		Transform slashSound = Sound("SoundSlashEnemy", 0.4f);
		// Six separate piece templates, DiePiece0 to DiePiece5, each an 8-frame clip at 12 fps in
		// pool DiePiece. The whole array goes to both scarecrows.
		var pieces = new Transform[6];
		for (int i = 0; i < pieces.Length; i++)
			pieces[i] = Effect("DiePiece" + i, "DiePiece", 8, 12f);

		// The hit effect skips the Effect helper: it is one still sprite with EffectHitSprite set
		// to pool Effect, and it has no animation clip.
		GameObject hitGo = Prefab("EffectHit");
		hitGo.AddComponent<tk2dSprite>().spriteNames = new[] { "EffectHit" };
		hitGo.AddComponent<EffectHitSprite>().PoolName = "Effect";

		GameObject plusGo = Prefab("EffectPlusScore");
		var plus = plusGo.AddComponent<EffectPlusScore>();
		// Five digits sit 0.1 apart, going left from the origin, so the ones digit is at x 0 and
		// the fifth at -0.4. The plus sign at -0.5 lands just left of the widest number.
		plus.NumbersSprite = Digits(plusGo.transform, "Number_", 5, 0.1f);
		plus.Plus = Sprite("Plus", plusGo.transform, new Vector3(-0.5f, 0f, 0f), "Plus");

		GameObject potGo = Prefab("Pot");
		potGo.tag = "Pot";
		potGo.layer = enemyLayer;
		// Anim fills spriteNames in this same clip order: the two idle loops first, then their two
		// break clips.
		Anim(potGo, Loop("Pot0", 4, 8f), Loop("Pot1", 4, 8f), Once("Pot0_Break", 6, 15f), Once("Pot1_Break", 6, 15f));
		// A centre of 0.07 with height 0.14 spans y 0 to 0.14, so the box rests on the pot's
		// origin.
		Box(potGo, 0.07f, 0.14f, 0.14f, true);
		var pot = potGo.AddComponent<Pot>();
		pot.Prefab_BreakPot = Sound("SoundBreakPot", 0.5f);
		pot.Prefab_BurningSoul = soul;

		// Slot order is fixed: 0 red scarecrow, 1 blue scarecrow, 2 warrior, 3 mage, 4 worker, 5
		// bird, 6 bomb. The tests pick enemies by these indexes through Prefab_Enemies.
		var enemies = new Transform[7];
		for (int c = 0; c < 2; c++)
		{
			// Index 0 is the red scarecrow and 1 the blue; the same c becomes both enemyColorIndex
			// and the slot in enemies.
			GameObject go = Enemy(c == 0 ? "ScarecrowRed" : "ScarecrowBlue",
				Loop("Idle"), Loop("Jump"), Loop("Fall"), Once("In", 6, 12f), Once("Land", 4, 12f));
			var e = go.AddComponent<EnemyScarecrow>();
			e.enemyColorIndex = c;
			e.animEnemy = go.GetComponent<tk2dAnimatedSprite>();
			// A tagged child box 0.26 by 0.32, centred 0.15 up. It is slightly larger than the 0.2
			// by 0.3 body box that Enemy put on the root.
			e.colAttacked = Hit(go, "EnemyScarecrow", 0.15f, 0.26f, 0.32f);
			// Marker at 0.15, the vertical middle of the body box.
			e.Center = Obj("Center", go.transform, 0f, 0.15f).transform;
			// Two ground rays, 0.06 left and 0.06 right of centre.
			e.RayToGround1 = Ray(go, 1);
			e.RayToGround2 = Ray(go, 2);
			e.Prefab_EffectSurprise = surprise;
			e.Prefab_BurningSoul = soul;
			e.Prefab_SoundSlashEnemy = slashSound;
			e.Prefab_DiePieces = pieces;
			enemies[c] = go.transform;
		}

		// Enemy returns the root object, so the behaviour is added straight to it and its sprite
		// is fetched back from the same object. The warrior, mage and worker then get the same two
		// rays as the scarecrows.
		var warrior = Enemy("Warrior", Loop("Warrior_Idle"), Loop("Warrior_Run"), Once("Warrior_Die", 6, 12f)).AddComponent<EnemyWarrior>();
		warrior.animEnemy = warrior.GetComponent<tk2dAnimatedSprite>();
		warrior.RayToGround1 = Ray(warrior.gameObject, 1);
		warrior.RayToGround2 = Ray(warrior.gameObject, 2);
		enemies[2] = warrior.transform;

		var mage = Enemy("Mage", Loop("Mage_Idle"), Once("Mage_Attack", 8, 12f), Once("Mage_Die", 6, 12f)).AddComponent<EnemyMage>();
		mage.animEnemy = mage.GetComponent<tk2dAnimatedSprite>();
		mage.RayToGround1 = Ray(mage.gameObject, 1);
		mage.RayToGround2 = Ray(mage.gameObject, 2);
		enemies[3] = mage.transform;

		var worker = Enemy("Worker", Loop("Worker_Idle"), Loop("Worker_Work"), Once("Worker_Die", 6, 12f)).AddComponent<EnemyWorker>();
		worker.animEnemy = worker.GetComponent<tk2dAnimatedSprite>();
		worker.RayToGround1 = Ray(worker.gameObject, 1);
		worker.RayToGround2 = Ray(worker.gameObject, 2);
		enemies[4] = worker.transform;

		// The bird's Idle clip takes Loop's defaults; only Fly is set to 4 frames at 15 fps.
		GameObject birdGo = Enemy("Bird", Loop("Idle"), Loop("Fly", 4, 15f));
		var bird = birdGo.AddComponent<Bird>();
		// The source itself gets no clip; the flap and cry clips are handed over as an array
		// instead.
		bird.audioSrc = birdGo.AddComponent<AudioSource>();
		bird.audioClips = new[] { new AudioClip("bird_flap", 0.3f), new AudioClip("bird_cry", 0.6f) };
		enemies[5] = birdGo.transform;

		// The bomb has one looping clip and no ground rays. Its explosion template is built
		// inline, and nothing else here references it.
		var bomb = Enemy("Bomb", Loop("Bomb_Light", 2, 10f)).AddComponent<Bomb>();
		bomb.Prefab_EffectSurprise = surprise;
		bomb.Prefab_EffectBomb = Effect("EffectBomb", "Effect", 8, 15f);
		enemies[6] = bomb.transform;

		// The star is built by hand rather than through Enemy. It shares the enemy layer, but has
		// its own 0.12 square box centred on the origin and a 0.16 square hit child.
		GameObject starGo = Prefab("Shuriken");
		starGo.layer = enemyLayer;
		Anim(starGo, Loop("Shuriken_Warning1", 2, 8f), Once("Shuriken_Warning2", 6, 12f), Loop("Shuriken_Rotate", 4, 20f));
		Box(starGo, 0f, 0.12f, 0.12f, true);
		var star = starGo.AddComponent<Shuriken>();
		star.colAttacked = Hit(starGo, "Shuriken", 0f, 0.16f, 0.16f);
		// Two separate sources on one object. Only AsRotate gets a clip; the hit-out sound comes
		// as the ClipsHitOut array.
		star.AsHitOut = starGo.AddComponent<AudioSource>();
		star.AsRotate = starGo.AddComponent<AudioSource>();
		star.AsRotate.clip = new AudioClip("shuriken_rotate", 0.5f);
		star.ClipsHitOut = new[] { new AudioClip("shuriken_hitout", 0.4f) };
		star.Effect_HitOutShuriken = Effect("EffectHitOutShuriken", "Effect", 6, 15f);

		GameObject sliceGo = Prefab("LandSlice");
		var slice = sliceGo.AddComponent<tk2dSprite>();
		// Left end, right end and four middle variants of one land slice.
		slice.spriteNames = new[] { "LandLeft_0", "LandRight_0", "LandMiddle_0", "LandMiddle_1", "LandMiddle_2", "LandMiddle_3" };
		// Each slice is 0.5 wide. The tests expect two slices in pool Land per unit of building
		// width, which matches this.
		slice.size = new Vector3(0.5f, 1.6f, 0f);

		// ---- Engine-side objects whose Start ConstVariable's Start relies on ----
		var rig = Obj("CameraRig", null, 0f, 0.5f, -10f);
		// The camera is a child at the rig's origin, so it sits at the rig's y 0.5 and z -10.
		// CameraQuake lives on the camera and is passed to both buildings.
		var camGo = Obj("Main Camera", rig.transform);
		camGo.tag = "MainCamera";
		camGo.AddComponent<Camera>();
		var quake = camGo.AddComponent<CameraQuake>();

		var smGo = Obj("SoundManager", null);
		// One AudioSource per name, added in this order, each with a 0.5 s clip of the same name.
		// All are added before the SoundManager component itself.
		string[] sources = { "Slash", "BGM", "Jump", "Surprise", "BloodOn", "Attacked", "PlayOneShot", "ComboOn",
			"ShurikenBeep", "GameOver", "Rollpaper", "PlayButton", "BloodOn2", "MiddleScore", "SatgatIn" };
		foreach (string s in sources)
			smGo.AddComponent<AudioSource>().clip = new AudioClip(s, 0.5f);
		var sm = smGo.AddComponent<SoundManager>();
		// Clips names them prefix_index, so these are slash_0 to slash_2 at 0.3 s each.
		sm.SlashClips = Clips("slash", 3, 0.3f);
		sm.JumpClips = Clips("jump", 2, 0.3f);
		sm.SurpriseClips = Clips("surprise", 2, 0.5f);
		sm.clipStartEffect = new AudioClip("start_effect", 1.5f);
		// Two background tracks, 90 s and 100 s long.
		sm.clipsBgm = new[] { new AudioClip("bgm_0", 90f), new AudioClip("bgm_1", 100f) };

		var fps = Obj("SetTargetFrameRate", null).AddComponent<SetTargetFrameRate>();
		// A target of 60 frames per second, the same rate the tests assume when they turn seconds
		// into frames.
		fps.IsSetTargetFrameRate = true;
		fps.TargetFrameRate = 60;
		Obj("RevmobManager", null).AddComponent<RevmobManager>();

		// Player x is two thirds of the way from centre to the left edge: -1.778 * 2 / 3 is about
		// -1.185 on a 16:9 screen. The tests expect the player back at y 0.2 after a jump.
		var playerGo = Obj("Player", null, -halfWidth * 2f / 3f, 0.2f);
		var player = playerGo.AddComponent<RunnerPlayer>();
		player.animPlayer = Anim(playerGo, Loop("Idle", 8, 10f), Loop("Run", 8, 15f), Once("Jump", 6, 12f));
		// The attack sphere is a child placed 0.12 right of and 0.12 above the player's origin.
		var sphereGo = Obj("AttackTriggerSphere", playerGo.transform, 0.12f, 0.12f);
		sphereGo.layer = LayerMask.NameToLayer("PlayerAttack");
		var sphere = sphereGo.AddComponent<SphereCollider>();
		// A 0.3 radius trigger on layer PlayerAttack.
		sphere.radius = 0.3f;
		sphere.isTrigger = true;
		Anim(sphereGo, Loop("AttackSphere", 4, 12f));
		var attack = sphereGo.AddComponent<AttackTriggerSphere>();
		attack.Prefab_EffectBlade = blade;
		attack.Prefab_EffectPlusScore = plusGo.transform;
		attack.bloodyColor = new Color(1f, 0.2f, 0.2f, 1f);

		// The spawner gets the same blade and score pop-up templates as the sphere, plus the pot
		// and all seven enemies.
		var spawner = Obj("ObjectSpawner", null).AddComponent<ObjectSpawner>();
		spawner.Prefab_EffectBlade = blade;
		spawner.Prefab_EffectHit = hitGo.transform;
		spawner.Prefab_EffectPlusScore = plusGo.transform;
		spawner.Prefab_Pot = potGo.transform;
		spawner.Prefab_Enemies = enemies;

		// Placed 0.1 inside the right edge; the star template it gets is the hand-built one above.
		Obj("ShurikenSpawner", null, halfWidth - 0.1f, 0f, 0f).AddComponent<ShurikenSpawner>().Prefab_Shuriken = starGo.transform;

		// The first building must start before the second, which is placed after it.
		Building seq1 = NewBuilding("Building1", sliceGo.transform, player, quake);
		Building seq2 = NewBuilding("Building2", sliceGo.transform, player, quake);
		// Each building holds the other. The tests check that a rebuilt building lands at the
		// other's x, plus the other's width, plus a gap.
		seq1.otherBuildingScript = seq2;
		seq2.otherBuildingScript = seq1;
		// The sphere gets both buildings' sprite roots, in seq1, seq2 order.
		attack.transLandSpriteRoots = new[] { seq1.transSpritesRoot, seq2.transSpritesRoot };

		// ---- HUD and popups; a HUD element's home is its local zero, off screen is x = -10000 ----
		Transform ui = Obj("UI", null, 0f, 0.5f, -5f).transform;
		Transform title = Hud("Title", ui, 0f, "Title");
		Transform menubar = Hud("MenuBar", ui, 0f, "PlayButton", "CreditButton", "FacebookButton", "TwitterButton",
			"SoundButton", "MusicButton", "BgmButton", "MusicPauseButton");
		Transform pauseButton = Hud("PauseButton", ui, -10000f, "PauseButton");
		Transform pauseScreen = Hud("PauseScreen", ui, -10000f, "PauseScreen");
		Transform pauseScreenBack = Hud("PauseScreenBack", ui, 0f, "PauseScreenBack");
		// The pause screen is both moved off and deactivated; its backing sits at home but also
		// starts inactive.
		pauseScreen.gameObject.active = false;
		pauseScreenBack.gameObject.active = false;
		Transform scoreDisplay = Hud("ScoreDisplay", ui, -10000f, "ScoreLabel");
		Transform gauge = Hud("Gauge", ui, -10000f, "GaugeBack", "GaugeBar");
		Transform bloodyTimer = Hud("BloodyTimer", ui, -10000f, "BloodyTimer");
		// Combo has no sprites of its own; it only parents the combo display below.
		Transform combo = Hud("Combo", ui, -10000f);

		var comboGo = Obj("ComboDisplay", combo, 0.9f, 0.7f);
		var comboDisplay = comboGo.AddComponent<ComboDisplay>();
		// Four combo digits 0.1 apart; the label sits 0.15 to the right of the ones digit.
		comboDisplay.NumbersSprite = Digits(comboGo.transform, "NumberYellow_", 4, 0.1f);
		comboDisplay.animCombo = Anim(Obj("ComboLabel", comboGo.transform, 0.15f, 0f), Once("Combo", 6, 15f));

		var border = Obj("EffectBorder", ui).AddComponent<EffectBorder>();
		border.sprites = new[] { Sprite("BorderLeft", border.transform, "BorderLeft"), Sprite("BorderRight", border.transform, "BorderRight") };
		// Both border sprites start with Color.clear.
		foreach (tk2dSprite s in border.sprites)
			s.color = Color.clear;
		attack.scriptEffectBorder = border;

		var white = Obj("WhiteScreenEffect", ui).AddComponent<WhiteScreenEffect>();
		white.sprite = Sprite("WhiteScreen", white.transform, "WhiteScreen");
		// The effect object stays active while only its sprite child is switched off; the tap
		// prompt below follows the same pattern.
		white.sprite.gameObject.active = false;

		var fadeOut = Obj("FadeOutButton", ui, 0f, -0.6f).AddComponent<FadeOutButton>();
		fadeOut.sprite = Sprite("TapToJump", fadeOut.transform, "TapToJump");
		fadeOut.sprite.gameObject.active = false;

		var credit = Obj("PopUpCredit", ui, -10000f).AddComponent<PopUpCredit>();
		// Paper gives each popup the same three clips: a 6-frame Open, a 1-frame Opened hold and a
		// 6-frame Close.
		credit.anim = Paper(credit.gameObject);
		credit.sprite = Sprite("CreditText", credit.transform, "CreditText");

		var quit = Obj("PopUpQuit", ui, -10000f).AddComponent<PopUpQuit>();
		quit.anim = Paper(quit.gameObject);
		quit.sprite = Sprite("QuitText", quit.transform, "QuitText");
		// Both buttons start 10000 to the left, off screen, like the popups themselves.
		quit.transNoButton = Button("NoButton", quit.transform);
		quit.transYesButton = Button("YesButton", quit.transform);

		var rating = Obj("PopUpRating", ui, -10000f).AddComponent<PopUpRating>();
		rating.anim = Paper(rating.gameObject);
		rating.sprite = Sprite("RatingText", rating.transform, "RatingText");
		rating.transNoButton = Button("NoButton", rating.transform);
		rating.transYesButton = Button("YesButton", rating.transform);

		// Active at load, so ConstVariable.Awake finds all its children; shown by moving it in.
		var gameOver = Obj("PopUpGameOver", ui, -10000f).AddComponent<PopUpGameOver>();
		Sprite("GameOverBack", gameOver.transform, "GameOverBack");
		// Score and high score counters sit 0.1 above and 0.1 below the popup's origin, each with
		// seven digits 0.08 wide.
		gameOver.scriptScore = Counter("Score", gameOver.transform, 0.1f);
		gameOver.scriptHighScore = Counter("HighScore", gameOver.transform, -0.1f);
		// All four buttons are placed at the same spot, 0.4 below the origin.
		foreach (string b in new[] { "HomeButton", "FacebookButton", "TwitterButton", "LeaderboardButton" })
			Sprite(b, gameOver.transform, new Vector3(0f, -0.4f, 0f), b);

		Obj("StartProducing", null).AddComponent<StartProducing>();

		// ---- Backdrop; every BG prefab goes through pool "BG" ----
		Transform bg = Obj("Background", null).transform;
		// Backdrop layers are ordered by z: sky 9, mountains 8, lower ground 7, far objects 6,
		// clouds 5, trees 4, buds 3. Front objects sit at -1, ahead of the world at z 0.
		var full = Obj("BGLayerFull", bg, 0f, 0.5f, 9f);
		full.AddComponent<BGLayerFull>().relativeSpeed = 0.05f;
		Sprite("Sky0", full.transform, "Sky");
		Sprite("Sky1", full.transform, new Vector3(3.5625f, 0f, 0f), "Sky");
		var vertical = Obj("BGLayerVerticalMove", bg, 0f, 0.3f, 8f);
		vertical.AddComponent<BGLayerVerticalMove>().RelativePosY = 0.5f;
		Sprite("Mountains", vertical.transform, "Mountains");
		var lower = Obj("BgLower", bg, 0f, -0.7f, 7f);
		// BgLower gets a Renderer with a new Material rather than a sprite.
		lower.AddComponent<Renderer>().material = new Material();
		lower.AddComponent<BgLower>();

		GameObject farAnimGo = Prefab("FarAnimated");
		// Anim returns the animated sprite, so its size is set in the same statement.
		Anim(farAnimGo, Loop("FarAnim_0"), Loop("FarAnim_1")).size = new Vector3(0.6f, 0.6f, 0f);
		var farAnim = farAnimGo.AddComponent<BgAnimatedObject>();
		farAnim.AnimNamePrefix = "FarAnim_";
		// MaxIndex 1 matches the two clips, FarAnim_0 and FarAnim_1.
		farAnim.MaxIndex = 1;
		farAnim.relativeSpeed = 0.2f;
		// Spawn and basis points 0.5 beyond the right and left screen edges.
		float right = halfWidth + 0.5f, left = -halfWidth - 0.5f;
		// Far objects spawn at the right point (y -0.1, z 6) and chain from a basis at the left
		// point. Gaps run 0.4 to 1.5 and heights 0 to 0.1. The two templates are a still sprite
		// named Far_0 to Far_2 and the animated one above.
		Manager("BGFar", bg, right, -0.1f, 6f, left, 0.4f, 1.5f, 0f, 0.1f, BgSprite("FarObject", "Far_", 2, 0.6f, 0.2f), farAnimGo.transform);

		GameObject cloudGo = Prefab("Cloud");
		var cloudSprite = cloudGo.AddComponent<tk2dSprite>();
		// Cloud_0 to Cloud_2, which is why MaxIndex is 2.
		cloudSprite.spriteNames = Names("Cloud_", 3);
		cloudSprite.size = new Vector3(0.5f, 0.2f, 0f);
		var cloud = cloudGo.AddComponent<BgCloud>();
		cloud.SpriteNamePrefix = "Cloud_";
		cloud.MaxIndex = 2;
		cloud.AbsSpeed = 0.03f;
		cloud.relativeSpeed = 0.1f;
		// Clouds use the same manager with gaps of 0.8 to 1.6 and heights of 0 to 0.3, and are
		// marked with IsCloud.
		Manager("BGClouds", bg, right, 0.9f, 5f, left, 0.8f, 1.6f, 0f, 0.3f, cloudGo.transform).IsCloud = true;

		GameObject frontGo = Prefab("FrontObject");
		frontGo.AddComponent<tk2dSprite>().spriteNames = new[] { "BgFront0", "BgFront1" };
		frontGo.AddComponent<BGObjectFront>();
		// Front objects spawn further out, at halfWidth + 3.5, with the basis at halfWidth - 2.51.
		// They sit at z -1, with wide gaps of 3 to 6 and heights of -0.2 to 0.2.
		Manager("BGFront", bg, halfWidth + 3.5f, -0.3f, -1f, halfWidth - 2.51f, 3f, 6f, -0.2f, 0.2f, frontGo.transform).IsBgFront = true;

		// Trees use their own manager with a single gap range of 1 to 2 rather than per-prefab
		// arrays.
		var trees = Obj("BgTreeManager", bg, right, -0.1f, 4f).AddComponent<BgTreeManager>();
		trees.Prefab_BgObject = new[] { BgSprite("TreeA", "TreeA_", 1, 0.8f, 0.5f), BgSprite("TreeB", "TreeB_", 1, 0.8f, 0.5f) };
		trees.transBasis = Obj("BgTreeBasis", trees.transform).transform;
		trees.minGap = 1f;
		trees.maxGap = 2f;
		// Buds only get templates: 0.3-wide squares at relative speed 0.6, each with one name,
		// index 0.
		var buds = Obj("BgTreeBudSpawner", bg, right, 0f, 3.5f).AddComponent<BgTreeBudSpawner>();
		buds.Prefab_BgBud = new[] { BgSprite("BudA", "BudA_", 1, 0.3f, 0.6f), BgSprite("BudB", "BudB_", 1, 0.3f, 0.6f) };

		// ---- Last, so its Start finds SoundManager, the player, the sphere and the spawner started ----
		var cv = Obj("ConstVariable", null).AddComponent<ConstVariable>();
		// Every reference ConstVariable takes is set here, before the scene wakes. The player,
		// buildings and popups go in as component scripts, and the HUD pieces as transforms.
		cv.playerScript = player;
		cv.seq1Script = seq1;
		cv.seq2Script = seq2;
		cv.title = title;
		cv.menubar = menubar;
		cv.pauseButton = pauseButton;
		cv.pauseScreen = pauseScreen;
		cv.pauseScreenBack = pauseScreenBack;
		cv.scoreDisplay = scoreDisplay;
		cv.gauge = gauge;
		cv.bloodyTimer = bloodyTimer;
		cv.combo = combo;
		cv.goPopup = gameOver.transform;
		cv.scriptFadeOutButton = fadeOut;
		cv.scriptBgTreeManager = trees;
		cv.scriptRating = rating;
		cv.scriptCredit = credit;
		cv.scriptQuit = quit;
		cv.scriptGameOver = gameOver;
	}

	// ---- Helpers ----

	static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = new GameObject(name);
		// With no parent the object stays at the root. The coordinates are always set as the local
		// position, after any parenting.
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A template root, switched inactive right after creation and never switched on here. Effect,
	/// Sound, Enemy and BgSprite all start from it.
	/// </summary>
	static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		go.active = false;
		return go;
	}

	/// <summary>
	/// Names("Far_", 3) gives Far_0, Far_1 and Far_2; a count of 0 gives an empty array.
	/// </summary>
	static string[] Names(string prefix, int count)
	{
		var names = new string[count];
		for (int i = 0; i < count; i++)
			names[i] = prefix + i;
		return names;
	}

	/// <summary>
	/// Shorthand for a sprite at the parent's origin.
	/// </summary>
	static tk2dSprite Sprite(string name, Transform parent, params string[] names)
	{
		return Sprite(name, parent, Vector3.zero, names);
	}

	static tk2dSprite Sprite(string name, Transform parent, Vector3 localPosition, params string[] names)
	{
		var s = Obj(name, parent, localPosition.x, localPosition.y, localPosition.z).AddComponent<tk2dSprite>();
		// The params array is stored as given, not copied, so every sprite built from one array
		// shares it.
		s.spriteNames = names;
		return s;
	}

	/// <summary>
	/// The last constructor argument marks a looping clip; Once passes false and has no defaults.
	/// </summary>
	static tk2dClip Loop(string name, int frames = 8, float fps = 12f) { return new tk2dClip(name, frames, fps, true); }
	static tk2dClip Once(string name, int frames, float fps) { return new tk2dClip(name, frames, fps, false); }

	/// <summary>
	/// Each clip's name doubles as the sprite name at the same index. The returned sprite lets
	/// callers keep it or set its size.
	/// </summary>
	static tk2dAnimatedSprite Anim(GameObject go, params tk2dClip[] clips)
	{
		var a = go.AddComponent<tk2dAnimatedSprite>();
		a.clips = clips;
		a.spriteNames = new string[clips.Length];
		for (int i = 0; i < clips.Length; i++)
			a.spriteNames[i] = clips[i].name;
		return a;
	}

	static tk2dAnimatedSprite Paper(GameObject go)
	{
		return Anim(go, Once("Open", 6, 12f), Once("Opened", 1, 12f), Once("Close", 6, 12f));
	}

	/// <summary>
	/// Unlike Names, these get an underscore: Clips("jump", 2, 0.3f) gives jump_0 and jump_1, each
	/// 0.3 s long.
	/// </summary>
	static AudioClip[] Clips(string prefix, int count, float length)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = new AudioClip(prefix + "_" + i, length);
		return clips;
	}

	/// <summary>
	/// The depth is fixed at 0.2 and only y can be offset. For example, centre 0.15 with height 0.3
	/// spans y 0 to 0.3.
	/// </summary>
	static BoxCollider Box(GameObject go, float centerY, float width, float height, bool trigger)
	{
		var box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, centerY, 0f);
		box.size = new Vector3(width, height, 0.2f);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>An animated effect that returns itself to its pool when its clip ends.</summary>
	static Transform Effect(string name, string pool, int frames, float fps)
	{
		GameObject go = Prefab(name);
		// The single clip is named after the template itself, so its sprite name matches as well.
		Anim(go, Once(name, frames, fps));
		go.AddComponent<SelfDespawnOnAnimComplete>().PoolName = pool;
		return go.transform;
	}

	/// <summary>A sound that plays when spawned and returns itself to pool "Sound".</summary>
	static Transform Sound(string name, float length)
	{
		GameObject go = Prefab(name);
		// The clip takes the template's name and the given length.
		go.AddComponent<AudioSource>().clip = new AudioClip(name, length);
		go.AddComponent<SoundStep>();
		return go.transform;
	}

	/// <summary>An enemy prefab root: layer Enemy, animated sprite and body collider.</summary>
	static GameObject Enemy(string name, params tk2dClip[] clips)
	{
		GameObject go = Prefab(name);
		go.layer = enemyLayer;
		Anim(go, clips);
		// A body box 0.2 wide and 0.3 tall, from the feet at y 0 up to 0.3.
		Box(go, 0.15f, 0.2f, 0.3f, true);
		return go;
	}

	/// <summary>The tagged child collider the attack sphere strikes.</summary>
	static Collider Hit(GameObject root, string tag, float centerY, float width, float height)
	{
		var go = Obj("Hit", root.transform);
		// The tag is whatever the caller passes, such as EnemyScarecrow or Shuriken.
		go.tag = tag;
		go.layer = enemyLayer;
		return Box(go, centerY, width, height, true);
	}

	/// <summary>A ground ray start 0.3 above the feet, so a 1-unit ray reaches the ground.</summary>
	static Transform Ray(GameObject go, int i)
	{
		// Ray 1 sits 0.06 left of centre; any other index goes 0.06 right.
		return Obj("RayToGround" + i, go.transform, i == 1 ? -0.06f : 0.06f, 0.3f).transform;
	}

	static tk2dSprite[] Digits(Transform parent, string prefix, int count, float width)
	{
		// Every place gets all ten names, prefix0 to prefix9; the tests read the shown one through
		// spriteId.
		string[] names = Names(prefix, 10);
		var digits = new tk2dSprite[count];
		for (int i = 0; i < count; i++)
		{
			// Place i sits i widths left of the origin, so Digit0 is the ones place. With width
			// 0.1, Digit0 is at 0 and Digit3 at -0.3; all places share one names array.
			digits[i] = Sprite("Digit" + i, parent, new Vector3(-i * width, 0f, 0f), names);
			// Height is 1.4 times width, so a 0.1-wide digit is 0.14 tall.
			digits[i].size = new Vector3(width, width * 1.4f, 0f);
		}
		return digits;
	}

	static ScoreGameOver Counter(string name, Transform parent, float y)
	{
		// Seven digits 0.08 wide, starting at x 0.3, reach left to 0.3 - 6 * 0.08 = -0.18.
		var counter = Obj(name, parent, 0.3f, y).AddComponent<ScoreGameOver>();
		counter.NumbersSprite = Digits(counter.transform, "Score_", 7, 0.08f);
		counter.SpriteNamePrefix = "Score_";
		return counter;
	}

	static Transform Hud(string name, Transform parent, float x, params string[] sprites)
	{
		// Each sprite becomes a child named after its sprite; with no sprites, the result is an
		// empty holder.
		Transform t = Obj(name, parent, x).transform;
		foreach (string s in sprites)
			Sprite(s, t, s);
		return t;
	}

	static Transform Button(string name, Transform parent)
	{
		// A button is a sprite named after itself, starting 10000 to the left.
		return Sprite(name, parent, new Vector3(-10000f, 0f, 0f), name).transform;
	}

	static Building NewBuilding(string name, Transform slice, RunnerPlayer player, CameraQuake quake)
	{
		var go = Obj(name, null);
		// Layer Land, a BoxCollider at default settings, and a child named name + Sprites that
		// serves as the sprite root.
		go.layer = LayerMask.NameToLayer("Land");
		go.AddComponent<BoxCollider>();
		var b = go.AddComponent<Building>();
		b.Prefab_Sprite = slice;
		b.transSpritesRoot = Obj(name + "Sprites", go.transform).transform;
		b.playerScript = player;
		b.cameraquakeScript = quake;
		return b;
	}

	static Transform BgSprite(string name, string prefix, int maxIndex, float width, float relativeSpeed)
	{
		GameObject go = Prefab(name);
		var s = go.AddComponent<tk2dSprite>();
		// maxIndex is the last index, so there are maxIndex + 1 names: 2 gives prefix0, prefix1
		// and prefix2.
		s.spriteNames = Names(prefix, maxIndex + 1);
		// Square: width by width.
		s.size = new Vector3(width, width, 0f);
		var o = go.AddComponent<BGObject>();
		o.SpriteNamePrefix = prefix;
		o.MaxIndex = maxIndex;
		o.relativeSpeed = relativeSpeed;
		return go.transform;
	}

	static float[] Fill(int n, float v)
	{
		// Fill(2, 0.4f) gives { 0.4, 0.4 }; n of 0 gives an empty array.
		var a = new float[n];
		for (int i = 0; i < n; i++)
			a[i] = v;
		return a;
	}

	/// <summary>A spawner of BG objects at x, chaining them from a basis at basisX.</summary>
	static BGObjectManager Manager(string name, Transform parent, float x, float y, float z, float basisX,
		float minGap, float maxGap, float minY, float maxY, params Transform[] prefabs)
	{
		var m = Obj(name, parent, x, y, z).AddComponent<BGObjectManager>();
		// Every prefab gets the same gap and height ranges, one array entry per prefab.
		m.Prefab_BgObject = prefabs;
		m.minGap = Fill(prefabs.Length, minGap);
		m.maxGap = Fill(prefabs.Length, maxGap);
		m.minY = Fill(prefabs.Length, minY);
		m.maxY = Fill(prefabs.Length, maxY);
		m.transBasis = Obj(name + "Basis", m.transform).transform;
		// The basis is placed by world position, so basisX is a screen x wherever the manager is;
		// its y and z match the manager's.
		m.transBasis.position = new Vector3(basisX, y, z);
		return m;
	}
}
