// Stand-in for Unity's engine services: Time, Input, Screen, Camera, Application, PlayerPrefs,
// JsonUtility, Debug, QualitySettings, Resources and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		/// <summary>One frame at the target frame rate (30 when unset).</summary>
		public static float deltaTime
		{
			// This is fixed at 1/30 s when no target rate is set, and timeScale is not applied.
			// Unity measures each real frame and scales the result by timeScale.
			get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }
		}
		internal static void Advance() { frameCount++; time += deltaTime; }
		internal static void Reset() { time = 0; frameCount = 0; }
	}

	public enum KeyCode { None, Escape, Space, Return, Backspace, Tab, I, P, M, C, S, LeftArrow, RightArrow, UpArrow, DownArrow }

	/// <summary>Holds what the host set for the current frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static bool mouse;
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		/// <summary>
		/// Held and just-pressed give the same answer here: true only in the frame after a Tap.
		/// Unity keeps GetMouseButton true while the button stays down.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouse; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static void Press(KeyCode key) { keys.Add(key); }
		public static void Tap(Vector3 screenPosition) { mousePosition = screenPosition; mouse = true; }
		internal static void Clear() { keys.Clear(); mouse = false; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720, while Unity gives the window's real size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		/// <summary>A 720p phone's density (xhdpi): two pixels a density-independent unit.</summary>
		public static float dpi { get { return 320f; } }
	}

	public class Camera : Behaviour
	{
		static Camera main_;
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The scene's main camera: orthographic, size 5, looking from z = -10.</summary>
		public static Camera main
		{
			get
			{
				// A camera is made when none is alive, while Unity returns null when no camera is
				// tagged MainCamera.
				if (!Alive(main_))
				{
					var go = new GameObject("Main Camera", true) { asset = false };
					go.transform.position = new Vector3(0, 0, -10);
					main_ = go.AddComponent<Camera>();
					go.tag = "MainCamera";
				}
				return main_;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// This returns a string, while Unity's Application.platform is a RuntimePlatform enum
		/// value.
		/// </summary>
		public static string platform { get { return "LinuxPlayer"; } }
		/// <summary>The folder named by GAME_DATA, else a folder under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "dungeon-game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static void Quit() { Host.QuitAsked = true; }
		public static void CancelQuit() { Host.QuitCancelled = true; }
		/// <summary>No browser here: the script is logged.</summary>
		public static void ExternalEval(string script) { Host.Log("[ExternalEval] " + script); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Host.Log("[warning] " + message); }
		public static void LogError(object message) { Host.Log("[error] " + message); }
	}

	/// <summary>Kept in a file in persistentDataPath, written at each change.</summary>
	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, JsonNode> prefs = new Dictionary<string, JsonNode>();

		static Dictionary<string, JsonNode> Prefs
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (file != loadedFrom)
				{
					loadedFrom = file;
					prefs = new Dictionary<string, JsonNode>();
					if (File.Exists(file) && JsonNode.Parse(File.ReadAllText(file)) is JsonObject o)
						foreach (var kv in o) prefs[kv.Key] = kv.Value?.DeepClone();
				}
				return prefs;
			}
		}
		static void Write()
		{
			var o = new JsonObject();
			foreach (var kv in Prefs) o[kv.Key] = kv.Value?.DeepClone();
			File.WriteAllText(loadedFrom, o.ToJsonString());
		}
		/// <summary>
		/// Each set rewrites the whole file at once. Unity keeps changes in memory until Save or a
		/// normal quit.
		/// </summary>
		static void Set(string key, JsonNode value) { Prefs[key] = value; Write(); }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, JsonValue.Create(value)); }
		public static void SetFloat(string key, float value) { Set(key, JsonValue.Create(value)); }
		public static void SetString(string key, string value) { Set(key, JsonValue.Create(value)); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out int i) ? i : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Prefs.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out float f) ? f : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			return Prefs.TryGetValue(key, out JsonNode v) && v is JsonValue j && j.TryGetValue(out string s) ? s : defaultValue;
		}
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Write(); }
		public static void DeleteAll() { Prefs.Clear(); Write(); }
		public static void Save() { Write(); }
	}

	/// <summary>Public fields, as Unity's serializer takes them.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json)
		{
			try
			{
				return JsonSerializer.Deserialize<T>(json, options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}

	public enum TextureFormat { ARGB32, RGBA32, RGB24 }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class RuntimeAnimatorController : Object { }

	/// <summary>
	/// Files under the game's Resources folder (copied beside the program) load as prefabs holding
	/// a SpriteRenderer with that image; everything else is a blank placeholder.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object[]> cacheAll = new Dictionary<string, Object[]>();
		/// <summary>Blank sprites in each LoadAll: enough for the highest index a script reads (the floor sheet's 7 * 24 + 24).</summary>
		const int LoadAllCount = 193;

		internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		internal static void Clear() { cache.Clear(); cacheAll.Clear(); }

		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object o)) return o;
			string name = path.Split('/').Last();
			string file = Path.Combine(Folder, path + ".png");
			if (path.StartsWith("Animation/"))
				o = new RuntimeAnimatorController { name = name };
			else
			{
				// Any path gives a new object, blank when no PNG exists. Unity's Resources.Load
				// returns null for a resource that is missing.
				var go = new GameObject(name, true);
				if (File.Exists(file))
				{
					Texture2D tex = Texture2D.FromPng(File.ReadAllBytes(file));
					go.AddComponent<SpriteRenderer>().sprite =
						Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 100f);
				}
				o = go;
			}
			cache[path] = o;
			return o;
		}
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite)) return LoadAll(path).FirstOrDefault() as T;
			return Load(path) as T;
		}
		public static Object[] LoadAll(string path)
		{
			if (!cacheAll.TryGetValue(path, out Object[] all))
			{
				all = new Object[LoadAllCount];
				for (int i = 0; i < all.Length; i++)
				{
					all[i] = Sprite.Blank();
					all[i].name = path.Split('/').Last() + "_" + i;
				}
				cacheAll[path] = all;
			}
			return all;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static string active = string.Empty;
		/// <summary>Loads at the frame's end.</summary>
		public static void LoadScene(string sceneName) { Host.NextScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = active }; }
	}
}
