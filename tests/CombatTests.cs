/*
 * Plays the scene in small steps and checks its rooftop, enemy and combat rules. Each test calls
 * Game.Launch, drives time with Host.Frame, Host.Run and Game.Do commands such as press play, wait
 * and tap, then asserts on positions, clips, colours, pool counts, sounds and score. The static
 * shortcuts read the scene's singletons afresh on every use. Ready gives a launched scene after a
 * wait and a spawner Init. Spawn drops templates straight into pool Pool, bypassing the spawners,
 * and Watch records when hidden enemies show and what they play. Seconds are turned into frames at
 * 60 per second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rooftops, slashes, enemies, thrown stars and combos, played through the scene.</summary>
public class CombatTests
{
	/// <summary>
	/// Expression-bodied, so each read goes back to the singleton instead of keeping one from an
	/// earlier launch.
	/// </summary>
	static ConstVariable CV => ConstVariable.CV;
	static SoundManager SM => SoundManager.SM;
	static float Hw => ConstVariable.halfWidth;
	static Vector3 Player => RunnerPlayer.RP.transform.position;
	static Vector3 Sphere => AttackTriggerSphere.st.transform.position;
	/// <summary>
	/// The first building's transform, used as the roof that enemies are parented to.
	/// </summary>
	static Transform Roof => CV.seq1Script.trans;
	/// <summary>
	/// Indexes the spawner's enemy array: 0 and 1 scarecrows, 2 warrior, 3 mage, 4 worker, 5 bird,
	/// 6 bomb.
	/// </summary>
	static Transform Enemy(int i) => ObjectSpawner.OS.Prefab_Enemies[i];

	/// <summary>A launch with the attack sphere grown in and no pots or enemies about.</summary>
	static void Ready()
	{
		Game.Launch(1);
		Game.Do("wait 1");
		ObjectSpawner.OS.Init();
	}

	static Transform Spawn(Transform prefab, float x, float y, Transform parent = null)
	{
		// Spawns into pool Pool at the given x and y with z 0, and parents the result only when a
		// parent is given.
		Transform t = PoolManager.Pools["Pool"].Spawn(prefab, new Vector3(x, y, 0f), Quaternion.identity);
		if (parent != null) t.parent = parent;
		return t;
	}

	static tk2dAnimatedSprite Anim(Transform t) => t.GetComponent<tk2dAnimatedSprite>();
	/// <summary>
	/// Null when no clip is current.
	/// </summary>
	static string Clip(Transform t) => Anim(t).CurrentClip?.name;
	/// <summary>
	/// Counts by object name, so it relies on spawned copies carrying their templates' names.
	/// </summary>
	static int Count(string pool, string name) => PoolManager.Pools[pool].spawned.Count(t => t.name == name);

	/// <summary>The number the newest score pop-up shows.</summary>
	static string PlusShown()
	{
		var e = PoolManager.Pools["Effect"].spawned.Last(t => t.name == "EffectPlusScore").GetComponent<EffectPlusScore>();
		// NumbersSprite is ones-first, so reversing it puts the highest place first. Hidden places
		// have alpha 0 and are dropped, and Substring(7) strips Number_ to leave the digit. Places
		// showing 0, 0 and 2 read back as 200.
		return string.Concat(e.NumbersSprite.Reverse().Where(s => s.color.a > 0f).Select(s => s.spriteNames[s.spriteId].Substring(7)));
	}

	/// <summary>
	/// Ones first, unlike PlusShown: a combo of 125 gives NumberYellow_5, NumberYellow_2,
	/// NumberYellow_1.
	/// </summary>
	static string[] ComboDigits() => ComboDisplay.CD.NumbersSprite.Where(s => s.gameObject.active).Select(s => s.spriteNames[s.spriteId]).ToArray();

	/// <summary>Runs frames, noting for each one where it first showed, the sounds then, and each clip it played after.</summary>
	static (Vector3 at, Transform parent, string sounds, string clips)[] Watch(Transform[] es, float seconds)
	{
		// A null clips entry means that enemy has not shown yet.
		var seen = new (Vector3 at, Transform parent, string sounds, string clips)[es.Length];
		for (int f = 0; f < seconds * 60f; f++)
		{
			// Surprise marks are counted before the frame, so a new one appearing that frame shows
			// up as Mark.
			int marks = Count("Effect", "EffectSurprise");
			Host.Frame();
			string sounds = (SM.Surprise.isPlaying ? "Surprise " : "") + (SM.SatgatIn.isPlaying ? "SatgatIn " : "") + (Count("Effect", "EffectSurprise") > marks ? "Mark" : "");
			for (int i = 0; i < es.Length; i++)
			{
				// The first frame with any alpha records the position, parent and that frame's
				// sounds. It also sets clips to empty, so later clips append.
				if (seen[i].clips == null && Anim(es[i]).color.a > 0f) seen[i] = (es[i].position, es[i].parent, sounds, "");
				string c = Clip(es[i]);
				// A clip is appended only when it differs from the last one, so frames of Jump,
				// Jump, Fall give " Jump Fall", with a leading space.
				if (seen[i].clips != null && c != null && !seen[i].clips.EndsWith(c)) seen[i].clips += " " + c;
			}
		}
		return seen;
	}

	[Fact]
	public void RooftopsScrollAndAreRebuiltAhead()
	{
		Game.Launch(1);
		Building b1 = CV.seq1Script, b2 = CV.seq2Script;
		Game.Do("wait 1");
		// Before play, the first roof starts at the left screen edge.
		Assert.Equal(-Hw, b1.trans.position.x, 0.001f);
		Game.Do("press play");
		float x = b1.trans.position.x;
		Game.Do("wait 1");
		// One second of play moves it 1.8 to the left.
		Assert.Equal(x - 1.8f, b1.trans.position.x, 0.05f);
		// Runs for up to 600 frames, stopping once the roof's x is no longer negative.
		for (int f = 0; f < 600 && b1.trans.position.x < 0f; f++) Host.Frame();
		// Passed the left edge, it is rebuilt a gap after the other one, with its slices and a pot on top.
		Assert.Equal(b2.trans.position.x + b2.width + b1.leftGap, b1.trans.position.x, 0.001f);
		Assert.InRange(b1.leftGap, 0.49f, 0.81f);
		Assert.Contains(b1.width, new[] { 3f, 3.5f });
		Assert.NotEqual(b2.trans.position.y, b1.trans.position.y, 3);
		// Two slices per unit of width across both roofs: widths 3 and 3.5 give 13.
		Assert.Equal((int)((b1.width + b2.width) * 2f), PoolManager.Pools["Land"].spawned.Count);
		Transform[] onTop = PoolManager.Pools["Pool"].spawned.Where(t => t.parent == b1.trans).ToArray();
		Assert.All(onTop, t => Assert.InRange(t.position.x, b1.trans.position.x, b1.trans.position.x + b1.width));
		Transform pot = onTop.First(t => t.name == "Pot");
		Assert.Equal(b1.trans.position.y, pot.position.y, 0.001f);
		// The pot's offset from the roof is unchanged 0.3 s later, so it moves with the roof.
		x = pot.position.x - b1.trans.position.x;
		Game.Do("wait 0.3");
		Assert.Equal(x, pot.position.x - b1.trans.position.x, 0.001f);
	}

	[Fact]
	public void RebuiltRooftopsKeepTheGapWidthHeightAndCollapseRules()
	{
		Game.Launch(3);
		Building[] b = { CV.seq1Script, CV.seq2Script };
		int collapses = 0;
		float fastGap = 0f, minW = 9f, maxW = 0f;
		for (int i = 0; i < 120; i++)
		{
			// The first 60 rebuilds run at the start values; the last 60 run at speed 3 with
			// displacement 3000.
			bool fast = i >= 60;
			if (i == 60) { CV.RunningSpeed = 3f; CV.displacement = 3000f; }
			Building me = b[i % 2], other = b[1 - i % 2];
			Vector3 o = other.trans.position;
			int index = Building.buildingIndex;
			// Clearing pool Pool first leaves only what this rebuild puts on top.
			PoolManager.Pools["Pool"].DespawnAll();
			// Pushing the building far left makes the next frame rebuild it after the other one.
			me.trans.position = new Vector3(-50f, 0f, 0f);
			Host.Frame();
			// steps is the height difference in tenths: the other at 0.6 and this one at 0.3 gives
			// 3.
			float gap = me.leftGap, y = me.trans.position.y, steps = (o.y - y) * 10f;
			Assert.Equal(o.x + other.width + gap, me.trans.position.x, 0.001f);
			// Gaps in tenths from 0.5 to 0.45 * speed, times 1.25 from displacement 3000.
			Assert.InRange(gap, 0.49f, fast ? 1.69f : 0.81f);
			// The gap is a whole number of tenths.
			Assert.Equal(System.MathF.Round(gap * 10f), gap * 10f, 0.001f);
			// Heights in tenths from 0.1, climbs within reach and to 1.1 at most (but for the 0.1 step that
			// keeps two from being level).
			Assert.InRange(y, 0.099f, System.MathF.Max(1.101f, o.y + 0.101f));
			// A climb above the other roof stays under 0.9, or under 1.5 in the fast phase.
			Assert.True(y - o.y < (fast ? 1.501f : 0.901f));
			Assert.Equal(System.MathF.Round(steps), steps, 0.001f);
			// Zero steps would mean two level roofs, which must not happen.
			Assert.NotEqual(0f, System.MathF.Round(steps));
			// Widths are whole halves: 3 or 3.5 at first, 2 to 5.5 later.
			Assert.Equal(System.MathF.Round(me.width * 2f), me.width * 2f);
			Assert.InRange(me.width, fast ? 2f : 3f, fast ? 5.5f : 3.5f);
			if (fast) { fastGap = System.MathF.Max(fastGap, gap); minW = System.MathF.Min(minW, me.width); maxW = System.MathF.Max(maxW, me.width); }
			// Only every third may collapse, and a collapsing one carries its pot but no enemy.
			string[] names = PoolManager.Pools["Pool"].spawned.Where(t => t.parent == me.trans).Select(t => t.name).ToArray();
			if (me.isCollapse) { collapses++; Assert.Equal(0, index % 3); Assert.Equal(new[] { "Pot" }, names); }
			else Assert.Equal(2, names.Length);
		}
		Assert.True(collapses > 0);
		// The fast phase must actually reach a gap over 1.35, a width under 3 and a width over 4.
		Assert.True(fastGap > 1.35f && minW < 3f && maxW > 4f);
		// One that collapses sinks once the runner passes its left edge.
		Building c = b[0];
		// buildingIndex 3 makes index % 3 zero, and up to 100 rebuilds are tried until one
		// collapses.
		for (int k = 0; k < 100 && !c.isCollapse; k++) { Building.buildingIndex = 3; c.trans.position = new Vector3(-50f, 0f, 0f); Host.Frame(); }
		float top = c.trans.position.y;
		// Its left edge goes 0.5 behind the runner, at the same height.
		c.trans.position = new Vector3(Player.x - 0.5f, top, 0f);
		Host.Run(0.5f);
		Assert.True(c.trans.position.y < top - 0.1f);
	}

	[Fact]
	public void TapSlashesAndJumps()
	{
		Ready();
		// A red scarecrow directly below the sphere, on the roof.
		Transform crow = Spawn(Enemy(0), Sphere.x, Player.y, Roof);
		Host.Run(2f);
		// Before play it only idles.
		Assert.Equal("Idle", Clip(crow));
		Game.Do("press play");
		float y = Player.y, score = CV.fscore;
		Game.Do("tap");
		Host.Run(0.1f);
		// 0.1 s after the tap, the runner is more than 0.2 higher.
		Assert.True(Player.y > y + 0.2f);
		Assert.True(SM.Slash.isPlaying && SM.Jump.isPlaying && RunnerPlayer.RP.isComboOn);
		// The scarecrow is cut down: red, blade, hit, a soul, pieces, its sound and (30 + 10) * 5.
		Assert.True(crow.gameObject.active && Anim(crow).color.g < 1f);
		Assert.Equal(1, CV.comboNum);
		// The cut is worth (30 + 10) * 5 = 200; the range allows fscore up to 3 more.
		Assert.InRange(CV.fscore - score, 200f, 203f);
		Assert.Equal("200", PlusShown());
		// One each of blade, hit, soul and slash sound, plus two die pieces.
		Assert.Equal(new[] { 1, 1, 1, 1, 2 }, new[] { Count("Effect", "EffectBlade"), Count("Effect", "EffectHit"),
			Count("Effect", "BurningSoul"), Count("Sound", "SoundSlashEnemy"), PoolManager.Pools["DiePiece"].spawned.Count });
		// It drifts right and fades, and is gone 1 s after the cut.
		float x = crow.localPosition.x;
		Host.Run(0.3f);
		Assert.True(crow.localPosition.x > x + 0.1f && Anim(crow).color.a < 1f);
		Host.Run(0.7f);
		Assert.False(crow.gameObject.active);
	}

	[Fact]
	public void SlashesLastOneStepAndOnlyTheGroundedJump()
	{
		Ready();
		// Before play, a tap neither slashes nor starts a combo.
		Game.Do("tap");
		Assert.False(RunnerPlayer.RP.isComboOn || SM.Slash.isPlaying);
		Game.Do("press play");
		Game.Do("tap");
		Host.Run(0.1f);
		// A pot that comes after the slash step is not hit.
		Transform pot = Spawn(ObjectSpawner.OS.Prefab_Pot, Sphere.x, Sphere.y);
		// 0.4 s after the tap, the pot is still on a non-break clip.
		Host.Run(0.3f);
		Assert.StartsWith("Pot", Clip(pot));
		Assert.DoesNotContain("Break", Clip(pot));
		Assert.Equal(0, CV.comboNum);
		// A tap in the air slashes but does not jump again: the one jump is down in 1.13 s.
		Game.Do("tap");
		Assert.True(SM.Slash.isPlaying);
		Host.Run(0.8f);
		// 1.2 s after the jump, the runner is back at 0.2.
		Assert.Equal(0.2f, Player.y, 0.001f);
	}

	[Fact]
	public void AddScoreAddsTheComboTierAndDoublesInBloodyMode()
	{
		Game.Launch(1);
		// Without a combo the score is five times the base, so 30 gives 150.
		Assert.Equal(new[] { 150, 75, 250 }, new[] { CV.AddScore(30f), CV.AddScore(15f), CV.AddScore(50f) });
		RunnerPlayer.RP.isComboOn = true;
		// The bonus starts at 10 and rises by 10 every 30 combos, reaching 50 from 120 to 199 and
		// 60 from 200 on. A base of 15 at combo 45 would give (15 + 20) * 5 = 175.
		int[] combos = { 0, 29, 30, 59, 60, 89, 90, 119, 120, 199, 200, 500 };
		int[] bonus = { 10, 10, 20, 20, 30, 30, 40, 40, 50, 50, 60, 60 };
		for (int i = 0; i < combos.Length; i++)
		{
			CV.comboNum = combos[i];
			Assert.Equal((15 + bonus[i]) * 5, CV.AddScore(15f));
		}
		RunnerPlayer.RP.isBloodyMode = true;
		CV.comboNum = 45;
		float before = CV.fscore;
		// Bloody mode doubles the result: combo 45 and base 10 give (10 + 20) * 5 * 2 = 300, and
		// that is added to fscore.
		Assert.Equal(300, CV.AddScore(10f));
		Assert.Equal(before + 300f, CV.fscore);
		RunnerPlayer.RP.isComboOn = false;
		// With the combo off the bonus goes, but bloody mode still doubles: 15 * 5 * 2 = 150.
		Assert.Equal(150, CV.AddScore(15f));
	}

	[Fact]
	public void ScarecrowsHideThenSurpriseTheRunnerAndLand()
	{
		Ready();
		var crows = new Transform[6];
		// Six scarecrows, 3.05 to 3.30 ahead of the runner, alternating red and blue.
		for (int i = 0; i < 6; i++) crows[i] = Spawn(Enemy(i % 2), Player.x + 3.05f + 0.05f * i, Roof.position.y, Roof);
		Host.Run(0.5f);
		// Before play they are invisible and their colliders are off.
		Assert.All(crows, c => Assert.False(Anim(c).color.a > 0f || c.GetComponent<Collider>().enabled));
		Game.Do("press play");
		var seen = Watch(crows, 2.1f);
		for (int i = 0; i < 6; i++)
		{
			// Red shows within 2.5..3 of the runner, blue within 2..2.3; it jumps with a mark or drops in.
			Assert.InRange(seen[i].at.x - Player.x, i % 2 == 0 ? 2.46f : 1.96f, i % 2 == 0 ? 3f : 2.3f);
			Assert.True(crows[i].GetComponent<EnemyScarecrow>().colAttacked.enabled);
			if (seen[i].clips.StartsWith(" Jump")) Assert.Matches("Surprise.*Mark", seen[i].sounds);
			else { Assert.StartsWith(" In", seen[i].clips); Assert.Contains("SatgatIn", seen[i].sounds); }
			Assert.Matches("^ (Jump Fall|In( Fall)?) Land Idle$", seen[i].clips);
			// Each one ends standing on the roof and parented to it.
			Assert.Equal(Roof.position.y, crows[i].position.y, 0.001f);
			Assert.Same(Roof, crows[i].parent);
		}
		// Both ways in must occur among the six.
		Assert.Contains(seen, s => s.clips.StartsWith(" In"));
		Assert.Contains(seen, s => s.clips.StartsWith(" Jump"));
	}

	[Fact]
	public void WarriorsMagesAndWorkersComeInAtTheRightEdge()
	{
		Ready();
		var es = new Transform[18];
		// Eighteen spawns on the roof, cycling warrior, mage and worker.
		for (int i = 0; i < es.Length; i++) es[i] = Spawn(Enemy(2 + i % 3), 2.4f, Roof.position.y, Roof);
		Game.Do("press play");
		var seen = Watch(es, 2f);
		Assert.All(seen, s => Assert.NotNull(s.clips));
		var kinds = new System.Collections.Generic.HashSet<string>();
		for (int i = 0; i < es.Length; i++)
		{
			var s = seen[i];
			// The kind is the name, plus drop if it had no parent when it showed, plus attack if
			// it played an attack clip.
			string kind = es[i].name + (s.parent == null ? " drop" : "") + (s.clips.Contains("Attack") ? " attack" : "");
			kinds.Add(kind);
			if (kind == "Warrior drop")
			{
				// It drops from above the camera in front of the runner and stands on the roof.
				Assert.InRange(s.at.x, -0.3f, 0.25f);
				Assert.Equal(Camera.main.transform.position.y + 1f, s.at.y, 0.05f);
				Assert.Equal(" Warrior_Idle", s.clips);
				Assert.Same(Roof, es[i].parent);
				Assert.Equal(Roof.position.y, es[i].position.y, 0.001f);
				continue;
			}
			// All the others show just past the right edge, 0.05 to 0.1 beyond it.
			Assert.InRange(s.at.x, Hw + 0.05f, Hw + 0.1f);
			if (kind == "Warrior")
			{
				Assert.Equal(" Warrior_Run", s.clips);
				Assert.True(System.MathF.Abs(es[i].localPosition.x - 2.4f - Hw) > 0.2f);
			}
			if (es[i].name == "Worker") Assert.Contains(s.clips, new[] { " Worker_Idle", " Worker_Work" });
			if (kind == "Mage") Assert.Equal(" Mage_Idle", s.clips);
			if (kind == "Mage attack")
			{
				Assert.Equal(" Mage_Idle Mage_Attack Mage_Idle", s.clips);
				Assert.Equal(-1f, es[i].right.x, 0.001f);
			}
		}
		// Exactly five distinct kinds must turn up across the eighteen.
		Assert.Equal(5, kinds.Count);
	}

	[Fact]
	public void BirdsTakeOffAndEnemiesGoAtTheEdges()
	{
		Ready();
		// A bird 2 past the newest building's start takes off at x + 1 < 2 * (0.5..1) and flies up and off.
		Building.curResetPosX = 1f;
		Transform bird = Spawn(Enemy(5), 3f, Roof.position.y, Roof);
		Game.Do("press play");
		// Gives the bird up to 120 frames to switch to Fly.
		for (int f = 0; f < 120 && Clip(bird) != "Fly"; f++) Host.Frame();
		Assert.InRange(bird.position.x, -0.05f, 1f);
		float y = bird.position.y;
		// y keeps the last height seen while the bird was still active.
		for (int f = 0; f < 300 && bird.gameObject.active; f++) { y = bird.position.y; Host.Frame(); }
		Assert.False(bird.gameObject.active);
		Assert.True(y > 2f);
		// Past the left edge by 0.3, or below -1, an enemy is despawned.
		foreach (int i in new[] { 0, 2, 3, 4, 6 })
		{
			// One spawn is 0.32 past the left edge and one just below -1; both must go, while one
			// only 0.25 past the edge stays.
			Transform left = Spawn(Enemy(i), -Hw - 0.32f, 0.2f), low = Spawn(Enemy(i), 0f, -1.02f);
			// The warrior, index 2, gets no inside copy.
			Transform inside = i == 2 ? null : Spawn(Enemy(i), -Hw - 0.25f, 0.2f);
			Host.Frame();
			Assert.False(left.gameObject.active || low.gameObject.active);
			Assert.True(inside == null || inside.gameObject.active);
		}
		// A bird goes when only 0.07 past the left edge.
		Transform gone = Spawn(Enemy(5), -Hw - 0.07f, 0.2f);
		Host.Frame();
		Assert.False(gone.gameObject.active);
	}

	[Fact]
	public void BombsWaitHiddenThenPopUpNearTheRunner()
	{
		Ready();
		Transform bomb = Spawn(Enemy(6), Player.x + 3.5f, Roof.position.y, Roof);
		Host.Run(0.3f);
		// Before play it is fully transparent, standing on the roof.
		Assert.Equal(0f, Anim(bomb).color.a);
		Assert.Equal(Roof.position.y, bomb.position.y, 0.001f);
		Game.Do("press play");
		var seen = Watch(new[] { bomb }, 0.4f);
		// It shows 2.95 to 3 ahead of the runner, with the surprise sound and a mark.
		Assert.InRange(seen[0].at.x - Player.x, 2.95f, 3f);
		Assert.Matches("Surprise.*Mark", seen[0].sounds);
		// After showing, it rises.
		Assert.True(bomb.position.y > seen[0].at.y);
		for (int f = 0; f < 120 && bomb.gameObject.active; f++) Host.Frame();
		Assert.False(bomb.gameObject.active);
	}

	[Fact]
	public void ThrownStarsWarnLaunchFlyAndAreStruckAway()
	{
		Ready();
		Game.Do("press play");
		Transform star = Spawn(ShurikenSpawner.SS.Prefab_Shuriken, 0f, 0f);
		var shuriken = star.GetComponent<Shuriken>();
		// The spawn point given is replaced: it sits 0.1 inside the right edge, under the camera.
		Assert.Equal(Hw - 0.1f, star.position.x, 0.001f);
		Assert.Same(Camera.main.transform, star.parent);
		Host.Run(1f);
		// While warning, it tracks 0.13 above the runner.
		Assert.Equal(Player.y + 0.13f, star.position.y, 0.02f);
		Assert.Equal("Shuriken_Warning1", Clip(star));
		// It follows the runner's jump, which clears the first gap.
		Host.Run(1.4f);
		float y = star.position.y;
		Game.Do("tap");
		Host.Run(0.15f);
		// After the jump tap it has risen too, and has moved on to its second warning clip.
		Assert.True(star.position.y > y + 0.03f);
		Assert.Equal("Shuriken_Warning2", Clip(star));
		Assert.True(SM.ShurikenBeep.isPlaying);
		// Within 60 frames it leaves the camera, then plays the rotate clip and sound.
		for (int f = 0; f < 60 && star.parent != null; f++) Host.Frame();
		Assert.Equal("Shuriken_Rotate", Clip(star));
		Assert.True(shuriken.AsRotate.isPlaying);
		// At that point it is 1.34 to 1.4 past the right edge.
		Assert.InRange(star.position.x, Hw + 1.34f, Hw + 1.4f);
		float x = star.position.x;
		Host.Run(0.25f);
		// It flies left at 2.8 per second, covering 0.7 in 0.25 s.
		Assert.Equal(x - 2.8f * 0.25f, star.position.x, 0.02f);
		// Struck: (50 + 10) * 5, red, its sound, and it flies off away from the blade.
		star.position = Sphere + new Vector3(0.25f, 0.05f, 0f);
		float score = CV.fscore;
		Game.Do("tap");
		Host.Run(0.05f);
		Assert.InRange(CV.fscore - score, 300f, 302f);
		Assert.Equal("300", PlusShown());
		Assert.True(Anim(star).color.g < 0.5f && shuriken.AsHitOut.isPlaying && !shuriken.AsRotate.isPlaying);
		Assert.Equal(new[] { 1, 1 }, new[] { Count("Effect", "EffectHitOutShuriken"), Count("Effect", "EffectBlade") });
		x = star.position.x;
		Host.Run(0.2f);
		// 0.2 s after the strike, it has moved more than 0.3 to the right.
		Assert.True(star.position.x > x + 0.3f);
		for (int f = 0; f < 120 && star.gameObject.active; f++) Host.Frame();
		Assert.False(star.gameObject.active);
	}

	[Fact]
	public void StarsRollEvery100AtEvenOddsAndOneStruckWarningScoresNothing()
	{
		Ready();
		Game.Do("press play");
		// With running speed 0, the star is struck while still on its first warning.
		CV.RunningSpeed = 0f;
		Transform star = Spawn(ShurikenSpawner.SS.Prefab_Shuriken, 0f, 0f);
		Host.Run(0.5f);
		star.position = Sphere + new Vector3(0.1f, 0f, 0f);
		float score = CV.fscore;
		Game.Do("tap");
		Host.Run(0.1f);
		Assert.False(star.gameObject.active);
		Assert.Equal(score, CV.fscore);
		// No combo step and no score pop-up.
		Assert.Equal(0, CV.comboNum + Count("Effect", "EffectPlusScore"));
		// A roll each time the displacement has gone 100 past the last: 200 rolls, each a star by half.
		int stars = 0;
		for (int f = 0; f < 400; f++)
		{
			// Each frame adds 50.05, so displacement passes another 100 every two frames; 400
			// frames make 200 rolls.
			CV.displacement += 50.05f;
			Host.Frame();
			stars += Count("Pool", "Shuriken");
			ObjectSpawner.OS.Init();
		}
		// About 100 stars are expected from 200 even-odds rolls, and 85 to 115 allows for chance.
		Assert.InRange(stars, 85, 115);
	}

	[Fact]
	public void CombosCountShowAndEndAfterFourSeconds()
	{
		Ready();
		Game.Do("press play");
		// Ten pots stacked on the sphere, all cut by one tap.
		for (int i = 0; i < 10; i++) Spawn(ObjectSpawner.OS.Prefab_Pot, Sphere.x, Sphere.y);
		float score = CV.fscore;
		Game.Do("tap");
		Host.Run(0.1f);
		Assert.Equal(10, CV.comboNum);
		Assert.Equal(10, CV.maxCombo);
		// 1250 is ten times (15 + 10) * 5, which is what AddScore gives a base of 15 with a combo
		// under 30.
		Assert.InRange(CV.fscore - score, 1250f, 1253f);
		Assert.Equal(new[] { 10, 10 }, new[] { Count("Sound", "SoundBreakPot"), Count("Effect", "EffectBlade") });
		Assert.True(SM.ComboOn.isPlaying);
		// Ones first, so 0 then 1 reads as 10.
		Assert.Equal(new[] { "NumberYellow_0", "NumberYellow_1" }, ComboDigits());
		// A jump over the first gap hits nothing; 4 s after the last hit the combo ends.
		Host.Run(2.3f);
		Game.Do("tap");
		// At 0.1 + 2.3 + 1.45 = 3.85 s after the hit, the combo still holds.
		Host.Run(1.45f);
		Assert.Equal(10, CV.comboNum);
		// 0.25 s more passes 4 s, so the combo ends while maxCombo keeps 10.
		Host.Run(0.25f);
		Assert.Equal(0, CV.comboNum);
		Assert.False(RunnerPlayer.RP.isComboOn);
		Assert.Equal(10, CV.maxCombo);
		Host.Run(0.5f);
		Assert.Empty(ComboDigits());
	}

	[Fact]
	public void ComboSoundsEveryTenthShowsItsDigitsAndAHitRestartsTheClock()
	{
		Ready();
		Game.Do("press play");
		for (int n = 1; n <= 20; n++)
		{
			SM.ComboOn.Stop();
			CV.AddComboNum();
			// The sound plays only on multiples of ten.
			Assert.Equal(n % 10 == 0, SM.ComboOn.isPlaying);
		}
		CV.comboNum = 124;
		CV.AddComboNum();
		// Going past 124 lifts maxCombo to 125.
		Assert.Equal(125, CV.maxCombo);
		Assert.Equal(new[] { "NumberYellow_5", "NumberYellow_2", "NumberYellow_1" }, ComboDigits());
		RunnerPlayer.RP.isComboOn = true;
		// With the timer at 3.95, a hit restarts the clock, so 0.2 s later the combo is still on.
		CV.timerCombo = 3.95f;
		CV.AddComboNum();
		Host.Run(0.2f);
		Assert.Equal(126, CV.comboNum);
		Assert.True(RunnerPlayer.RP.isComboOn);
	}
}
