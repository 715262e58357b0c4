/*
 * Runs the scene from Scene.Build as a console program. After three frames it reads commands from
 * standard input until input ends or Engine.quit is set, skipping blank lines and lines that start
 * with #. Each command is echoed, carried out by Run, and followed by one line from Status. Run
 * turns a command into engine input or a message sent to the UIManager object, then steps frames
 * so the game reacts before Status reads the panels and the GameManager, GameData and EventManager
 * singletons.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The console host: does the engine's part for the scene of Scene.Build, reads one command a line
/// and prints one status line after each.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scene scene = Scene.Build();
		// Three frames run each active component's Start, and any coroutine it starts, before the
		// first status line.
		Engine.Step(3);
		Console.WriteLine(Status(scene));
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.Trim().StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			Run(scene, line);
			Console.WriteLine(Status(scene));
		}
	}

	/// <summary>Carries out one command: tap, key NAME, wait N, click NAME or equip.</summary>
	public static void Run(Scene scene, string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "tap":
				Engine.PressMouse();
				// A tap presses every shown full-screen button by sending its message to
				// UIManager. ToList fixes the matching buttons before any message goes out, so a
				// button shown by a handler is not pressed in the same tap.
				foreach (var b in scene.buttons.Where(b => b.fullScreen && b.button.activeInHierarchy).ToList()) scene.ui.gameObject.SendMessage(b.message);
				Engine.Step();
				break;
			case "key":
				// An unknown key name prints every KeyCode name and presses nothing.
				if (!Enum.TryParse(arg, out KeyCode key))
				{
					Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
					break;
				}
				// The press and the release each get their own frame.
				Engine.PressKey(key);
				Engine.Step();
				Engine.ReleaseKey(key);
				Engine.Step();
				break;
			case "wait":
				// A missing or non-numeric count steps one frame; "wait 50" is 1 s at 0.02 s a
				// frame.
				Engine.Step(int.TryParse(arg, out int frames) ? frames : 1);
				break;
			case "click":
				// The name must match a shown button's message exactly, case included.
				if (!scene.buttons.Any(b => b.message == arg && b.button.activeInHierarchy))
				{
					Console.WriteLine("no " + arg + " button is shown");
					break;
				}
				scene.ui.gameObject.SendMessage(arg);
				Engine.Step();
				break;
			case "equip":
				// The list printed holds every equipped item, including those equipped when the
				// scene woke.
				scene.randomItem.gameObject.SendMessage("OnClick");
				Engine.Step();
				Console.WriteLine("equipped: " + string.Join(", ", scene.equipment.equipped.Select(i => i.baseItem.name + " (" + i.quality + ", level " + i.itemLevel + ")")));
				break;
			default:
				Console.WriteLine("commands: tap, key Escape, key A, wait N, click NAME, equip");
				break;
		}
	}

	public static string Status(Scene scene)
	{
		GameManager game = GameManager.Instance;
		// Each of the six panels that is active itself is listed by name, joined by "+", for
		// example "MainMenu+RemoveAdsResult".
		string panel = string.Join("+", new[] { scene.mainMenu, scene.preGame, scene.inGame, scene.gameOver, scene.exitGame, scene.removeAdsResult }.Where(p => p.activeSelf).Select(p => p.name));
		if (scene.gameOver.activeSelf)
		{
			GameOverElement g = scene.gameOverElement;
			// Only the first active medal is named, checked in the order Happy, SoSo, Bad.
			string medal = g.medalHappy.activeSelf ? "Happy" : g.medalSoSo.activeSelf ? "SoSo" : g.medalBad.activeSelf ? "Bad" : "none";
			panel += "[medal " + medal + ", score " + g.score.text + ", best " + g.bestScore.text + (g.newScore.gameObject.activeSelf ? ", new best" : "") + "]";
		}
		if (scene.removeAdsResult.activeSelf) panel += scene.removeAdsElement.success.activeSelf ? "[success]" : "[failure]";
		return $"[{Engine.time:0.00}s] phase {game.phaseGame} | score {game.score} | best {GameData.Instance.playerData.bestScore} | bird {(Vector2)scene.player.transform.position}"
			+ $"{(scene.player.gameObject.activeSelf ? "" : " hidden")} | event {EventManager.instance.state} | panel {panel} | remove-ads button {(scene.removeAdsButton.activeSelf ? "shown" : "hidden")}";
	}
}
