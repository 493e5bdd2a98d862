// Stand-in for Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour):
// no scene files, so the objects that a missing scene would hold are made on look-up (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a), bNull = !Alive(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, position, null, rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Instantiate(original, position, parent, rotation);
		}
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, null, parent); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		static Object Instantiate(Object original, Vector3? position, Transform parent, Quaternion rotation = default)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			if (source == null)
				return original.ShallowCopy();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = source.CopyTree(map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is Component comp)
					comp.RemapFields(map);
			Transform t = copy.transform;
			// With a parent and no position, the copy keeps the world position it had before it
			// had a parent, which is the original's local position, because the parent is set with
			// worldPositionStays true. Unity's Instantiate(original, parent) instead keeps that
			// position local to the new parent. Example: an original at local (1, 0, 0) and a
			// parent at (5, 0, 0) with scale one give a copy at world (1, 0, 0) here and at (6, 0,
			// 0) in Unity.
			if (parent != null) t.SetParent(parent, position == null);
			if (position != null) { t.position = position.Value; t.rotation = rotation; }
			copy.Enter();
			return original is Component ? map[original] : copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			// The delay t is ignored, and the object is queued on the host whatever t is, where
			// Unity waits t seconds before destroying it.
			if (Alive(obj)) Host.ToDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (!Alive(obj)) return;
			if (obj is GameObject go) go.Kill();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Host.AllObjects())
				foreach (Component c in go.components)
					if (c is T t && go.activeInHierarchy) return t;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;
		// A scene object, a Resources placeholder or a copy of one: GetComponent adds what is
		// missing, as the scene or prefab would have held it.
		internal bool fromScene;
		// A Resources prefab: never part of the running scene.
		internal bool asset;
		internal bool entered;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Enter();
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			fromScene = asset;
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool Live { get { return entered && !destroyed; } }

		// Adds the object to the running scene (and runs the pending Awake of its scripts).
		internal void Enter()
		{
			if (asset || destroyed) return;
			if (!entered)
			{
				entered = true;
				if (transform.parent == null) Host.Roots.Add(this);
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Enter();
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour mb) mb.Wake();
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value && entered) Enter();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			// What a prefab or scene would have set: a blank sprite, a placeholder controller.
			if (c is SpriteRenderer sr && fromScene) sr.sprite = Sprite.Blank();
			if (c is Animator an && fromScene) an.runtimeAnimatorController = new RuntimeAnimatorController { name = name };
			if (entered && activeInHierarchy && c is MonoBehaviour mb) mb.Wake();
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			if (fromScene && !destroyed)
			{
				// A request for Renderer adds a SpriteRenderer, while Unity's GetComponent never
				// adds a component and gives null when none is found.
				Type type = typeof(T) == typeof(Renderer) ? typeof(SpriteRenderer) : typeof(T);
				if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
					return AddComponent(type) as T;
			}
			return null;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : class
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list) where T : class
		{
			if (!go.activeInHierarchy && !go.asset) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
		}
		public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public void SendMessage(string methodName, object value = null)
		{
			Host.Send(this, methodName, value);
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken) Host.Call(mb, "OnDestroy");
			c.destroyed = true;
			components.Remove(c);
		}

		internal void Kill()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
			foreach (Component c in components)
			{
				if (c is MonoBehaviour mb && mb.awoken) Host.Call(mb, "OnDestroy");
				c.destroyed = true;
			}
			destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Host.Roots.Remove(this);
		}

		internal GameObject CopyTree(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name, true) { asset = false, fromScene = fromScene, active = active, tag = tag };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.CopyFrom(transform);
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				var cc = (Component)c.ShallowCopy();
				cc.gameObject = copy;
				cc.ResetCopy();
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.children)
			{
				GameObject cg = child.gameObject.CopyTree(map);
				cg.transform.Attach(copy.transform);
			}
			return copy;
		}

		// Finds an active object by name or path; a name or path that no object holds at all is
		// made there, as the missing scene would have held it (under the object of the path's first
		// name, root or not, as Unity's Find starts a path anywhere).
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			GameObject found = null;
			foreach (GameObject root in Host.Roots.ToArray())
			{
				found = FindFrom(root, parts, name.StartsWith("/"));
				if (found != null && found.activeInHierarchy) return found;
			}
			foreach (GameObject root in Host.Roots.ToArray())
				if (FindFrom(root, parts, name.StartsWith("/")) != null) return null;
			Transform parent = null;
			foreach (string part in parts)
			{
				Transform next = parent == null
					? (Host.Roots.FirstOrDefault(r => r.name == part) ?? Host.AllObjects().FirstOrDefault(o => o.name == part && !o.destroyed))?.transform
					: parent.children.FirstOrDefault(c => c.name == part);
				if (next == null)
				{
					var go = new GameObject(part, true) { asset = false, fromScene = true };
					go.transform.Attach(parent);
					go.Enter();
					next = go.transform;
				}
				parent = next;
			}
			return parent.gameObject.activeInHierarchy ? parent.gameObject : null;
		}

		static GameObject FindFrom(GameObject go, string[] parts, bool rootOnly)
		{
			if (go.destroyed) return null;
			if (go.name == parts[0])
			{
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy)
						?? t.children.FirstOrDefault(c => c.name == parts[i]);
				if (t != null) return t.gameObject;
			}
			if (rootOnly) return null;
			foreach (Transform child in go.transform.children.ToArray())
			{
				GameObject f = FindFrom(child.gameObject, parts, false);
				if (f != null) return f;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		internal virtual void ResetCopy() { }

		// After Instantiate, references to objects of the copied tree point at their copies.
		internal void RemapFields(Dictionary<Object, Object> map)
		{
			for (Type t = GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsValueType || f.FieldType == typeof(string)) continue;
					object v = f.GetValue(this);
					if (v is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(this, copy);
					else if (v is Array arr && !f.FieldType.GetElementType().IsValueType)
					{
						var a = (Array)arr.Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object ec)) a.SetValue(ec, i);
						f.SetValue(this, a);
					}
				}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal override void ResetCopy()
		{
			awoken = started = false;
			typeof(MonoBehaviour).GetField(nameof(coroutines), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, new List<Coroutine>());
		}

		internal void Wake()
		{
			if (awoken || destroyed) return;
			awoken = true;
			if (Host.Building) Host.PendingAwake.Add(this);
			else Host.Call(this, "Awake");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
		public void StopAllCoroutines() { foreach (Coroutine co in coroutines) co.done = true; coroutines.Clear(); }
		public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time)); }
		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Host.Call(this, methodName);
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float resumeAt;
		Coroutine waitFor;

		internal Coroutine(IEnumerator routine) { stack.Push(routine); }

		// Runs the routine up to its next yield, unless what it waits for is not over yet.
		internal void Step()
		{
			if (done) return;
			if (Time.time < resumeAt || (waitFor != null && !waitFor.done)) return;
			waitFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds - 1e-4f;
				else if (y is Coroutine c) waitFor = c;
				return;
			}
			done = true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		Vector3 local;
		Vector3 scale = Vector3.one;
		Quaternion rot = Quaternion.identity;

		internal void CopyFrom(Transform t) { local = t.local; scale = t.scale; rot = t.rot; }
		internal void Attach(Transform p)
		{
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			// Only the world position is kept, and local rotation and scale stay as they are,
			// where Unity with worldPositionStays also keeps the world rotation and scale.
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this);
			else Host.Roots.Remove(gameObject);
			parentT = p;
			if (p != null) p.children.Add(this);
			else if (gameObject.entered && !gameObject.destroyed) Host.Roots.Add(gameObject);
			if (worldPositionStays) position = world;
			if (p != null && p.gameObject.entered) gameObject.Enter();
		}

		public Vector3 lossyScale
		{
			get { return parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale); }
		}
		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Quaternion localRotation { get { return rot; } set { rot = value; } }
		/// <summary>
		/// Here rotation is the local rotation itself, with parent rotations left out, while in
		/// Unity it is the world rotation.
		/// </summary>
		public Quaternion rotation { get { return rot; } set { rot = value; } }
		public Vector3 eulerAngles { get { return rot.eulerAngles; } set { rot = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return rot.eulerAngles; } set { rot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			// Parent rotation is left out: the world position is the parent's position plus the
			// local position scaled by the parent's lossy scale, where Unity also rotates it.
			// Example: a parent at (2, 0, 0) with lossy scale (2, 2, 1) and a local position of
			// (1, 1, 0) give (4, 2, 0) here, whatever the parent's rotation.
			get { return parentT == null ? local : parentT.position + Vector3.Scale(parentT.lossyScale, local); }
			set
			{
				if (parentT == null) { local = value; return; }
				Vector3 s = parentT.lossyScale, d = value - parentT.position;
				local = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		public void Translate(Vector3 translation) { position += translation; }
		public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
		public void Rotate(Vector3 eulers) { rot = Quaternion.Euler(rot.eulerAngles + eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
	}
}
