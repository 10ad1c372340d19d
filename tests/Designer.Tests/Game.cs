// Test helper: starts the game as the Player does (scene and prefab list, its commands), in a fresh
// data folder, with the game server stand-in on a free loopback port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Engine, AppManager and Globals are static, so tests run one at a time and each Game resets them.
/// </summary>
public sealed class Game : IDisposable
{
	public readonly GameServer Server;
	public readonly string Data;
	public readonly List<string> Log = new List<string>();
	public const string Unreachable = "http://127.0.0.1:9";    // no server listens there

	public Game(string scene = "Intro", string lang = "ko", bool server = true, string data = null)
	{
		Engine.Reset();
		// A fresh folder per game unless one is passed, so tests do not see each other's files.
		Data = data ?? Path.Combine(Path.GetTempPath(), "designer-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		Application.dataPath = Path.Combine(Program.RepoRoot(), "apk");
		Application.persistentDataPath = Data;
		Engine.DeviceLanguage = lang;
		// Engine output fills Log, which Logged and Dispose read.
		Engine.Output = Log.Add;
		if (server)
		{
			Server = new GameServer(0);
			Server.Start();
			Globals.SERVER_URL = Server.BaseUrl;
		}
		else Globals.SERVER_URL = Unreachable;
		// Scenes must be registered before any Load.
		Scenes.Register();
		if (scene != null) Load(scene);
	}

	public void Load(string scene) { Application.LoadLevel(scene); Program.Frames(5); }

	// The default package as IntroMenu installs it (base zip, items/wedding_base -> items/wedding, the Korean tips), under the folder
	// <code>, chosen with the avatar; its catalog entry says whether it is bought (else locked).
	public void Install(string code = "wedding", bool bought = true, string avatar = "0")
	{
		string assets = Path.Combine(Application.dataPath, "assets");
		System.IO.Compression.ZipFile.ExtractToDirectory(Path.Combine(assets, "wedding_package_base.zip"), Data, true);
		// Directory.Move throws if items/wedding already exists; a fresh data folder has none.
		Directory.Move(Globals.itemPath + "wedding_base", Globals.itemPath + "wedding");
		System.IO.Compression.ZipFile.ExtractToDirectory(Path.Combine(assets, "wedding_package_kor.zip"), Data, true);
		if (code != "wedding") Directory.Move(Globals.itemPath + "wedding", Globals.itemPath + code);
		AppManager.Instance.packageSelected = code;
		AppManager.Instance.avatarSelected = avatar;
		// isLock is always the opposite of bought.
		AppManager.Instance.packageItems.Add(new PackageItem { code = code, name = code, isBuy = bought ? 1 : 0, isLock = !bought, rubyPrice = 300 });
	}

	// One Player command, then the frames the Player runs after it.
	public void Run(string command) { Program.Run(command); Program.Frames(5); }

	public void Frames(int n) { Program.Frames(n); }

	// Runs frames until the condition holds (at most max frames); returns whether it held.
	public bool Until(Func<bool> condition, int max = 900)
	{
		// Checks before each frame, so a condition already met runs no frames; the last check
		// follows the final frame.
		for (int i = 0; i < max; i++) { if (condition()) return true; Engine.Frame(); }
		return condition();
	}

	public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

	public GameObject Find(string path) { return Program.FindPath(path); }

	// Ends the game; an exception thrown in the game's code (logged by the engine) fails the test.
	public void Dispose()
	{
		// The assert comes last, so engine, server and folder are torn down even when it fails.
		string thrown = Log.FirstOrDefault(l => l.StartsWith("error: ") && l.Contains("Exception"));
		Engine.Reset();
		// Later engine output no longer goes into this game's Log.
		Engine.Output = Console.WriteLine;
		if (Server != null) Server.Stop();
		// A file still held open can keep the folder; that is ignored.
		try { Directory.Delete(Data, true); } catch (IOException) { }
		Assert.True(thrown == null, thrown);
	}
}
