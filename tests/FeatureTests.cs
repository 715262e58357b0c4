/*
 * Xunit tests that each begin from GameTest's cleared engine and store, build the scene with Start
 * or Play, and drive it with the host's text commands ("tap", "wait N", "click X", "key K") and
 * with Fly. They then assert on the game phase, which objects are active, positions, and lines in
 * the console log. Within a test the steps run in order, and later asserts rest on the state that
 * earlier commands left behind. The figure 3 * 0.02f is the distance the tests expect the ground
 * and the blocks to scroll in one frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each feature of the game, through the host's scene and commands.</summary>
public class FeatureTests : GameTest
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void StartLoadsTheSavedDataShowsTheMainMenuAndScrollsTheGround(bool removedAds)
	{
		// Written before Start so that the game loads it; ToLower turns the bool's "True" into
		// JSON's true.
		PlayerPrefs.SetString("PlayerData", "{\"bestScore\":7,\"isRemovedAds\":" + removedAds.ToString().ToLower() + "}");
		Start();
		Assert.Equal(PhaseGame.MainMenu, game.phaseGame);
		Assert.True(scene.mainMenu.activeSelf);
		Assert.Equal(7, GameData.Instance.playerData.bestScore);
		Assert.Equal(!removedAds, scene.removeAdsButton.activeSelf);
		float x = groundX;
		Do("wait 10");
		// Ten frames at 3 * 0.02 each, so the first ground child must sit 0.6 units further left,
		// to three decimals.
		Assert.Equal(x - 10 * 3 * 0.02f, groundX, 3);
	}

	[Fact]
	public void MenusLeadToARoundAndBack()
	{
		Start();
		Do("key Escape");
		Assert.Equal(PhaseGame.ExitGame, game.phaseGame);
		Assert.True(scene.exitGame.activeSelf);
		// The second Escape leaves the exit screen, and ToPregame followed by tap starts the
		// round.
		Do("key Escape", "click ToPregame", "tap");
		Assert.Equal(PhaseGame.Ingame, game.phaseGame);
		Fly(400, () => game.score == 1);
		Do("wait 150");
		Assert.True(scene.gameOver.activeSelf);
		Do("click ToPregame", "wait 50");
		Assert.Equal(PhaseGame.Pregame, game.phaseGame);
		Assert.Equal(0, game.score);
		Assert.Empty(scene.obstacles.listBlock);
		// After ToPregame and 50 frames the round is reset: no score, no blocks, and the bird back
		// at height 1.
		Assert.Equal(1, birdY, 3);
		Do("tap", "wait 150", "click ToMainMenu");
		Assert.Equal(PhaseGame.MainMenu, game.phaseGame);
		float x = groundX;
		Do("wait 1");
		Assert.True(groundX < x);
		Do("key Escape", "click ExitGame");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ATapFlapsAndGravityPullsAndTilts()
	{
		Play();
		Assert.Contains("Sound: Flap", Log);
		Do("wait 5");
		// Starting from about height 1, the flap must lift the bird past 1.3 within five frames
		// with its nose up; 40 frames later it falls with its nose down.
		Assert.True(birdY > 1.3f);
		Assert.True(scene.player.transform.rotation.z > 0);
		Do("wait 40");
		Assert.True(scene.player.GetComponent<Rigidbody2D>().velocity.y < 0);
		Assert.True(scene.player.transform.rotation.z < 0);
	}

	[Fact]
	public void ObstaclesArePlacedFlushScrolledAndReleased()
	{
		Play();
		ObstacleManager obstacles = scene.obstacles;
		BlockGizmos first = obstacles.listBlock[0];
		Assert.Contains(first, obstacles.listLevel[0].listActive);
		float x = first.transform.position.x;
		Fly(1);
		Assert.Equal(x - 3 * 0.02f, first.transform.position.x, 3);
		Fly(200, () => !obstacles.listBlock.Contains(first));
		Assert.False(first.gameObject.activeSelf);
		Assert.Contains(first, obstacles.listLevel[0].listPool);
		// Flush, but for the one frame's scroll that a block placed inside the scroll loop takes at once.
		for (int i = 1; i < obstacles.listBlock.Count; i++)
		{
			BlockGizmos a = obstacles.listBlock[i - 1], b = obstacles.listBlock[i];
			// This is zero when b's left edge meets a's right edge: with a at x 0, both 2 wide and
			// b at 2, it gives 0 + 2 - 2 = 0, while a b placed and then scrolled once sits at 1.94
			// and gives 0.06.
			Assert.InRange(a.transform.position.x + (a.size.x + b.size.x) / 2 - b.transform.position.x, -0.001f, 3 * 0.02f + 0.001f);
		}
	}

	[Fact]
	public void AScoreGateAddsOneAndTheLabelShowsIt()
	{
		Play();
		Fly(400, () => game.score == 1);
		Assert.Equal(1, game.score);
		Assert.Equal("1", scene.ui.score.text);
	}

	[Fact]
	public void ALaserKillsAndTheGameOverScreenWaitsForTheLanding()
	{
		Play();
		// The laser is placed at x -1, 2.5 above the bird, where it must end the round within a
		// single frame.
		BlockGizmos laser = scene.obstacles.listLevel[1].listPool.Find(b => b.gameObject.name == "Laser");
		laser.gameObject.SetActive(true);
		laser.transform.position = new Vector3(-1, birdY + 2.5f, 0);
		Do("wait 1");
		Assert.Equal(PhaseGame.GameOver, game.phaseGame);
		Assert.Contains("Sound: Laser", Log);
		Assert.True(scene.player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Turkey"));
		Assert.True(scene.player.particleSmoke.activeSelf);
		Assert.False(scene.gameOver.activeSelf);
		// The game-over screen stays hidden until the falling bird reaches the ground.
		Do("wait 100");
		Assert.True(scene.player.isGrounded);
		Assert.True(scene.gameOver.activeSelf);
		Assert.False(scene.player.ghost.activeSelf);
	}

	[Fact]
	public void GameOverGivesTheMedalSavesTheBestAndShowsAnAd()
	{
		Play();
		Fly(600, () => game.score == 2);
		// A score of 2 against the best in the fresh store gives the happy medal, and after the
		// round the ground stops scrolling.
		Do("wait 200");
		float x = groundX;
		Do("wait 1");
		Assert.Equal(x, groundX);
		Assert.True(scene.gameOverElement.medalHappy.activeSelf);
		Assert.True(scene.gameOverElement.newScore.gameObject.activeSelf);
		Assert.Equal("2", scene.gameOverElement.bestScore.text);
		Assert.Contains("showInterstitial", Log);
		// Engine.Reset leaves the PlayerPrefs file alone, so a second Start reads the best score
		// saved at game over.
		Engine.Reset();
		Start();
		Assert.Equal(2, GameData.Instance.playerData.bestScore);
	}

	[Fact]
	public void TheUFOGateReversesGravityUntilItsOutGate()
	{
		Play();
		float gravity = scene.player.gravityScale;
		BlockGizmos ufoBlock = scene.obstacles.listLevel[1].listPool.Find(b => b.gameObject.name == "UFO");
		ufoBlock.gameObject.SetActive(true);
		ufoBlock.transform.position = new Vector3(2, 0, 0);
		// One frame after the UFO block is put at x 2, the UFOIn event starts; Fly keeps tapping
		// correctly under reversed gravity because it checks the sign of the player's force.
		Fly(1);
		Assert.Equal(EventGame.UFOIn, EventManager.instance.state);
		Assert.Contains("Sound: UFO-Flyin", Log);
		Fly(60);
		Assert.Equal(-gravity, scene.player.gravityScale);
		// Moving the block behind the bird, to x -4, ends the event and restores gravity without
		// ending the round.
		ufoBlock.transform.position = new Vector3(-4, 0, 0);
		Fly(60);
		Assert.Equal(EventGame.UFOOut, EventManager.instance.state);
		Assert.Equal(gravity, scene.player.gravityScale);
		Assert.Equal(PhaseGame.Ingame, game.phaseGame);
		Do("key A");
		Assert.Equal("MoveIn", scene.ufo.state);
	}

	[Fact]
	public void AnUnpaidRemoveAdsClickShowsTheFailure()
	{
		Start();
		// GameTest sets GoogleIAB.pay to false, so the purchase fails and the button stays.
		Do("click RemoveAds");
		Assert.Equal(PhaseGame.Purchase, game.phaseGame);
		Assert.True(scene.removeAdsResult.activeSelf);
		Assert.True(scene.removeAdsElement.failure.activeSelf);
		Assert.False(scene.removeAdsElement.success.activeSelf);
		Assert.True(scene.removeAdsButton.activeSelf);
		Assert.False(GameData.Instance.playerData.isRemovedAds);
	}

	[Fact]
	public void MoreGamesOpensTheWallUntilTheBackKey()
	{
		Start();
		Do("click MoreGame");
		Assert.Contains("the more-apps wall is open", Log);
		Do("key Escape");
		Assert.Contains("JalnovexChartboost|OnMoreAppsCloseEvent", Log);
	}

	[Fact]
	public void TheInventoryExamplesEquipListedAndRandomItems()
	{
		Start();
		Assert.Equal(new[] { 10, 12 }, scene.equipment.equipped.Select(i => i.baseItem.id));
		Assert.Contains("Can't resolve the item ID of 99", Log);
		Assert.Null(scene.equipment.GetComponent<EquipItems>());
		// The "equip" command must add a third item, taken from the first database, with a level
		// inside its base item's range.
		Do("equip");
		InvGameItem item = scene.equipment.equipped[2];
		Assert.Contains(item.baseItem, InvDatabase.list[0].items);
		Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
	}
}
