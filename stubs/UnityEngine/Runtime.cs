// Stand-in for the rest of UnityEngine that the game calls: animator states, camera, sound, time,
// input, log, saved preferences (kept in a file), yield instructions and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>One current state, shared by all layers. normalizedTime is seconds in the state / 1 s.</summary>
	public class Animator : Behaviour
	{
		public string state = "";
		float seconds;
		// The controller's data: a trigger that enters a state of another name, a state that is followed by another at 1.
		public readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
		public readonly Dictionary<string, string> next = new Dictionary<string, string>();

		public void SetTrigger(string name) => Play(triggers.TryGetValue(name, out string s) ? s : name, 0, 0);

		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			seconds = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(state, seconds);

		internal void Advance(float dt)
		{
			seconds += dt;
			if (seconds >= 1 && next.TryGetValue(state, out string s)) Play(s, 0, 0);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		public float normalizedTime { get; }
		public AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
		public bool IsName(string name) => name == state;
	}

	public class Renderer : Behaviour
	{
		public string sortingLayerName;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color;
	}

	public class Sprite : Object { }

	public class ParticleSystem : Component { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main => Engine.objects.SelectMany(g => g.components).OfType<Camera>().FirstOrDefault();
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() => Debug.Log("Sound: " + clip.name);
	}

	public static class Time
	{
		public static float deltaTime => Engine.frameTime;
		public static float realtimeSinceStartup => Engine.time;
	}

	public enum KeyCode { A, Escape }

	/// <summary>A press or release that the host makes counts for the one frame after it.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static bool pendingMouse;
		static bool mouse;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && mouse;

		internal static void Latch()
		{
			down.Clear();
			down.UnionWith(pendingDown);
			pendingDown.Clear();
			up.Clear();
			up.UnionWith(pendingUp);
			pendingUp.Clear();
			mouse = pendingMouse;
			pendingMouse = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
	}

	public static class Application
	{
		public static void Quit() => Engine.quit = true;
	}

	/// <summary>Saved strings, kept in a JSON file so that they survive a restart.</summary>
	public static class PlayerPrefs
	{
		public static string path = "PlayerPrefs.json";

		static Dictionary<string, string> Read() => File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue) => Read().TryGetValue(key, out string value) ? value : defaultValue;

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> all = Read();
			all[key] = value;
			File.WriteAllText(path, JsonSerializer.Serialize(all));
		}

		public static void DeleteAll() => File.Delete(path);
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
