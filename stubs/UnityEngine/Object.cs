// Stand-in for the Unity engine (UnityEngine): objects, components and the transform tree.
// Only what the game's scripts call; the frame loop that drives them is in Engine.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;

		// As in Unity, a destroyed object is false and equals null.
		public static implicit operator bool(Object obj) => Alive(obj);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static void Destroy(Object obj, float t) => Engine.DestroyLater(obj, t);
		/// <summary>
		/// This does nothing in the stub; in Unity it keeps the object alive when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		// Copies a plain object (name, tag, layer) to the given place; the game's prefabs hold no components.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Any original that is not a GameObject throws on this cast, and children are not
			// copied; Unity clones any Object, its hierarchy included.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		bool self = true;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject() : this("GameObject") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => self;
		public bool activeInHierarchy => self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active => activeInHierarchy;

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			self = value;
			if (!was && activeInHierarchy) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.FillLists(component);
			if (activeInHierarchy) Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>() where T : class => components.FirstOrDefault(c => c && c is T) as T;
		public bool CompareTag(string value) => tag == value;
		public void SendMessage(string methodName, object value = null) => Engine.Send(this, methodName, value);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public bool CompareTag(string value) => gameObject.CompareTag(value);
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Renderer renderer => GetComponent<Renderer>();
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(string methodName, object value = null) => Engine.StartCoroutine(this, methodName, value);
		public void StopCoroutine(string methodName) => Engine.StopCoroutine(this, methodName);
	}

	// position = parent's position + localPosition; rotation is kept as it is set.
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Unity keeps the world position when the parent changes, but this setter keeps
				// localPosition, so the object jumps with its new parent.
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
