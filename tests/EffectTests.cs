/*
 * Drives the game a frame at a time through the Game and Host calls and checks background layers,
 * pooled background objects, screen effects, after-images, digit displays and a few small utility
 * classes against expected timings, positions, colours and scales. The helpers look up pools by
 * name, spawn prefabs into them, read digits from sprite names, and record each transform that
 * pool "BG" gains per frame. Most tests start from Game.Launch(1). Play also presses play and
 * disables RunnerPlayer.RP. All tests read shared singletons such as ConstVariable.CV,
 * ObjectSpawner.OS and RunnerPlayer.RP, so each assertion depends on the state left by the steps
 * before it in the same test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
	/// <summary>
	/// Takes element 0 of the array, so it throws IndexOutOfRangeException when no object of type T
	/// exists. Only use it for types present in the launched scene.
	/// </summary>
	static T Find<T>() where T : Component => (T)Object.FindObjectsOfType(typeof(T))[0];
	static List<Transform> Pool(string name) => PoolManager.Pools[name].spawned;
	/// <summary>
	/// Matches on the exact name, so spawned copies must carry the names the assertions use, such
	/// as "EffectBlade" or "SoundBreakPot".
	/// </summary>
	static bool Has(string pool, string name) => Pool(pool).Exists(t => t.name == name);

	/// <summary>A run that goes on: the player is held still so it cannot fall.</summary>
	static void Play()
	{
		Game.Launch(1);
		Game.Do("wait 1");
		Game.Do("press play");
		RunnerPlayer.RP.enabled = false;
	}

	/// <summary>
	/// z is always 0 and rotation is always identity. Leaving out x and y spawns at the origin.
	/// </summary>
	static Transform Spawn(string pool, Transform prefab, float x = 0f, float y = 0f) =>
		PoolManager.Pools[pool].Spawn(prefab, new Vector3(x, y, 0f), Quaternion.identity);

	/// <summary>The digits a display shows, highest first, from the names of its visible sprites.</summary>
	static string Shown(tk2dSprite[] digits) =>
		string.Concat(digits.Where(d => d.color.a > 0f).Reverse().Select(d => d.spriteNames[d.spriteId].Last()));

	/// <summary>What pool BG spawns over that time, in order, each as it was when spawned.</summary>
	static List<(string name, float y, float sx, float at)> Watch(float seconds)
	{
		var seen = new List<(string, float, float, float)>();
		var before = new HashSet<Transform>();
		// Runs seconds*60+1 checks with one Host.Frame after each, so Watch(6f) covers 361 checks.
		for (int i = 0; i <= seconds * 60; i++, Host.Frame())
		{
			// A transform counts as new when it was not in the pool at the previous check. One
			// that is despawned and reused between checks counts again. One spawned and despawned
			// within a single frame is never seen.
			foreach (Transform t in Pool("BG").Where(t => !before.Contains(t)))
				seen.Add((t.name, t.position.y, t.localScale.x, Time.time));
			before = new HashSet<Transform>(Pool("BG"));
		}
		return seen;
	}

	[Fact]
	public void BackdropScrollsAndFillsWhilePlaying()
	{
		Play();
		Transform sky = Find<BGLayerFull>().transform;
		float x = sky.position.x;
		// Trailing A and B are trimmed, so name variants such as "TreeA" and "TreeB" both count as
		// "Tree".
		var seen = Watch(6f).Select(s => s.name.TrimEnd('A', 'B')).ToList();
		// Over six seconds the sky must move left by 0.5 to 0.58 units.
		Assert.InRange(x - sky.position.x, 0.5f, 0.58f);
		Assert.Equal(new Color(162f / 256f, 187f / 256f, 195f / 256f, 1f), Find<BgLower>().renderer.material.color);
		foreach (string name in new[] { "Cloud", "FarObject", "FarAnimated", "Bud", "Tree" })
			Assert.Contains(name, seen);
	}

	[Fact]
	public void BackLayersWrapAndFollowTheCameraDownOnly()
	{
		Game.Launch(1);
		Transform sky = Find<BGLayerFull>().transform, hills = Find<BGLayerVerticalMove>().transform;
		// The sky starts just right of -3.55. After 0.1 s it has moved left but not past -3.5625.
		// After another 0.1 s it must have wrapped to between 3.55 and 3.5625.
		sky.position = new Vector3(-3.55f, 0.5f, 9f);
		Host.Run(0.1f);
		Assert.InRange(sky.position.x, -3.5625f, -3.55f);
		Host.Run(0.1f);
		Assert.InRange(sky.position.x, 3.55f, 3.5625f);
		Transform rig = Camera.main.transform.parent;
		// Raising the rig 2 units must leave the hills at local y 0.3. Lowering it 4 units from
		// there must give -0.7.
		rig.position += Vector3.up * 2f;
		Host.Frame();
		Assert.Equal(0.3f, hills.localPosition.y, 4);
		rig.position += Vector3.down * 4f;
		Host.Frame();
		Assert.Equal(-0.7f, hills.localPosition.y, 4);
	}

	[Fact]
	public void BgManagersChainTheirObjectsAndCloudsAlternateHeights()
	{
		Game.Launch(1);
		float start = Time.time;
		// Each cloud seen after the start is flagged high when y >= 1.2. Consecutive flags must
		// differ, so heights alternate.
		bool[] high = Watch(40f).Where(s => s.name == "Cloud" && s.at > start).Select(s => s.y >= 1.2f).ToArray();
		Assert.True(high.Length >= 3);
		for (int i = 1; i < high.Length; i++)
			Assert.NotEqual(high[i - 1], high[i]);
		foreach (string name in new[] { "FarObject", "FarAnimated", "Cloud" })
		{
			var chain = Pool("BG").Where(t => t.name == name).OrderBy(t => t.position.x).ToList();
			for (int i = 1; i < chain.Count; i++)
			{
				float width = chain[i - 1].GetComponent<tk2dSprite>().GetBounds().size.x;
				// The free gap is the x distance to the next object minus the previous sprite's
				// width. It must be 0.79 to 1.61 for clouds and 0.39 to 1.51 for the others.
				Assert.InRange(chain[i].position.x - chain[i - 1].position.x - width, name == "Cloud" ? 0.79f : 0.39f, name == "Cloud" ? 1.61f : 1.51f);
			}
		}
	}

	[Fact]
	public void BgObjectsDespawnPastTheirOffsetAndFrontOnesOutsidePlay()
	{
		Game.Launch(1);
		foreach (string name in new[] { "FarObject", "FarAnimated", "Cloud" })
		{
			Transform t = Pool("BG").First(o => o.name == name);
			// Places the object 0.39 beyond the left half-width. It must survive one frame and be
			// gone after 0.2 s.
			t.position = new Vector3(-ConstVariable.halfWidth - 0.39f, 0f, 5f);
			Host.Frame();
			Assert.Contains(t, Pool("BG"));
			Host.Run(0.2f);
			Assert.DoesNotContain(t, Pool("BG"));
		}
		// Uses the first prefab of the first manager whose IsBgFront is set.
		Transform front = Object.FindObjectsOfType(typeof(BGObjectManager)).Cast<BGObjectManager>().First(m => m.IsBgFront).Prefab_BgObject[0];
		Transform f = Spawn("BG", front);
		Host.Frame();
		// A front object spawned before play is despawned within one frame.
		Assert.DoesNotContain(f, Pool("BG"));
		Game.Do("press play");
		f = Spawn("BG", front);
		Host.Frame();
		// During play the same spawn sits at x -0.1 after one frame. It is still pooled after 0.2
		// s and gone by 0.25 s.
		Assert.Equal(-0.1f, f.position.x, 3);
		Host.Run(0.2f);
		Assert.Contains(f, Pool("BG"));
		Host.Run(0.05f);
		Assert.DoesNotContain(f, Pool("BG"));
	}

	[Fact]
	public void TreesAndBudsSpawnOnTheirTermsInPlayOnly()
	{
		Game.Launch(1);
		// Ten seconds on the menu must spawn no trees or buds.
		Game.Do("wait 10");
		Assert.DoesNotContain(Pool("BG"), t => t.name.StartsWith("Tree") || t.name.StartsWith("Bud"));
		Game.Do("press play");
		RunnerPlayer.RP.enabled = false;
		var seen = Watch(30f);
		var trees = seen.Where(s => s.name.StartsWith("Tree")).ToList();
		var buds = seen.Where(s => s.name.StartsWith("Bud")).ToList();
		// Front objects come too, though those spawned on the menu were despawned at once.
		Assert.Contains(seen, s => s.name == "FrontObject");
		// Thirty seconds should give 5 or 6 trees, each about five seconds after the last, with
		// alternating names and an x scale of 0.8 or 1. Buds come 2 to 5 seconds apart and also
		// alternate.
		Assert.InRange(trees.Count, 5, 6);
		Assert.InRange(buds.Count, 6, 15);
		for (int i = 1; i < trees.Count; i++)
		{
			Assert.NotEqual(trees[i - 1].name, trees[i].name);
			Assert.InRange(trees[i].at - trees[i - 1].at, 4.99f, 5.07f);
			Assert.Contains(trees[i].sx, new[] { 0.8f, 1f });
		}
		for (int i = 1; i < buds.Count; i++)
		{
			Assert.NotEqual(buds[i - 1].name, buds[i].name);
			Assert.InRange(buds[i].at - buds[i - 1].at, 1.99f, 5.07f);
		}
	}

	[Fact]
	public void ScreenEffectsShakeFlashAndFadeAway()
	{
		Play();
		Transform cam = Camera.main.transform;
		tk2dSprite white = WhiteScreenEffect.st.sprite, border = EffectBorder.EB.sprites[1];
		// The quake amplitude is 0.01, so the camera offset must stay within ±0.01 and return to
		// zero by 0.4 s.
		CameraQuake.CQ.SetQuakeOn(0.01f, 0.3f);
		WhiteScreenEffect.st.SetEffectOn();
		EffectBorder.EB.SetRedEffectOn();
		Assert.True(white.gameObject.active);
		Assert.Equal(new Color(1f, 1f, 1f, 0.8f), white.color);
		Assert.Equal(new Color(1f, 0f, 0f, 0.8f), border.color);
		ObjectSpawner.OS.SpawnEffectBlade(Vector3.zero);
		ObjectSpawner.OS.SpawnEffectHit(Vector3.zero);
		Spawn("Sound", ObjectSpawner.OS.Prefab_Pot.GetComponent<Pot>().Prefab_BreakPot);
		Host.Run(0.1f);
		Assert.NotEqual(0f, cam.localPosition.x);
		Assert.InRange(cam.localPosition.x, -0.01f, 0.01f);
		Assert.InRange(cam.localPosition.y, -0.01f, 0.01f);
		// Both overlays start at alpha 0.8. After 0.1 s the white one is at 0.3, a fall of 5 per
		// second, and the border is at 0.4, a fall of 4 per second, so the border reaches 0 by 0.2
		// s.
		Assert.Equal(0.3f, white.color.a, 3);
		Assert.Equal(0.4f, border.color.a, 3);
		Host.Run(0.1f);
		Assert.False(white.gameObject.active);
		// The blade and hit effects live past 0.2 s and are gone by 0.3 s. The break sound lasts
		// past 0.4 s and is gone by 0.5 s.
		Assert.True(Has("Effect", "EffectBlade") && Has("Effect", "EffectHit"));
		Host.Run(0.1f);
		Assert.Empty(Pool("Effect"));
		Assert.True(border.color.a <= 0f);
		Host.Run(0.1f);
		Assert.Equal(Vector3.zero, cam.localPosition);
		Assert.True(Has("Sound", "SoundBreakPot"));
		Host.Run(0.1f);
		Assert.Empty(Pool("Sound"));
		EffectBorder.EB.SetEffectOn();
		Assert.Equal(new Color(1f, 1f, 1f, 0.5f), border.color);
	}

	[Fact]
	public void AfterImagesFadeAndDespawn()
	{
		Play();
		var go = new GameObject("AfterImage");
		// The templates are created inactive, so they receive no updates of their own and only
		// their spawned copies fade.
		go.active = false;
		go.AddComponent<tk2dSprite>();
		go.AddComponent<AfterImage>();
		var blind = new GameObject("BlindAfterImage");
		blind.active = false;
		blind.AddComponent<tk2dSprite>();
		blind.AddComponent<BlindAfterImage>();
		Transform a = Spawn("Effect", go.transform), b = Spawn("Effect", blind.transform);
		Host.Run(0.1f);
		// After 0.1 s the AfterImage is at alpha 0.6. The BlindAfterImage is at 0.88 and has moved
		// 0.02 in x.
		Assert.Equal(0.6f, a.GetComponent<tk2dSprite>().color.a, 2);
		Assert.Equal(0.88f, b.GetComponent<tk2dSprite>().color.a, 2);
		Assert.Equal(0.02f, b.position.x, 3);
		Host.Run(0.2f);
		Assert.DoesNotContain(a, Pool("Effect"));
		Host.Run(0.6f);
		Assert.Empty(Pool("Effect"));
		// A reused copy shows again.
		Transform d = Spawn("Effect", go.transform);
		Host.Frame();
		Assert.Contains(d, Pool("Effect"));
		RunnerPlayer.RP.isBloodyMode = true;
		Transform c = Spawn("Effect", go.transform);
		// In bloody mode the tint is set at spawn, before any frame has run.
		Assert.Equal(new Color(0.90625f, 0.22f, 0.22f, 0.8f), c.GetComponent<tk2dSprite>().color);
	}

	[Fact]
	public void QuakeWaitsForPlayAndHitFlashesStartOpaqueAgain()
	{
		Game.Launch(1);
		// A quake requested on the menu must leave the camera at zero.
		CameraQuake.CQ.SetQuakeOn(0.01f, 1f);
		Host.Run(0.2f);
		Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);
		for (int run = 0; run < 2; run++)
		{
			ObjectSpawner.OS.SpawnEffectHit(Vector3.zero);
			Host.Frame();
			// After one frame at 60 fps the alpha is 1 - 4/60, so it falls by 4 per second and
			// reaches 0 at 0.25 s. The second pass checks that a reused flash starts opaque again.
			Assert.Equal(1f - 4f / 60f, Pool("Effect")[0].GetComponent<tk2dSprite>().color.a, 3);
			Host.Run(0.25f);
			Assert.Empty(Pool("Effect"));
		}
	}

	[Fact]
	public void BloodySphereShrinksFlashesGrowsAndSettles()
	{
		Play();
		AttackTriggerSphere st = AttackTriggerSphere.st;
		Transform s = st.transform;
		// The pot is spawned at the sphere's own position, so the triggered sphere reaches it.
		Spawn("Pool", ObjectSpawner.OS.Prefab_Pot, s.position.x, s.position.y);
		st.SetBloodyEffectOn();
		st.SetTriggerOn();
		Host.Frame();
		Assert.Equal(st.bloodyColor, st.GetComponent<tk2dAnimatedSprite>().color);
		Assert.False(SoundManager.SM.Slash.isPlaying);
		Assert.True(Has("Sound", "SoundBreakPot"));
		int frames = 0;
		// Counts frames until the scale reaches 0, capped at 20 so the loop cannot run forever.
		// The shrink must take 8 to 10 frames.
		while (s.localScale.x > 0f && frames++ < 20)
			Host.Frame();
		Assert.InRange(frames, 8, 10);
		Assert.True(WhiteScreenEffect.st.sprite.gameObject.active);
		Host.Run(0.1f);
		// After shrinking, the sphere grows to between 1.4 and 1.7 within 0.1 s and settles at
		// exactly 1.3 by 0.45 s.
		Assert.InRange(s.localScale.x, 1.4f, 1.7f);
		Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
		Host.Run(0.35f);
		Assert.Equal(1.3f, s.localScale.x);
		st.SetBloodyOff();
		// SetBloodyOff sets the scale to 1.15 at once, with no frame in between.
		Assert.Equal(1.15f, s.localScale.x);
		Host.Run(0.1f);
		Transform late = Spawn("Pool", ObjectSpawner.OS.Prefab_Pot, s.position.x, s.position.y);
		Host.Run(0.1f);
		// A pot spawned after the bloody state has ended keeps its collider enabled.
		Assert.True(late.collider.enabled);
	}

	[Fact]
	public void DigitDisplaysShowTheNumbers()
	{
		Game.Launch(1);
		Game.Do("press play");
		Game.Do("wait 5");
		ScoreGameOver score = ConstVariable.CV.scriptGameOver.scriptScore;
		int n = (int)ConstVariable.CV.fscore;
		// After five seconds of play the score must be in state 4, at scale 1.2, and must show the
		// integer part of fscore.
		Assert.Equal(4, score.stateIndex);
		Assert.Equal(1.2f, score.transform.localScale.x);
		Assert.Equal(n.ToString(), Shown(score.NumbersSprite));
		ObjectSpawner.OS.SpawnEffectPlusScore(Vector3.zero, 205);
		var plus = Pool("Effect")[0].GetComponent<EffectPlusScore>();
		Assert.Equal("205", Shown(plus.NumbersSprite));
		// Digits sit 0.1 apart, leftward from the lowest digit at x 0, and the plus sign sits at
		// -0.1.
		Assert.Equal(new[] { 0.2f, 0.1f, 0f }, plus.NumbersSprite.Take(3).Select(d => (float)System.Math.Round(d.transform.position.x, 3)));
		Assert.Equal(-0.1f, plus.Plus.transform.position.x, 3);
		Host.Run(0.4f);
		// The pop-up is still pooled at 0.4 s and gone by 0.5 s.
		Assert.Contains(plus.transform, Pool("Effect"));
		Host.Run(0.1f);
		Assert.DoesNotContain(plus.transform, Pool("Effect"));
		ComboDisplay.CD.SetScore(125);
		Assert.Equal("125", Shown(ComboDisplay.CD.NumbersSprite));
		// Three digits leave the fourth sprite inactive. The digits are 0.13 apart.
		Assert.False(ComboDisplay.CD.NumbersSprite[3].gameObject.active);
		Assert.Equal(-0.26f, ComboDisplay.CD.NumbersSprite[2].transform.position.x - ComboDisplay.CD.NumbersSprite[0].transform.position.x, 3);
	}

	[Fact]
	public void CountersPaceTheirCountAndPopUpsTakeTheirColours()
	{
		Play();
		ScoreGameOver sc = ConstVariable.CV.scriptGameOver.scriptScore;
		sc.StartCounting(0);
		Assert.Equal((4, "0"), (sc.stateIndex, Shown(sc.NumbersSprite)));
		foreach (int n in new[] { 20, 30 })
		{
			// Counting to 20 shows 14 to 15 after 0.15 s. Counting to 30 then shows only 10 to 11,
			// so the second count does not carry on from where the first stopped.
			sc.StartCounting(n);
			Host.Run(0.15f);
			Assert.InRange(int.Parse(Shown(sc.NumbersSprite)), n == 20 ? 14 : 10, n == 20 ? 15 : 11);
		}
		float top = 0f;
		// Over the next 30 frames the scale must peak at exactly 1.5 and end at 1.2.
		for (int i = 0; i < 30; i++, Host.Frame())
			top = System.Math.Max(top, sc.transform.localScale.x);
		Assert.Equal((1.5f, 1.2f, 4), (top, sc.transform.localScale.x, sc.stateIndex));
		RunnerPlayer.RP.isBloodyMode = true;
		ObjectSpawner.OS.SpawnEffectPlusScore(Vector3.zero, 7);
		var plus = Pool("Effect")[0].GetComponent<EffectPlusScore>();
		var gold = new Color(230f / 255f, 201f / 255f, 69f / 255f, 1f);
		Assert.Equal((gold, gold, "7"), (plus.Plus.color, plus.NumbersSprite[0].color, Shown(plus.NumbersSprite)));
	}

	[Fact]
	public void PlusScoreBuildsItsRowLeftwardAndFades()
	{
		Game.Launch(1);
		// Built by hand with sprite names "Number_0" to "Number_9" so that Shown can read the
		// digits.
		var ps = new GameObject("PlusScore").AddComponent<PlusScore>();
		ps.NumbersSprite = new tk2dSprite[3];
		for (int i = 0; i < 3; i++)
		{
			ps.NumbersSprite[i] = new GameObject("Digit" + i).AddComponent<tk2dSprite>();
			ps.NumbersSprite[i].spriteNames = Enumerable.Range(0, 10).Select(d => "Number_" + d).ToArray();
			ps.NumbersSprite[i].transform.parent = ps.transform;
		}
		ps.Plus = new GameObject("Plus").AddComponent<tk2dSprite>();
		ps.Plus.transform.parent = ps.transform;
		Host.Frame();
		ps.SetScore(205);
		Assert.Equal("205", Shown(ps.NumbersSprite));
		// The lowest digit sits at x 0 and each later digit, then the plus sign, sits 0.1 further
		// left.
		Assert.Equal(new[] { 0f, -0.1f, -0.2f, -0.3f }, ps.NumbersSprite.Append(ps.Plus).Select(d => (float)System.Math.Round(d.transform.position.x, 3)));
		Host.Run(0.05f);
		// The row pops above scale 1.3 at 0.05 s, is back at 1 by 0.2 s, is still opaque at 0.6 s
		// and has faded by 1.1 s.
		Assert.True(ps.transform.localScale.x > 1.3f);
		Host.Run(0.15f);
		Assert.Equal(1f, ps.transform.localScale.x);
		Host.Run(0.4f);
		Assert.Equal(1f, ps.Plus.color.a);
		Host.Run(0.5f);
		Assert.True(ps.Plus.color.a <= 0f);
		ps.SetScore(0);
		// A score of 0 shows no digits and puts the plus sign at -0.1.
		Assert.Equal(("", -0.1f), (Shown(ps.NumbersSprite), ps.Plus.transform.position.x));
	}

	[Fact]
	public void BitmapBytesAndRandomIndicesKeepTheirRules()
	{
		var tex = new Texture2D(3, 2);
		// The red channel holds the pixel index, filled a row at a time, so (x, y) reads y*3+x.
		// For example, (2,1) reads 5.
		tex.SetPixels(Enumerable.Range(0, 6).Select(i => new Color(i, 0f, 0f)).ToArray());
		var bmp = new BitmapData(tex);
		// Coordinates outside the texture clamp to its edge. (-1,5) becomes (0,1) and reads 3.
		// (7,-2) becomes (2,0) and reads 2.
		Assert.Equal(new[] { 5f, 1f, 3f, 2f }, new[] { bmp.getPixelColor(2, 1), bmp.getPixelColor(1, 0), bmp.getPixelColor(-1, 5), bmp.getPixelColor(7, -2) }.Select(c => c.r));
		var bytes = new ByteArray();
		bytes.writeByte(1);
		bytes.writeByte(255);
		Assert.Equal(new byte[] { 1, 255 }, bytes.GetAllBytes());
		// A byte written after GetAllBytes still shows up in the next call.
		bytes.writeByte(7);
		Assert.Equal(new byte[] { 1, 255, 7 }, bytes.GetAllBytes());
		// A fixed seed makes the draws repeat from run to run. With a count equal to the range,
		// the indices must be a permutation of 0 to 5. Otherwise they must be distinct values
		// inside the range.
		Random.seed = 3;
		var seq = new GameObject("Seq").AddComponent<RandomSequencedIndex>();
		Assert.Equal(Enumerable.Range(0, 6), seq.RandomSeqIndices(6, 6).OrderBy(i => i));
		int[] some = seq.RandomSeqIndices(10, 4);
		Assert.Equal(4, some.Distinct().Count(i => i >= 0 && i < 10));
	}
}
