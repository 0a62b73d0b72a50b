// Stand-in for the Unity engine, not the engine itself: the object model the game's scripts use
// (objects, components, transforms, messages, coroutines, 2D triggers) and, in Engine, the small
// host side that play/ drives: a builder per scene, prefab assets and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal virtual bool Dead => false;

		// A destroyed object compares equal to null and is false, as in the engine.
		public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var copy = Engine.Copy(source, null);
			copy.transform.position = position;
			if (copy.activeInHierarchy) copy.Changed(true);
			return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
		}

		public static T FindObjectOfType<T>() where T : Object =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

		public static void Destroy(GameObject obj) => Engine.dying.Add(obj);
		public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; } = true;
		internal bool asset, kept, dead;
		internal override bool Dead => dead;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !asset && !dead && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.type) is null) AddComponent(required.type);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			if (c is Transform t) { components.Remove(transform); transform = t; }
			components.Add(c);
			if (activeInHierarchy) Wake(c, true);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Changed(!was);
		}

		// Awake (once) and OnEnable, or OnDisable, for this object and its active children.
		internal void Changed(bool on)
		{
			foreach (var c in components.ToList()) Wake(c, on);
			foreach (var child in transform.children.ToList())
				if (child.gameObject.activeSelf) child.gameObject.Changed(on);
		}

		static void Wake(Component c, bool on)
		{
			if (on && !c.awoken) { c.awoken = true; Engine.Send(c, "Awake"); }
			Engine.Send(c, on ? "OnEnable" : "OnDisable");
		}

		/// <summary>
		/// A name is matched whole, so a name containing slashes finds nothing here, whereas
		/// Unity's Find treats it as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;
		internal override bool Dead => gameObject.dead;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal Component Clone(GameObject owner)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			c.awoken = c.started = false;
			return c;
		}
	}

	// Rotation is kept as angles only; a child's world position follows its parent's position and scale.
	public class Transform : Component
	{
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1), eulerAngles;
		internal Transform up;
		internal List<Transform> children = new List<Transform>();

		internal Vector3 lossyScale => up is null ? localScale : Mul(up.lossyScale, localScale);

		public Vector3 position
		{
			get => up is null ? localPosition : up.position + Mul(up.lossyScale, localPosition);
			set => localPosition = up is null ? value : Div(value - up.position, up.lossyScale);
		}

		public Transform parent { get => up; set => SetParent(value); }

		// Keeps the world position and scale.
		public void SetParent(Transform p)
		{
			Vector3 pos = position, scale = lossyScale;
			up?.children.Remove(this);
			up = p;
			p?.children.Add(this);
			localScale = p is null ? scale : Div(scale, p.lossyScale);
			position = pos;
		}

		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, whereas
		/// Unity throws its own out-of-bounds exception.
		/// </summary>
		public Transform GetChild(int index) => children[index];
		public void Translate(Vector3 translation) => position += translation;
		/// <summary>
		/// The angle is added to eulerAngles and never wrapped, so values can leave 0 to 360. Unity
		/// instead rotates in local space and reports angles within that range.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) => eulerAngles += axis * angle;

		static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
	}

	public class RectTransform : Transform { }

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
		}

		public static void print(object message) => Console.WriteLine(message);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double until;
		internal int frame;
		internal bool done;

		internal void Step()
		{
			frame = Engine.frame;
			try
			{
				if (!routine.MoveNext()) done = true;
			}
			catch (Exception e) { Console.WriteLine(e); done = true; }
			if (!done && routine.Current is WaitForSeconds wait) until = Engine.now + wait.seconds;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> dying = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static double now;
		internal static int frame;
		internal static int? sceneToLoad;
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The host's builder for each scene index.</summary>
		public static List<Action> scenes = new List<Action>();
		public static int scene;
		public static bool quit;

		/// <summary>A prefab asset: never updated, found or collided; Instantiate makes live copies.</summary>
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

		/// <summary>Starts afresh: every object goes, kept ones too, and scene index is built.</summary>
		public static void Start(int index)
		{
			foreach (var g in objects.ToList()) Kill(g);
			coroutines.Clear();
			dying.Clear();
			touching.Clear();
			now = frame = 0;
			Time.time = 0;
			quit = false;
			sceneToLoad = null;
			Input.Feed(false, Vector3.zero);
			Load(index);
		}

		static void Load(int index)
		{
			foreach (var g in objects.ToList()) if (!Root(g).kept) Kill(g);
			scene = index;
			scenes[index]();
		}

		static GameObject Root(GameObject g) => g.transform.parent is null ? g : Root(g.transform.parent.gameObject);

		public static void Frame(float deltaTime)
		{
			frame++;
			now += deltaTime;
			Time.deltaTime = deltaTime;
			Time.time = (float)now;

			var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
			Triggers(live.OfType<BoxCollider2D>().ToList());
			foreach (var c in live)
				if (!c.started && c.gameObject.activeInHierarchy) { c.started = true; Send(c, "Start"); }
			foreach (var c in live)
				if (c.gameObject.activeInHierarchy) Send(c, "Update");

			foreach (var c in coroutines.ToList())
			{
				if (!c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (!c.done && c.frame < frame && now >= c.until) c.Step();
			}
			coroutines.RemoveAll(c => c.done);

			foreach (var g in dying.ToList()) Kill(g);
			dying.Clear();
			if (sceneToLoad is int next) { sceneToLoad = null; Load(next); }
		}

		// Sends OnTriggerEnter2D to both objects when two boxes begin to overlap.
		static void Triggers(List<BoxCollider2D> boxes)
		{
			// Any two overlapping boxes raise OnTriggerEnter2D here, with no trigger flag or
			// Rigidbody2D needed as Unity requires. The check runs once per frame rather than on
			// physics steps, and OnTriggerStay2D and OnTriggerExit2D are never sent.
			var overlapping = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var pair = (boxes[i], boxes[j]);
					if (!boxes[i].Overlaps(boxes[j])) continue;
					overlapping.Add(pair);
					if (touching.Contains(pair)) continue;
					foreach (var c in boxes[i].gameObject.components.ToList()) Send(c, "OnTriggerEnter2D", boxes[j]);
					foreach (var c in boxes[j].gameObject.components.ToList()) Send(c, "OnTriggerEnter2D", boxes[i]);
				}
			touching = overlapping;
		}

		// Calls a message by name, public or private; an exception is printed and the frame goes on.
		internal static void Send(Component c, string name, params object[] args)
		{
			var key = (c.GetType(), name);
			if (!methods.TryGetValue(key, out var method))
				methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { method?.Invoke(c, args); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
		}

		internal static GameObject Copy(GameObject source, Transform parent)
		{
			var go = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			go.components.Clear();
			foreach (var c in source.components) go.components.Add(c.Clone(go));
			go.transform = go.GetComponent<Transform>();
			go.transform.children = new List<Transform>();
			go.transform.up = parent;
			parent?.children.Add(go.transform);
			foreach (var child in source.transform.children) Copy(child.gameObject, go.transform);
			return go;
		}

		static void Kill(GameObject g)
		{
			if (g.dead) return;
			if (g.activeInHierarchy) g.Changed(false);
			g.transform.up?.children.Remove(g.transform);
			Mark(g.transform);
		}

		static void Mark(Transform t)
		{
			t.gameObject.dead = true;
			objects.Remove(t.gameObject);
			t.children.ForEach(Mark);
		}
	}
}
