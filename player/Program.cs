/*
 * Runs the game from text commands. Main clears all state through Host and builds the scene named
 * by the first argument, or Main when there is none, with Scenes.Build. It then passes each line
 * from standard input to Run. It stops on quit, at the end of input, or once the game has quit.
 * Run splits each line on spaces and tabs, skips blank lines and lines starting with #, and prints
 * any exception as one error line so that reading goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Loads the first scene, then reads commands, one a line,
/// from standard input (see README).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "Main");
		string line;
		while (!Host.Quitted && (line = Console.ReadLine()) != null)
			if (!Run(line)) break;
		return 0;
	}

	/// <summary>
	/// Reset runs first so that a second Start drops every object and all static state from the
	/// previous run before the builder is set and the scene is built.
	/// </summary>
	public static void Start(string scene)
	{
		Host.Reset();
		Host.SceneBuilder = Scenes.Build;
		Host.LoadScene(scene);
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same way under any system locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Run(string line)
	{
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		try
		{
			switch (w[0])
			{
				case "quit":
					return false;
				case "scene":
					Console.WriteLine(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
					break;
				case "frames":
					Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
					break;
				case "click":
					// The world point becomes screen pixels through the main camera. With the
					// default camera at (0, 0, -10), "click 0 0" taps (640, 360). One frame
					// follows because EndFrame clears Input, so only that frame sees the tap.
					Input.Tap(Camera.main.WorldToScreenPoint(new Vector3(F(w[1]), F(w[2]))));
					Frames(1);
					break;
				case "key":
					Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
					Frames(1);
					break;
				case "send":
					if (!Host.Send(Find(w[1]), w[2], w.Length > 3 ? w[3] : null))
						Console.WriteLine("no script of " + w[1] + " has " + w[2]);
					break;
				case "add":
					// The name is tried in the game's assembly first, then as UnityEngine.<name>
					// in the engine's assembly.
					Type type = typeof(GlobalVars).Assembly.GetType(w[2]) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + w[2]);
					Find(w[1]).AddComponent(type);
					break;
				case "move":
					(Host.Lookup(w[1]) ?? GameObject.Find(w[1])).transform.position = new Vector3(F(w[2]), F(w[3]));
					break;
				case "tree":
					if (w.Length > 1) Tree(Find(w[1]), 0);
					else foreach (GameObject root in Host.RootObjects) Tree(root, 0);
					break;
				case "show":
					Show(Find(w[1]));
					break;
				default:
					Console.WriteLine("unknown command: " + w[0]);
					break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		// This gives false when the command made the game quit, for example a key whose script
		// calls Application.Quit, so Main stops reading.
		return !Host.Quitted;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n && !Host.Quitted; i++) Host.Frame();
	}

	static GameObject Find(string path)
	{
		GameObject go = Host.Lookup(path);
		if (go == null) throw new ArgumentException("no object " + path);
		return go;
	}

	static void Tree(GameObject go, int depth)
	{
		Console.WriteLine(new string(' ', 2 * depth) + go.name + (go.activeSelf ? "" : " (inactive)"));
		foreach (Transform child in go.transform) Tree(child.gameObject, depth + 1);
	}

	static void Show(GameObject go)
	{
		Console.WriteLine(go.name + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position);
		foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
			Console.WriteLine("  " + c.GetType().Name + Describe(c));
	}

	static string Describe(Component c)
	{
		switch (c)
		{
			case TextMesh t: return " text \"" + t.text + "\" " + t.color;
			case Text t: return " text \"" + t.text + "\" " + t.color;
			case Image i: return " " + i.color + (i.sprite != null ? " sprite " + i.sprite.name : "");
			case SpriteRenderer r: return " " + r.color + " material " + r.material.color + (r.sprite != null ? " sprite " + r.sprite.name : "") + " layer " + r.sortingLayerName + " " + r.sortingOrder;
			case Animator a: return " state " + a.state + (a.runtimeAnimatorController != null ? " controller " + a.runtimeAnimatorController.name : "");
			case AudioSource s: return s.isPlaying ? " playing" : " stopped";
			case Behaviour b: return b.enabled ? "" : " (disabled)";
			default: return "";
		}
	}
}
