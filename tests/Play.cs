using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts share static state (GlobalVars, the engine stand-in): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts here: a fresh GAME_DATA folder, and the player at a scene.</summary>
public abstract class Play
{
	protected readonly string Data;

	protected Play()
	{
		Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		Environment.SetEnvironmentVariable("GAME_DATA", Data);
		Host.Reset();
		Host.SceneBuilder = Scenes.Build;
		UnityEngine.Random.InitState(1);
		// A fresh program: the scripts' static state as at a start.
		foreach (FieldInfo f in typeof(GlobalVars).GetFields(BindingFlags.Public | BindingFlags.Static))
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		GlobalVars.Text = string.Empty;
		GlobalVars.Classe = "Wizard";
		typeof(MenuMusic).GetField("AudioBegin", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	protected static void Start(string scene) { Program.Start(scene); }

	/// <summary>Runs player commands, one a line.</summary>
	protected static void Run(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
	protected static GameObject Obj(string path) { return Host.Lookup(path); }
}
