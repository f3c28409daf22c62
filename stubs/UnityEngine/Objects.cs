// Stand-in for the Unity engine: objects, components, transforms and behaviours (coroutines, Invoke),
// with Unity's rule that a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}
		public static Object FindObjectOfType(Type type) =>
			Engine.SceneObjects(true).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Clone(original);
			Transform t = (copy as GameObject)?.transform ?? ((Component)copy).transform;
			t.position = position;
			t.localRotation = rotation;
			return copy;
		}

		// Clones the object with its children and components; references inside the copied tree point into the copy.
		static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy = CloneTree(src, null, map);
			foreach (var pair in map.ToList())
			{
				if (!(pair.Value is Component c) || c is Transform) continue;
				foreach (var f in AllFields(c.GetType()))
				{
					object v = f.GetValue(c);
					if (v != null && map.TryGetValue(v, out object mapped)) f.SetValue(c, mapped);
				}
			}
			copy.name = src.name + "(Clone)";
			Engine.AddRoot(copy);
			Engine.WakeTree(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			go.activeSelf = src.activeSelf;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			map[src] = go; map[st] = t;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				// Copies every field of the component, private and unserialized ones too, where
				// Unity's Instantiate copies only serialized fields and leaves the rest at their
				// initial values.
				var cc = (Component)c.MemberwiseClone();
				cc.go = go; cc.awoken = cc.started = false;
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in st.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		internal static IEnumerable<System.Reflection.FieldInfo> AllFields(Type t)
		{
			for (; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if (typeof(Object).IsAssignableFrom(f.FieldType)) yield return f;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, isAsset;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			// Every object gets a RectTransform in this stub, which is what lets CloneTree cast
			// any transform to one; in Unity only UI objects have a RectTransform and the rest get
			// a plain Transform.
			var t = new RectTransform { go = this };
			components.Add(t);
			if (register) Engine.AddRoot(this);
		}

		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			// Deactivating sends nothing in this stub, while Unity calls OnDisable on the object's
			// enabled behaviours.
			if (value) Engine.WakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { go = this };
			components.Add(c);
			if (activeInHierarchy) Engine.WakeTree(this);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>()
		{
			T mine = GetComponent<T>();
			if (mine != null) return mine;
			foreach (var child in transform.children)
			{
				if (!child.gameObject.activeSelf) continue;
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default;
		}
		public bool CompareTag(string t) => tag == t;

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (var c in components.ToArray())
				found |= Engine.Call(c, method, value, false);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public static GameObject Find(string name) => Engine.FindObject(name, true);
		public static GameObject FindWithTag(string tag) => Engine.SceneObjects(true).FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects(true).Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public bool CompareTag(string t) => go.CompareTag(t);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// The world position only adds up the parents' local positions, so parent rotation and
			// scale are ignored; Unity applies both.
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value - parentT.position;
		}
		/// <summary>
		/// These are the local angles, while Unity's eulerAngles is the world rotation, which
		/// differs under a rotated parent.
		/// </summary>
		public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Transform parent { get => parentT; set => SetParent(value); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this);
			else Engine.RemoveRoot(go);
			parentT = p;
			if (p != null) p.children.Add(this);
			else Engine.AddRoot(go);
			if (worldPositionStays) position = world;
			if (go.activeInHierarchy) Engine.WakeTree(go);
		}

		// A child by name, or a path below this transform; inactive children too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>
		/// Adds the step to localPosition without turning it by the rotation; Unity's Translate
		/// moves along the object's own axes by default.
		/// </summary>
		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
		public void Rotate(Vector3 euler) { eulerAngles = eulerAngles + euler; }
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
		internal int steppedFrame = -1;
		internal bool done;
	}

	public sealed class WaitForEndOfFrame { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		// Calls the named method; an IEnumerator it returns runs as a coroutine.
		public Coroutine StartCoroutine(string methodName)
		{
			object r = Engine.Method(GetType(), methodName, 0)?.Invoke(this, null);
			return r is IEnumerator e ? Engine.StartCoroutine(this, e) : new Coroutine { done = true };
		}

		public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.owner == this && c.routine == routine);
		public void Invoke(string method, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = method, due = Time.time + time, rate = -1 });
		public void InvokeRepeating(string method, float time, float rate) => Engine.timers.Add(new Engine.Timer { owner = this, method = method, due = Time.time + time, rate = rate });
	}
}
