/*
 * Builds the game's scene in code and hands its key objects to the console host through public
 * fields. Build sets root first and keeps it inactive, creates every object beneath it, sets each
 * component's fields, and activates root only at the end, so no component under it is active while
 * its references are still unset. Add places a child under a parent or under root. Box gives an
 * object a sized collider. Panel and Button build the UI and record each button in buttons. Block,
 * Pipes and EventGates lay out the obstacle pool blocks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds in code the scene that the editor would hold: the game's own components with the values
/// set in the inspector. No art: plain objects stand where sprites would be.
/// </summary>
public class Scene
{
	/// <summary>
	/// Ground pieces sit on layer 8, so Player's groundMask is 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int groundLayer = 8;
	/// <summary>
	/// Each name becomes a bare clip in SoundManager.audioSFX, in this order.
	/// </summary>
	static readonly string[] sounds = { "Flap", "Hit", "Laser", "UFO-Flyin", "UFO-Flyout", "Comet", "Button" };

	/// <summary>
	/// Every object made without a parent goes under root, so activating root activates the whole
	/// scene.
	/// </summary>
	GameObject root;
	public Player player;
	public UIManager ui;
	public GameObject mainMenu, preGame, inGame, gameOver, exitGame, removeAdsResult, removeAdsButton;
	public GameOverElement gameOverElement;
	public RemoveAdsElement removeAdsElement;
	public Slide ground;
	public ObstacleManager obstacles;
	public Animator ufo, meteor, enemy;
	public InvEquipment equipment;
	public EquipRandomItem randomItem;
	/// <summary>The UI buttons: the object, the message it sends to UIManager, and whether a tap anywhere presses it.</summary>
	public readonly List<(GameObject button, string message, bool fullScreen)> buttons = new List<(GameObject, string, bool)>();

	/// <summary>
	/// Positions are local to the parent. With no parent the object goes under root, which Build
	/// therefore sets before the first Add.
	/// </summary>
	GameObject Add(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = (parent ?? root).transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The collider is a trigger only when asked. The tag is changed only when one is given.
	/// </summary>
	static Collider2D Box(GameObject go, float width, float height, bool trigger = false, string tag = null)
	{
		Collider2D box = go.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		if (tag != null) go.tag = tag;
		return box;
	}

	/// <summary>
	/// The object is named after its message, so the click command can use the same name.
	/// </summary>
	GameObject Button(GameObject panel, string message, bool fullScreen = false)
	{
		GameObject button = Add(message, panel);
		buttons.Add((button, message, fullScreen));
		return button;
	}

	/// <summary>
	/// Every panel hangs from root; only MainMenu is built shown.
	/// </summary>
	GameObject Panel(string name, bool shown)
	{
		GameObject panel = Add(name);
		panel.SetActive(shown);
		return panel;
	}

	/// <summary>A block of the obstacle pools, size wide and 10 high.</summary>
	BlockGizmos Block(LevelObstacle level, string name, float width = 4)
	{
		// Every block is 10 high; only its width varies, 4 by default.
		BlockGizmos block = Add(name, level.gameObject).AddComponent<BlockGizmos>();
		block.size = new Vector3(width, 10, 0);
		return block;
	}

	/// <summary>A pipe above and one below a gap of 4 around gapY, with a score gate in the gap.</summary>
	void Pipes(GameObject parent, float gapY, string tag = null)
	{
		// Worked for gapY 1: top is 3 and bottom is -1. The top pipe is centred at 4.5 and 3 high
		// (3 to 6); the bottom pipe is centred at -3.5 and 5 high (-6 to -1). Both pipes reach y
		// ±6, whatever the gap.
		float top = gapY + 2, bottom = gapY - 2;
		// A tag also makes the pipes triggers: tagged pipes are trigger beams, untagged ones are
		// solid colliders.
		Box(Add("Top", parent, 0, (top + 6) / 2), 1, 6 - top, tag != null, tag);
		Box(Add("Bottom", parent, 0, (bottom - 6) / 2), 1, bottom + 6, tag != null, tag);
		// The score gate fills the 4-high gap and is always a trigger tagged TriggerScore.
		Box(Add("Score", parent, 0, gapY), 0.2f, 4, true, "TriggerScore");
	}

	void EventGates(LevelObstacle level, string name, EventGame eventIn, EventGame eventOut)
	{
		// Event blocks are 8 wide: the In gate sits at x -3, the Out gate at x 3, and the score
		// gate in the middle.
		BlockGizmos block = Block(level, name, 8);
		Add("In", block.gameObject, -3).AddComponent<TriggerEvent>().eventGame = eventIn;
		Add("Out", block.gameObject, 3).AddComponent<TriggerEvent>().eventGame = eventOut;
		// The loop runs before the score gate is added, so only In and Out get these untagged
		// 20-high triggers.
		foreach (Transform gate in block.transform) Box(gate.gameObject, 0.2f, 20, true);
		Box(Add("Score", block.gameObject), 0.2f, 20, true, "TriggerScore");
	}

	public static Scene Build()
	{
		Scene s = new Scene();
		s.root = new GameObject("Scene");
		// Root stays inactive until the end of Build, so nothing below it is active while it is
		// being wired.
		s.root.SetActive(false);
		// The camera sits at z -10, in front of the scene plane.
		s.Add("Main Camera", null, 0, 0).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

		// Managers: the ad and billing wrappers first, so that they are ready when GameControl asks.
		s.Add("JalnovexChartboost").AddComponent<JalnovexChartboost>();
		// The billing wrapper is given one product ID.
		JalnovexAndroidIAP iap = s.Add("JalnovexAndroidIAP").AddComponent<JalnovexAndroidIAP>();
		iap.purchasesList = new[] { "managedremoveads" };
		iap.publishKey = "placeholder-publish-key";
		// GameManager, GameData and GameControl share one object.
		GameObject managers = s.Add("GameManager");
		GameManager gameManager = managers.AddComponent<GameManager>();
		managers.AddComponent<GameData>();
		managers.AddComponent<GameControl>();
		SoundManager soundManager = s.Add("SoundManager").AddComponent<SoundManager>();
		foreach (string name in sounds) soundManager.audioSFX.Add(new AudioClip { name = name });

		// The ground: a strip of linked blocks on the ground layer.
		GameObject ground = s.Add("Ground");
		s.ground = ground.AddComponent<Slide>();
		s.ground.speed = 3;
		List<BlockGizmos> strip = new List<BlockGizmos>();
		for (int i = 0; i < 6; i++)
		{
			// Six pieces, each 4 wide, at x -8, -4, 0, 4, 8 and 12 and y -4.5: a strip 24 wide.
			GameObject piece = s.Add("Ground" + i, ground, -8 + 4 * i, -4.5f);
			piece.layer = groundLayer;
			Box(piece, 4, 2);
			BlockGizmos block = piece.AddComponent<BlockGizmos>();
			block.size = new Vector3(4, 2, 0);
			strip.Add(block);
		}
		// Each piece links to the one before it, wrapping around: (0 + 6 - 1) % 6 links piece 0 to
		// piece 5.
		for (int i = 0; i < strip.Count; i++) strip[i].blockLink = strip[(i + strip.Count - 1) % strip.Count];

		// The obstacles: two levels of pooled blocks.
		GameObject obstacles = s.Add("Obstacles");
		s.obstacles = obstacles.AddComponent<ObstacleManager>();
		// Obstacles scroll at the ground's speed of 3.
		s.obstacles.speed = 3;
		LevelObstacle level1 = s.Add("Level1", obstacles).AddComponent<LevelObstacle>();
		level1.round = 3;
		// Level1 holds three plain pipe blocks, with gaps centred at 0.5, 1 and 1.5.
		foreach (float gapY in new[] { 0.5f, 1, 1.5f }) s.Pipes(s.Block(level1, "Pipes").gameObject, gapY);
		LevelObstacle level2 = s.Add("Level2", obstacles).AddComponent<LevelObstacle>();
		level2.round = 4;
		BlockGizmos laser = s.Block(level2, "Laser");
		s.Pipes(laser.gameObject, 1, "TriggerLaser");
		// Only the two tagged pipes get ObstacleLaser; the score gate is tagged TriggerScore and
		// is skipped.
		foreach (Transform beam in laser.transform) if (beam.CompareTag("TriggerLaser")) beam.gameObject.AddComponent<ObstacleLaser>();
		// The pipes hang from a child that starts at y -0.5 in its block, and ObstacleMove is
		// given (0, 1.5) as toPosition.
		GameObject mover = s.Add("Mover", s.Block(level2, "MovingPipes").gameObject, 0, -0.5f);
		ObstacleMove move = mover.AddComponent<ObstacleMove>();
		move.toPosition = new Vector2(0, 1.5f);
		s.Pipes(mover, 1);
		BlockGizmos shake = s.Block(level2, "ShakingPipes");
		shake.gameObject.AddComponent<ObstacleShake>();
		s.Pipes(shake.gameObject, 1);
		// Level2 gets three 8-wide event blocks, one each for the UFO, the meteor and the enemy.
		s.EventGates(level2, "UFO", EventGame.UFOIn, EventGame.UFOOut);
		s.EventGates(level2, "Meteor", EventGame.MeteorIn, EventGame.MeteorOut);
		s.EventGates(level2, "Enemy", EventGame.EnemyIn, EventGame.EnemyOut);

		// The player.
		GameObject bird = s.Add("Player", null, -1, 1);
		bird.tag = "Player";
		// The body's own gravity is 0; Player is given its own gravityScale of 20.
		bird.AddComponent<Rigidbody2D>().gravityScale = 0;
		bird.AddComponent<CircleCollider2D>().radius = 0.3f;
		Animator animator = bird.AddComponent<Animator>();
		animator.state = "Fly";
		animator.triggers["OnTurkey"] = "Turkey";
		s.player = bird.AddComponent<Player>();
		s.player.gravityScale = 20;
		s.player.force = 300;
		s.player.isImortal = false;
		// The mask works out to 256, the bit for groundLayer.
		s.player.groundMask = 1 << groundLayer;
		s.player.ghost = s.Add("Ghost", bird);
		s.player.particleSmoke = s.Add("Smoke", bird);
		s.player.particleSmoke.AddComponent<ParticleSystem>();
		s.player.particleSmoke.AddComponent<Renderer>();
		s.player.particleSmoke.AddComponent<SetLayerParticle>().sorting = "Effect";
		s.player.effect = s.Panel("HitEffect", false); // the prefab that Player copies
		gameManager.player = s.player;

		// The events: the UFO above the bird's path, the meteor, the enemy below it.
		EventManager events = s.Add("EventManager").AddComponent<EventManager>();
		// The chained assignment gives the scene and EventManager the same Animator.
		s.ufo = events.ufo = s.Add("UFO", events.gameObject, -1, 4.2f).AddComponent<Animator>();
		Box(s.ufo.gameObject, 3, 1, true, "TriggerUFO");
		s.ufo.next["MoveIn"] = "Idle";
		s.meteor = events.meteor = s.Add("Meteor", events.gameObject, 3, 6).AddComponent<Animator>();
		s.enemy = events.enemy = s.Add("Enemy", events.gameObject, -1, -2.5f).AddComponent<Animator>();
		// The enemy's 1 by 1 trigger is tagged Enemy.
		Box(s.enemy.gameObject, 1, 1, true, "Enemy");
		events.lightufo = s.Add("LightUFO", events.gameObject).AddComponent<SpriteRenderer>();

		// The interface.
		s.mainMenu = s.Panel("MainMenu", true);
		s.Button(s.mainMenu, "ToPregame");
		s.removeAdsButton = s.Button(s.mainMenu, "RemoveAds");
		s.Button(s.mainMenu, "MoreGame");
		s.Button(s.mainMenu, "ToExitGame");
		s.preGame = s.Panel("PreGame", false);
		// ToInGame is the only full-screen button, so it is the one a tap presses.
		s.Button(s.preGame, "ToInGame", true);
		s.inGame = s.Panel("InGame", false);
		s.gameOver = s.Panel("GameOver", false);
		s.gameOver.AddComponent<Animator>();
		s.gameOverElement = s.gameOver.AddComponent<GameOverElement>();
		s.gameOverElement.newScore = s.Add("NewScore", s.gameOver).AddComponent<UI2DSprite>();
		s.gameOverElement.medalBad = s.Add("MedalBad", s.gameOver);
		s.gameOverElement.medalSoSo = s.Add("MedalSoSo", s.gameOver);
		s.gameOverElement.medalHappy = s.Add("MedalHappy", s.gameOver);
		s.gameOverElement.score = s.Add("Score", s.gameOver).AddComponent<UILabel>();
		s.gameOverElement.bestScore = s.Add("BestScore", s.gameOver).AddComponent<UILabel>();
		s.Button(s.gameOver, "ToPregame");
		s.Button(s.gameOver, "ToMainMenu");
		s.exitGame = s.Panel("ExitGame", false);
		s.Button(s.exitGame, "ExitGame");
		s.Button(s.exitGame, "ToMainMenu");
		s.removeAdsResult = s.Panel("RemoveAdsResult", false);
		s.removeAdsElement = s.removeAdsResult.AddComponent<RemoveAdsElement>();
		s.removeAdsElement.success = s.Add("Success", s.removeAdsResult);
		s.removeAdsElement.failure = s.Add("Failure", s.removeAdsResult);
		s.Button(s.removeAdsResult, "ToMainMenu");
		s.ui = s.Add("UI").AddComponent<UIManager>();
		s.ui.mainMenu = s.mainMenu;
		s.ui.preGame = s.preGame;
		s.ui.inGame = s.inGame;
		s.ui.gameOver = s.gameOver;
		s.ui.exitGame = s.exitGame;
		// After a purchase UIManager shows the RemoveAdsResult panel, and after success
		// RemoveAdsElement hides the button held in removeAds.
		s.ui.callBackRemoveAds = s.removeAdsResult;
		s.ui.removeAds = s.removeAdsButton;
		// The in-game score label hangs under InGame.
		s.ui.score = s.Add("Score", s.inGame).AddComponent<UILabel>();

		// The inventory examples.
		GameObject inventory = s.Add("Inventory");
		InvDatabase database = inventory.AddComponent<InvDatabase>();
		// Base items 10, 11 and 12, each with its own range of item levels.
		database.items.Add(new InvBaseItem { id = 10, name = "Sword", minItemLevel = 1, maxItemLevel = 5 });
		database.items.Add(new InvBaseItem { id = 11, name = "Shield", minItemLevel = 2, maxItemLevel = 6 });
		database.items.Add(new InvBaseItem { id = 12, name = "Helmet", minItemLevel = 1, maxItemLevel = 3 });
		s.equipment = inventory.AddComponent<InvEquipment>();
		// ID 99 matches no item in the database, so InvDatabase.FindByID gives null for it.
		inventory.AddComponent<EquipItems>().itemIDs = new[] { 10, 12, 99 };
		s.randomItem = inventory.AddComponent<EquipRandomItem>();
		s.randomItem.equipment = s.equipment;

		// Activating root last lets every component wake with all its fields already set.
		s.root.SetActive(true);
		return s;
	}
}
