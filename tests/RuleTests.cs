/*
 * Xunit tests of the game's rules, each starting from GameTest's cleared state. Most build the
 * scene with Start or Play, then set fields, event states, or the fake store and ad flags directly
 * before stepping frames. Theories pass a table of inputs and expected results through the same
 * steps. Private fields of the ad wrapper are changed through GameTest.Set, and the billing
 * wrapper's isProcess through its property by reflection. The log, read as text, shows which store
 * and ad calls were made.
 */
using System.Collections.Generic;
using System.Linq;
using Chartboost;
using UnityEngine;
using Xunit;

/// <summary>The rules that the features rest on: their branches and error paths.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// In these rows a score of 0 shows no medal, a score below the best of 3 shows the bad one, an
	/// equal score the so-so one, and a higher score the happy one; only the higher score replaces
	/// the best.
	/// </summary>
	[Theory]
	[InlineData(0, 3, "none", 3)]
	[InlineData(2, 3, "MedalBad", 3)]
	[InlineData(3, 3, "MedalSoSo", 3)]
	[InlineData(4, 3, "MedalHappy", 4)]
	public void TheMedalComesFromTheScoreAgainstTheBest(int score, int best, string medal, int savedBest)
	{
		Start();
		game.score = score;
		GameData.Instance.playerData.bestScore = best;
		scene.gameOverElement.Refresh();
		GameOverElement g = scene.gameOverElement;
		// DefaultIfEmpty makes "no medal" compare as {"none"}, and comparing whole sequences also
		// fails when two medals are on.
		Assert.Equal(new[] { medal }, new[] { g.medalBad, g.medalSoSo, g.medalHappy }.Where(m => m.activeSelf).Select(m => m.name).DefaultIfEmpty("none"));
		Assert.Equal(savedBest.ToString(), g.bestScore.text);
		Assert.Equal(savedBest, GameData.Instance.playerData.bestScore);
	}

	[Fact]
	public void LevelsGiveTheirRoundOfPooledBlocksAndWrap()
	{
		Play();
		// With the bird switched off the round is expected to go on, so blocks keep coming for as
		// long as the loop runs.
		scene.player.gameObject.SetActive(false);
		ObstacleManager obstacles = scene.obstacles;
		List<int> levels = new List<int>();
		BlockGizmos newest = null;
		for (int i = 0; i < 3000 && levels.Count < 9; i++)
		{
			Engine.Step();
			BlockGizmos last = obstacles.listBlock[obstacles.listBlock.Count - 1];
			// A new last block records its level's index, or -1 if no level lists it as active,
			// which would fail the final check.
			if (last != newest) levels.Add(obstacles.listLevel.FindIndex(l => l.listActive.Contains(last)));
			newest = last;
			foreach (LevelObstacle level in obstacles.listLevel)
			{
				Assert.Empty(level.listPool.Intersect(level.listActive));
				Assert.All(level.listPool, b => Assert.False(b.gameObject.activeSelf));
				Assert.All(level.listActive, b => Assert.True(b.gameObject.activeSelf));
			}
		}
		// Three blocks of level 0, then four of level 1, then level 0 again: each level gives a
		// run of blocks before the next one, wrapping back to the first.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1, 0, 0 }, levels);
	}

	[Fact]
	public void MovingPartsMoveAndShakingBlocksShakeTheCameraOnlyInGame()
	{
		Start();
		List<BlockGizmos> pool = scene.obstacles.listLevel[1].listPool;
		Transform mover = pool.Find(b => b.gameObject.name == "MovingPipes").transform.Cast<Transform>().First();
		mover.parent.gameObject.SetActive(true);
		GameObject shake = pool.Find(b => b.gameObject.name == "ShakingPipes").gameObject;
		shake.SetActive(true);
		// In the main menu, 25 frames move the mover from -0.5 to 0.25, while the shaking pipes
		// leave the camera at x 0, z -10.
		Do("wait 25");
		Assert.Equal(-0.5f + 0.75f, mover.localPosition.y, 2);
		Assert.Equal(-10, Camera.main.transform.position.z);
		Assert.Equal(0, Camera.main.transform.position.x);
		Do("click ToPregame", "tap");
		shake.SetActive(true);
		Do("wait 1");
		// Only once the round is on does an active shaking block move the camera sideways.
		Assert.NotEqual(0, Camera.main.transform.position.x);
	}

	[Fact]
	public void AnEnemyKillsWithAHitEffect()
	{
		Play();
		// The bird is put at (-1, -2.5), where the enemy started by EnemyIn is expected to hit it
		// within one frame.
		scene.player.transform.position = new Vector3(-1, -2.5f, 0);
		EventManager.instance.ChangeState(EventGame.EnemyIn);
		Do("wait 1");
		Assert.Equal(PhaseGame.GameOver, game.phaseGame);
		Assert.Contains("Sound: Hit", Log);
		Assert.Contains(Engine.objects, o => o.name == "HitEffect(Clone)");
		Do("wait 10");
		Assert.DoesNotContain(Engine.objects, o => o.name == "HitEffect(Clone)");
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheGroundKillsUnlessImmortal(bool immortal)
	{
		Play();
		scene.player.isImortal = immortal;
		// Without taps for 100 frames the bird reaches the ground; only immortality keeps the
		// round on.
		Do("wait 100");
		Assert.Equal(immortal ? PhaseGame.Ingame : PhaseGame.GameOver, game.phaseGame);
		Assert.Equal(!immortal, scene.gameOver.activeSelf);
	}

	[Fact]
	public void TheUFOCatchesAndHidesTheBirdAndTheGameOverScreenComesAtOnce()
	{
		Play();
		EventManager.instance.ChangeState(EventGame.UFOIn);
		scene.player.transform.position = scene.ufo.transform.position;
		// A bird placed on the UFO is caught within two frames and switched off, and the game-over
		// screen shows at once; ToPregame switches the bird back on.
		Do("wait 2");
		Assert.False(scene.player.gameObject.activeSelf);
		Assert.Equal(EventGame.UFOOut, EventManager.instance.state);
		Assert.True(scene.gameOver.activeSelf);
		Do("click ToPregame");
		Assert.True(scene.player.gameObject.activeSelf);
	}

	[Fact]
	public void EventStatesShowAndHideTheirActorsAndNormalEndsThem()
	{
		Play();
		EventManager events = EventManager.instance;
		events.ChangeState(EventGame.MeteorIn);
		Do("wait 2");
		Assert.True(scene.meteor.gameObject.activeSelf);
		Assert.NotEqual(0, Camera.main.transform.position.x);
		events.ChangeState(EventGame.MeteorOut);
		Vector3 camera = Camera.main.transform.position;
		Do("wait 2");
		Assert.False(scene.meteor.gameObject.activeSelf);
		Assert.Equal(camera.x, Camera.main.transform.position.x);
		events.ChangeState(EventGame.EnemyIn);
		// ChangeState acts at once for the enemy, since no frame is stepped before these checks.
		Assert.True(scene.enemy.gameObject.activeSelf);
		Assert.Equal("EnemyMove", scene.enemy.state);
		events.ChangeState(EventGame.EnemyOut);
		Assert.False(scene.enemy.gameObject.activeSelf);
		float gravity = scene.player.gravityScale;
		events.ChangeState(EventGame.UFOIn);
		// Normal, set straight after UFOIn, must hide the UFO within 80 frames and leave gravity
		// as it was.
		events.ChangeState(EventGame.Normal);
		Do("wait 80");
		Assert.False(scene.ufo.gameObject.activeSelf);
		Assert.Equal(gravity, scene.player.gravityScale);
	}

	[Fact]
	public void TheBackKeyOnlyTogglesMenuAndExitAndWaitsForAnimations()
	{
		Start();
		// While UIManager animates, Escape and the click are ignored and the phase stays MainMenu;
		// afterwards Escape does nothing in Pregame or Ingame.
		UIManager.StartAnimate();
		Do("key Escape", "click ToPregame");
		Assert.Equal(PhaseGame.MainMenu, game.phaseGame);
		UIManager.StopAnimate();
		Do("click ToPregame", "key Escape");
		Assert.Equal(PhaseGame.Pregame, game.phaseGame);
		Do("tap", "key Escape");
		Assert.Equal(PhaseGame.Ingame, game.phaseGame);
	}

	[Fact]
	public void APaidPurchaseRemovesTheAdsForGood()
	{
		Start();
		GoogleIAB.pay = true;
		Do("click RemoveAds");
		Assert.True(scene.removeAdsElement.success.activeSelf);
		Assert.False(scene.removeAdsButton.activeSelf);
		Assert.Contains("\"isRemovedAds\":true", PlayerPrefs.GetString("PlayerData", null));
		// A full round after the purchase must reach game over with no interstitial in the log.
		Do("click ToMainMenu", "click ToPregame", "tap", "wait 200");
		Assert.True(scene.gameOver.activeSelf);
		Assert.DoesNotContain("showInterstitial", Log);
	}

	[Fact]
	public void TheBillingWrapperTakesOneRequestAtATime()
	{
		Start();
		JalnovexAndroidIAP iap = JalnovexAndroidIAP.Instance;
		typeof(JalnovexAndroidIAP).GetProperty("isProcess").SetValue(iap, true);
		int answers = 0;
		JalnovexAndroidIAP.Purchase("managedremoveads", (ok, p) => answers++);
		JalnovexAndroidIAP.Consume("managedremoveads", (ok, p) => answers++);
		JalnovexAndroidIAP.PurchaseAndConsume("managedremoveads", (ok, p) => answers++);
		JalnovexAndroidIAP.Query((ok, p) => answers++);
		// With isProcess set, all four requests are dropped and no callback runs; once it is
		// cleared, the next purchase answers before the call returns.
		Assert.Equal(0, answers);
		typeof(JalnovexAndroidIAP).GetProperty("isProcess").SetValue(iap, false);
		JalnovexAndroidIAP.Purchase("managedremoveads", (ok, p) => answers++);
		Assert.Equal(1, answers);
	}

	/// <summary>
	/// In these rows an owned copy is consumed with no purchase; an unowned, paid one is bought and
	/// then consumed; and an unowned, unpaid one has its purchase tried, which fails. Here bought
	/// means the purchase line was logged. Every row ends with nothing owned and no request in
	/// process.
	/// </summary>
	[Theory]
	[InlineData(true, false, true, false)]
	[InlineData(false, true, true, true)]
	[InlineData(false, false, false, true)]
	public void PurchaseAndConsumeUsesAnOwnedCopyElseBuysThenConsumes(bool owned, bool pay, bool success, bool bought)
	{
		Start();
		if (owned) GoogleIAB.owned.Add("managedremoveads");
		GoogleIAB.pay = pay;
		bool? answer = null;
		JalnovexAndroidIAP.PurchaseAndConsume("managedremoveads", (ok, p) => answer = ok);
		Assert.Equal(success, answer);
		Assert.Equal(bought, Log.Contains("JalnovexAndroidIAP|Purchase: managedremoveads"));
		Assert.Empty(GoogleIAB.owned);
		Assert.False(JalnovexAndroidIAP.Instance.isProcess);
	}

	[Fact]
	public void ItemsAreAvailableOnlyAfterAQueryThatListsThem()
	{
		Start();
		Assert.False(JalnovexAndroidIAP.IsItemAvailable("managedremoveads"));
		bool? answer = null;
		JalnovexAndroidIAP.Query((ok, owned) => answer = ok);
		Assert.True(answer);
		Assert.True(JalnovexAndroidIAP.IsItemAvailable("managedremoveads"));
		Assert.False(JalnovexAndroidIAP.IsItemAvailable("other"));
	}

	[Theory]
	[InlineData(false, true, true, "managedremoveads")]
	[InlineData(true, true, true, "android.test.purchased")]
	[InlineData(false, false, false, "managedremoveads")]
	public void GarnoviaBuysThenConsumesItsOwnOrTheTestProduct(bool isTest, bool pay, bool success, string product)
	{
		GameObject go = new GameObject("Billing");
		// The object is off while the component's fields are set, so SetActive(true) wakes it with
		// them in place; AddComponent wakes only an object that is already active.
		go.SetActive(false);
		GarnoviaBillingControler billing = go.AddComponent<GarnoviaBillingControler>();
		billing.publishKey = "placeholder";
		billing.purchasesList = new[] { "managedremoveads" };
		billing.isTest = isTest;
		go.SetActive(true);
		GoogleIAB.pay = pay;
		bool? answer = null;
		string answered = null;
		// With isTest set, the answer names the test product instead of the one asked for.
		GarnoviaBillingControler.PurchaseAndConsume("managedremoveads", (ok, id) => { answer = ok; answered = id; });
		Assert.Equal(success, answer);
		Assert.Equal(product, answered);
		Assert.Empty(GoogleIAB.owned);
	}

	[Fact]
	public void FailedAdLoadsAreRetriedThreeTimesAStreak()
	{
		Start();
		CBBinding.failLoads = true;
		JalnovexChartboost ads = JalnovexChartboost.Instance;
		ads.ShowAds(ok => { });
		int before = Count("Chartboost|cacheInterstitial");
		Do("key Escape");
		// The frame run by Escape must bring four more cache lines, one attempt and three retries,
		// and leave the cache empty; ForceCache then starts a new streak of four.
		Assert.Equal(before + 4, Count("Chartboost|cacheInterstitial"));
		Assert.False(ads.isCacheAds);
		ads.ForceCache();
		Assert.Equal(before + 8, Count("Chartboost|cacheInterstitial"));
		// A destroyed wrapper, as on a scene change, no longer answers a failed load.
		Object.Destroy(ads.gameObject);
		CBBinding.cacheInterstitial(null);
		// The direct call logs once and brings no retry.
		Assert.Equal(before + 9, Count("Chartboost|cacheInterstitial"));
	}

	/// <summary>
	/// Counts the lines that equal the text exactly once trimmed, so each call is counted once.
	/// </summary>
	int Count(string line) => Log.Split('\n').Count(l => l.Trim() == line);

	[Theory]
	[InlineData(0f, false)]
	[InlineData(1f, true)]
	public void TheAdChanceSkipsAds(float chance, bool shown)
	{
		Start();
		JalnovexChartboost ads = JalnovexChartboost.Instance;
		Set(ads, "isUseChance", true);
		Set(ads, "adsChance", chance);
		bool? answer = null;
		ads.ShowAds(ok => answer = ok);
		// A chance of 0 answers false at once with no ad; a chance of 1 shows the ad and leaves
		// the answer unset until it closes.
		Assert.Equal(shown ? null : false, answer);
		Assert.Equal(shown, Log.Contains("showInterstitial"));
	}

	[Fact]
	public void TheAdTimeDelayHoldsTheNextAdAndTheBackKeyClosesIt()
	{
		Start();
		JalnovexChartboost ads = JalnovexChartboost.Instance;
		Set(ads, "isUseTimeDelay", true);
		Set(ads, "adsTimeDelay", 1f);
		Assert.False(CBBinding.onBackPressed());
		bool? answer = null;
		ads.ShowAds(ok => answer = ok);
		Assert.True(ads.isShowing);
		Do("key Escape");
		Assert.True(answer);
		Assert.False(ads.isShowing);
		ads.ShowAds(ok => answer = ok);
		// Right after an ad closes, the 1 s delay makes the next request answer false.
		Assert.False(answer);
		Do("wait 50");
		ads.ShowAds(ok => answer = ok);
		Assert.True(ads.isShowing);
	}
}
