// The start: plays the Unity player's part (scene list, frame loop, input from stdin).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Engine frames run after the scene loads and after each input line, even one that failed,
	/// before the next line is read.
	/// </summary>
	const int FramesPerCommand = 5;

	public static int Main(string[] args)
	{
		string server = "http://127.0.0.1:8080", data = "playerdata", lang = "ko", account = null, scene = "Intro";
		// Options are read in pairs, and a last option with no value is ignored; an unknown one
		// ends with exit code 2 before any folder is made.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--server": server = args[i + 1]; break;
				case "--data": data = args[i + 1]; break;
				case "--lang": lang = args[i + 1]; break;
				case "--account": account = args[i + 1]; break;
				case "--scene": scene = args[i + 1]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Directory.CreateDirectory(data);
		Application.dataPath = Path.Combine(RepoRoot(), "apk");
		Application.persistentDataPath = Path.GetFullPath(data);
		Engine.DeviceLanguage = lang;
		if (account != null) Engine.DeviceAccount = account;
		Globals.SERVER_URL = server;

		// Registration fills the scene and prefab lists, so it has to come before the first
		// LoadLevel.
		Scenes.Register();
		Application.LoadLevel(scene);
		Frames(FramesPerCommand);

		string line;
		// Reads stdin until end of input or a quit line; blank lines and lines starting with # run
		// no frames.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			try { Run(line); }
			catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
			Frames(FramesPerCommand);
		}
		return 0;
	}

	// The folder holding Designer.csproj, searched upwards from the executable, then from the current folder.
	public static string RepoRoot()
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Designer.csproj"))) return d.FullName;
		}
		return Directory.GetCurrentDirectory();
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame();
	}

	public static void Run(string line)
	{
		// Splitting with a null separator breaks on any whitespace, while rest keeps the text
		// after the first word with its inner spacing, so "click Btn Ok" looks up the path "Btn
		// Ok".
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "frames": Frames(int.Parse(w[1])); break;
			case "click": Need(rest).SendMessage("OnClick"); break;
			case "gui": Engine.Click(rest); break;
			case "key":
				if (w.Length < 2 || w[1] != "escape") throw new ArgumentException("only 'key escape'");
				Input.PressKey(KeyCode.Escape);
				break;
			case "tap": Tap(new Vector2(F(w[1]), F(w[2]))); break;
			case "drag": Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4]))); break;
			case "call":
				// Here the path is the single word w[1], and any words after the method name are
				// joined with single spaces into one argument, so "call Menu SetText a  b" sends
				// "a b".
				if (w.Length > 3) Need(w[1]).SendMessage(w[2], string.Join(" ", w, 3, w.Length - 3));
				else Need(w[1]).SendMessage(w[2]);
				break;
			case "tree":
				var sb = new StringBuilder();
				if (w.Length > 1) Tree(Need(rest), 0, sb);
				else foreach (var r in Engine.Roots()) if (r.activeSelf) Tree(r, 0, sb);
				Console.Write(sb.ToString());
				break;
			// The last word is the output file and the text before it is the path, so "shot
			// Panel/Pic out.png" writes the texture under Panel/Pic to out.png.
			case "shot": Shot(Need(rest.Substring(0, rest.Length - w[w.Length - 1].Length).Trim()), w[w.Length - 1]); break;
			case "scene": Console.WriteLine("scene: " + Engine.CurrentScene); break;
			default: throw new ArgumentException("unknown command " + w[0]);
		}
	}

	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>
	/// Down and up each get a frame before the tap gesture is raised, so frame-polled input sees
	/// the press and the release first.
	/// </summary>
	static void Tap(Vector2 p)
	{
		Input.Press(p);
		Engine.Frame();
		Input.Release();
		Engine.Frame();
		EasyTouch.RaiseTap(p);
	}

	/// <summary>
	/// The pointer moves from a to b in eight equal steps, a frame each, so from (0,0) to (80,0) it
	/// passes x 10, 20 … 80.
	/// </summary>
	static void Drag(Vector2 a, Vector2 b)
	{
		const int steps = 8;
		Input.Press(a);
		Engine.Frame();
		for (int i = 1; i <= steps; i++)
		{
			Input.Move(Vector2.Lerp(a, b, (float)i / steps));
			Engine.Frame();
		}
		Input.Release();
		Engine.Frame();
		EasyTouch.RaiseSwipe(a, b);
	}

	// ---- objects by path: a name or a/b/c, among active objects, depth-first ----
	static GameObject Need(string path)
	{
		GameObject go = FindPath(path);
		if (go == null) throw new ArgumentException("no active object " + path);
		return go;
	}

	/// <summary>
	/// The first name is searched depth-first through all active roots, the roots included, and
	/// each later name only below the previous hit, at any depth. The first match is kept without
	/// backtracking, so a/b gives null when the first a found has no b, even if another a has one.
	/// </summary>
	public static GameObject FindPath(string path)
	{
		List<GameObject> scope = new List<GameObject>();
		foreach (var r in Engine.Roots()) if (r.activeSelf) scope.Add(r);
		GameObject found = null;
		bool first = true;
		foreach (string name in path.Split('/'))
		{
			found = null;
			foreach (var s in scope)
			{
				found = first ? Search(s, name) : SearchChildren(s, name);
				if (found != null) break;
			}
			if (found == null) return null;
			scope = new List<GameObject> { found };
			first = false;
		}
		return found;
	}

	static GameObject Search(GameObject go, string name)
	{
		// An inactive object hides its whole subtree, whatever its children's own state.
		if (!go.activeSelf) return null;
		if (go.name == name) return go;
		return SearchChildren(go, name);
	}

	static GameObject SearchChildren(GameObject go, string name)
	{
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject hit = Search(go.transform.GetChild(i).gameObject, name);
			if (hit != null) return hit;
		}
		return null;
	}

	// ---- tree and shot ----
	static void Tree(GameObject go, int depth, StringBuilder sb)
	{
		if (!go.activeSelf) return;
		sb.Append(' ', depth * 2).Append(go.name);
		if (!string.IsNullOrEmpty(go.tag) && go.tag != "Untagged") sb.Append(" #").Append(go.tag);
		foreach (var c in go.GetComponents<Component>())
		{
			if (c == null) continue;
			// Newlines in label text are escaped so each object stays on one output line.
			if (c is UILabel l) sb.Append(" label=\"").Append((l.text ?? "").Replace("\n", "\\n")).Append('"');
			else if (c is UICheckbox cb) sb.Append(" checked=").Append(cb.isChecked ? "true" : "false");
			else if (c is UIInput inp) sb.Append(" input=\"").Append(inp.text).Append("\" max=").Append(inp.maxChars);
			else if (c is MonoBehaviour && c.GetType().Assembly != typeof(GameObject).Assembly) sb.Append(" [").Append(c.GetType().Name).Append(']');
		}
		Texture tex = Shown(go);
		if (tex != null) sb.Append(" tex=").Append(tex.width).Append('x').Append(tex.height);
		sb.Append('\n');
		for (int i = 0; i < go.transform.childCount; i++) Tree(go.transform.GetChild(i).gameObject, depth + 1, sb);
	}

	// The texture shown on an object, without adding components to it: the colouring result, else the renderer's texture
	// (UITexture and tk2dSpriteFromTexture show theirs there).
	static Texture Shown(GameObject go)
	{
		// Checked in this order: the CPKPicture texture, then a renderer's material texture, then
		// the tk2dSpriteFromTexture field, and the first non-null one wins.
		foreach (var c in go.GetComponents<CPKPicture>()) if (c.texture != null) return c.texture;
		foreach (var r in go.GetComponents<Renderer>())
			if (r.sharedMaterial != null && r.sharedMaterial.mainTexture != null) return r.sharedMaterial.mainTexture;
		foreach (var c in go.GetComponents<tk2dSpriteFromTexture>()) if (c.texture != null) return c.texture;
		return null;
	}

	static void Shot(GameObject go, string file)
	{
		// Only a Texture2D can be encoded; any other texture type fails as if nothing were shown.
		Texture2D tex = Shown(go) as Texture2D;
		if (tex == null) throw new ArgumentException("no texture shown on " + go.name);
		File.WriteAllBytes(file, tex.EncodeToPNG());
		Console.WriteLine("shot: " + file + " " + tex.width + "x" + tex.height);
	}
}
