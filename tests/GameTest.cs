using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Chartboost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, an empty PlayerPrefs store, an unpaid store and ads that
/// load; it drives the host's scene with the host's own commands and reads the log.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter log = new StringWriter();
	protected Scene scene;

	protected GameTest()
	{
		Console.SetOut(log);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		GoogleIAB.pay = false;
		GoogleIAB.owned.Clear();
		CBBinding.failLoads = false;
	}

	public void Dispose() => Console.SetOut(console);

	protected static GameManager game => GameManager.Instance;
	protected float birdY => scene.player.transform.position.y;
	protected string Log => log.ToString();
	protected float groundX => scene.ground.transform.Cast<Transform>().First().position.x;

	protected void Start()
	{
		scene = Scene.Build();
		Engine.Step(3);
	}

	protected void Do(params string[] commands)
	{
		foreach (string command in commands) Program.Run(scene, command);
	}

	/// <summary>Play, then tap to start the round.</summary>
	protected void Play()
	{
		Start();
		Do("click ToPregame", "tap");
	}

	/// <summary>Flies as a player would: a tap whenever the bird sinks below its line (rises above it under reversed gravity).</summary>
	protected void Fly(int frames, Func<bool> until = null)
	{
		for (int i = 0; i < frames && until?.Invoke() != true; i++)
		{
			Do((scene.player.force > 0 ? birdY < 0.6f : birdY > 1.4f) ? "tap" : "wait 1");
		}
	}

	protected static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
