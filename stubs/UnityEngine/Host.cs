// Stand-in for the Unity player loop: the host program (player/) builds scenes and runs frames
// through this class, as the engine would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		internal static readonly List<Object> ToDestroy = new List<Object>();
		internal static readonly List<MonoBehaviour> PendingAwake = new List<MonoBehaviour>();
		internal static bool Building;
		internal static string NextScene;
		internal static bool QuitAsked, QuitCancelled;

		/// <summary>Makes the root objects of a scene with their scripts.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Set once Application.Quit has gone through.</summary>
		public static bool Quitted { get; private set; }
		/// <summary>Prints what the engine would log (Debug.Log, scene changes).</summary>
		public static Action<string> Log = Console.WriteLine;

		public static IEnumerable<GameObject> RootObjects { get { return Roots.Where(r => !r.destroyed).ToArray(); } }

		/// <summary>Forgets every object and static state, as a new start of the engine.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Roots.ToArray()) go.Kill();
			Roots.Clear();
			ToDestroy.Clear();
			PendingAwake.Clear();
			NextScene = null;
			QuitAsked = QuitCancelled = Quitted = false;
			Time.Reset();
			Input.Clear();
			Resources.Clear();
			SceneManager.active = string.Empty;
			AudioListener.pause = false;
			Application.targetFrameRate = -1;
		}

		/// <summary>Loads a scene at once (the start of the player).</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in Roots.ToArray())
				if (!go.kept) go.Kill();
			SceneManager.active = name;
			Log("[scene] " + name);
			Building = true;
			try
			{
				SceneBuilder?.Invoke(name);
			}
			finally
			{
				Building = false;
			}
			foreach (MonoBehaviour mb in PendingAwake.ToArray())
				if (!mb.destroyed) Call(mb, "Awake");
			PendingAwake.Clear();
		}

		/// <summary>Makes a root object of the scene being built (GetComponent adds what it lacks).</summary>
		public static GameObject SceneObject(string name)
		{
			var go = new GameObject(name, true) { asset = false };
			go.Enter();
			return go;
		}

		/// <summary>The object at that name or path, active or not; null when there is none (nothing is made).</summary>
		public static GameObject Lookup(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in AllObjects())
			{
				if (go.name != parts[0]) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			var all = new List<GameObject>();
			foreach (GameObject r in Roots.ToArray()) Walk(r, all);
			return all;
		}
		static void Walk(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform c in go.transform.children.ToArray()) Walk(c.gameObject, all);
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return AllObjects().Where(g => g.activeInHierarchy && !g.destroyed)
				.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
				.Where(m => m.enabled && !m.destroyed).ToArray();
		}

		/// <summary>One frame: Start of new scripts, Update, coroutines, OnGUI (Layout, Repaint), then destroys and a scene load.</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour mb in Running())
				if (!mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in Running())
				if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");
			foreach (MonoBehaviour mb in Running())
				foreach (Coroutine co in mb.coroutines.ToArray())
				{
					if (mb.destroyed || !mb.gameObject.activeInHierarchy) break;
					try { co.Step(); }
					catch (Exception e) { co.done = true; Report(e); }
					if (co.done) mb.coroutines.Remove(co);
				}
			foreach (EventType type in new[] { EventType.Layout, EventType.Repaint })
			{
				Event.current = new Event { type = type };
				foreach (MonoBehaviour mb in Running())
					if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnGUI");
			}
			EndFrame();
		}

		static void EndFrame()
		{
			foreach (Object o in ToDestroy.ToArray()) Object.DestroyImmediate(o);
			ToDestroy.Clear();
			Input.Clear();
			if (QuitAsked)
			{
				QuitAsked = QuitCancelled = false;
				foreach (MonoBehaviour mb in Running()) Call(mb, "OnApplicationQuit");
				if (!QuitCancelled) { Quitted = true; Log("[quit]"); }
				QuitCancelled = false;
			}
			if (NextScene != null)
			{
				string next = NextScene;
				NextScene = null;
				LoadScene(next);
			}
		}

		/// <summary>Calls a method of a script by name, as the engine does for its messages.</summary>
		internal static bool Call(MonoBehaviour mb, string method, object arg = null)
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
				if (m == null) continue;
				try
				{
					object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
					object result = m.Invoke(mb, args);
					if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
				}
				catch (TargetInvocationException e) { Report(e.InnerException); }
				catch (Exception e) { Report(e); }
				return true;
			}
			return false;
		}

		static object Convert(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>SendMessage: calls METHOD on every script of the object; false when none has it.</summary>
		public static bool Send(GameObject go, string method, object arg = null)
		{
			bool any = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
				any |= Call(mb, method, arg);
			return any;
		}

		/// <summary>A script's exception is printed and play goes on, as in Unity.</summary>
		public static void Report(Exception e)
		{
			string where = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
			Log("[exception] " + e.GetType().Name + ": " + e.Message + " " + where);
		}
	}
}
