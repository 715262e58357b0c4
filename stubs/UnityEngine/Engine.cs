// Stand-in for the Unity engine's player loop: messages by reflection, coroutines, delayed destroys,
// and the levers a host uses to step frames and press keys. One frame is 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame here lasts exactly 0.02 s and runs FixedUpdate once. In Unity frame times
		/// vary, and FixedUpdate can run zero or several times in a frame.
		/// </summary>
		public const float frameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frame, phase;
		public static bool quit;

		public static float time => frame * frameTime;

		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public int phase;
			public float wakeAt;
		}

		/// <summary>Destroys every object and starts the clock and the input again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Destroy(go);
			objects.Clear();
			routines.Clear();
			doomed.Clear();
			Physics2D.touching.Clear();
			Input.Latch();
			frame = 0;
			quit = false;
		}

		public static void PressKey(KeyCode key) => Input.pendingDown.Add(key);
		public static void ReleaseKey(KeyCode key) => Input.pendingUp.Add(key);
		public static void PressMouse() => Input.pendingMouse = true;

		/// <summary>Each frame: Start where due, FixedUpdate, the physics step, Update, animators, coroutines.</summary>
		public static void Step(int frames = 1)
		{
			for (int n = 0; n < frames && !quit; n++)
			{
				Input.Latch();
				foreach (Component c in Live())
				{
					if (c.started || !Active(c)) continue;
					c.started = true;
					if (Call(c, "Start", null) is IEnumerator body) Run((MonoBehaviour)c, "Start", body);
				}
				Broadcast("FixedUpdate");
				Physics2D.Step(frameTime);
				Broadcast("Update");
				foreach (Animator a in Live().OfType<Animator>()) a.Advance(frameTime);
				phase++;
				foreach (Routine r in routines.ToArray())
				{
					if (routines.Contains(r) && phase > r.phase && time >= r.wakeAt) Resume(r);
				}
				frame++;
				foreach (var d in doomed.ToArray())
				{
					if (d.Value <= time)
					{
						doomed.Remove(d);
						Destroy(d.Key);
					}
				}
			}
		}

		static List<Component> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
		static bool Active(Component c) => c && c.gameObject.activeInHierarchy;

		static void Broadcast(string message)
		{
			foreach (Component c in Live())
			{
				if (c.started && Active(c)) Call(c, message, null);
			}
		}

		internal static IEnumerable<T> All<T>() where T : Component => Live().OfType<T>().Where(Active);

		internal static void Send(GameObject go, string message, object value)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (Active(c)) Call(c, message, value);
			}
		}

		/// <summary>Awake for the components of an object that has become active, and of its children.</summary>
		internal static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken || !Active(c)) continue;
				c.awoken = true;
				Call(c, "Awake", null);
			}
			foreach (Transform child in go.transform) if (child.gameObject.activeInHierarchy) Wake(child.gameObject);
		}

		/// <summary>Public list and array fields start empty, as the editor's serializer leaves them.</summary>
		internal static void FillLists(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields())
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			}
			return methods[(type, name)] = found;
		}

		/// <summary>Calls a message whatever its access, converting the value to its parameter type.</summary>
		internal static object Call(Component c, string name, object value)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type type = ps[0].ParameterType;
				args = new[] { value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type) };
			}
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, string name, object value)
		{
			if (Call(owner, name, value) is IEnumerator body) Run(owner, name, body);
		}

		internal static void StopCoroutine(MonoBehaviour owner, string name) => routines.RemoveAll(r => r.owner == owner && r.name == name);

		static void Run(MonoBehaviour owner, string name, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, name = name, body = body };
			routines.Add(r);
			Resume(r);
		}

		// null and WaitForEndOfFrame go on at the next coroutine pass, WaitForSeconds once its time has come.
		static void Resume(Routine r)
		{
			bool more = false;
			if (Active(r.owner))
			{
				try
				{
					more = r.body.MoveNext();
				}
				catch (Exception e)
				{
					Console.WriteLine("Exception in " + r.owner.GetType().Name + "." + r.name + ": " + e);
				}
			}
			if (!more)
			{
				routines.Remove(r);
				return;
			}
			r.phase = phase;
			r.wakeAt = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
		}

		internal static void DestroyLater(Object obj, float t) => doomed.Add(new KeyValuePair<Object, float>(obj, time + t));

		/// <summary>Destroys at once: children first, OnDisable and OnDestroy for components that woke.</summary>
		internal static void Destroy(Object obj)
		{
			// Destruction takes effect at once here, while Unity's Object.Destroy waits until the
			// end of the current frame.
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) Destroy(child.gameObject);
				foreach (Component c in go.components.ToArray()) Destroy(c);
				go.transform.parent = null;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c.awoken && c.gameObject.activeInHierarchy) Call(c, "OnDisable", null);
				if (c.awoken) Call(c, "OnDestroy", null);
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}
	}
}
