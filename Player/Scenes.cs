// The host's scene list (stands in for the Unity scene files, which are not in this project): for each scene the
// root objects, the game scripts on them, and only the inspector values and tags that the code reads. Every other
// object the scripts find by name is made by the engine's placeholder lookup.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	// Registers every scene and the prefab list (Prefabs.Register).
	public static void Register()
	{
		Scene("Intro", Intro);
		Scene("Designer", Designer);
		Scene("Coloring", Coloring);
		Scene("Facing", Facing);
		Scene("Stencil", Stencil);
		Scene("MyAlbum", MyAlbum);
		Scene("Tutorial", Tutorial);
		Scene("TextFont", TextFont);
		Scene("Shared", Shared);
		Scene("ColouringDemo", ColouringDemo);
		Scene("ImageProcessDemo", ImageProcessDemo);
		Prefabs.Register();
	}

	// Roots are made inactive and switched on in order once the whole scene exists, so that each Awake
	// finds the other roots' scripts in place (as in Unity, where the scene is loaded before any Awake).
	static readonly List<GameObject> building = new List<GameObject>();

	static void Scene(string name, Action build)
	{
		Engine.RegisterScene(name, () =>
		{
			building.Clear();
			build();
			List<GameObject> roots = new List<GameObject>(building);
			building.Clear();
			foreach (GameObject r in roots) r.SetActive(true);
		});
	}

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		building.Add(go);
		return go;
	}

	static GameObject Prim(string name, float x, float y, float size)
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		go.SetActive(false);
		building.Add(go);
		go.transform.position = new Vector3(x, y, 0f);
		go.transform.localScale = new Vector3(size, size, 0.1f);
		return go;
	}

	// Object at a path under parent (made along the way); the tag when given.
	internal static GameObject At(GameObject parent, string path, string tag = null)
	{
		GameObject go = parent.transform.Find(path).gameObject;
		if (tag != null) go.tag = tag;
		return go;
	}

	static Camera MakeCamera(GameObject go, string tag = null)
	{
		if (tag != null) go.tag = tag;
		go.transform.localPosition = new Vector3(0f, 0f, -10f);
		return go.AddComponent<Camera>();
	}

	// An NGUI screen whose script reads its "Camera": the root holding the menu script, with that camera.
	static GameObject UiRoot(string name)
	{
		GameObject root = Root(name);
		MakeCamera(At(root, "Camera"));
		return root;
	}

	static Camera Tk2dCamera()
	{
		return MakeCamera(Root("tk2dCamera"), "MainCamera");
	}

	// ---- the game's scenes ----

	static void Intro()
	{
		GameObject menu = Root("IntroMenu");
		At(menu, "Avatar/PanelAvatar/TexCharacter1", "0");
		At(menu, "Avatar/PanelAvatar/TexCharacter2", "1");
		menu.AddComponent<IntroMenu>();
	}

	static void Designer()
	{
		Tk2dCamera();
		GameObject room = Root("WorkRoom");
		At(room, "Point1").transform.localPosition = new Vector3(-240f, 315f, 0f);   // corners of the 480x630 design area
		At(room, "Point2").transform.localPosition = new Vector3(240f, -315f, 0f);
		GameObject ctrl = At(room, "ItemController");   // the selected item's handle, in front of the items (z -4, as WorkRoom.ApplyScale reads it)
		ctrl.transform.localPosition = new Vector3(0f, 0f, -4f);
		ctrl.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		ctrl.AddComponent<ItemController>();
		GameObject menu = UiRoot("WorkRoomMenu");
		string[][] tabs =
		{
			new[] { "DressTabMenu", "DressTab1_Stencil", "DressTab2_Dress", "DressTab3_Etc" },
			new[] { "HairTabMenu", "HairTab1_Stencil", "HairTab2_HairStyle", "HairTab3_HairDeco" },
			new[] { "AccessoryTabMenu", "AccessoryTab1_Stencil", "AccessoryTab2_Jewerly", "AccessoryTab3_BagShoes", "AccessoryTab4_Etc" },
			new[] { "BackgroundTabMenu", "BackgroundTab1_Bg", "BackgroundTab2_Line", "BackgroundTab3_Load" },
			new[] { "DecoTabMenu", "DecoTab1_Sticker", "DecoTab2_Frame", "DecoTab3_SpeechBubble", "DecoTab4_Text" },
		};
		// each tab menu and the bottom menu are radio groups; the bottom menu's can be empty (a second click closes the menu)
		foreach (string[] t in tabs)
			for (int i = 1; i < t.Length; i++)
				At(menu, "AnchorBottom/TabMenuRoot/" + t[0] + "/" + t[i], Convert.ToString(i - 1)).AddComponent<UICheckbox>().radioButtonRoot = At(menu, "AnchorBottom/TabMenuRoot/" + t[0]).transform;
		foreach (string b in new[] { "BotMenu1_Dress", "BotMenu2_Hair", "BotMenu3_Accessory", "BotMenu4_Background", "BotMenu5_Deco", "BotMenu6_Face" })
		{
			UICheckbox box = At(menu, "PanelBottomMenu/BottomMenu/" + b).AddComponent<UICheckbox>();
			box.radioButtonRoot = box.transform.parent;
			box.optionCanBeNone = true;
		}

		// the item's scale and rotate buttons: wired in the inspector to WorkRoomMenu
		foreach (string f in new[] { "ScaleDown", "ScaleUp", "RotateLeft", "RotateRight" })
		{
			UIButtonMessage msg = At(menu, "AnchorRight/ItemButtonRoot/Btn" + f).AddComponent<UIButtonMessage>();
			msg.target = menu;
			msg.functionName = "Item" + f + "Clicked";
		}

		WorkRoom workRoom = room.AddComponent<WorkRoom>();
		workRoom.colors = Palette(20);
		workRoom.nGUICameras.Add(At(menu, "Camera").GetComponent<Camera>());
		workRoom.nGUILayers = 1 << 8;   // the NGUI layer
		menu.AddComponent<WorkRoomMenu>();
	}

	static void Coloring()
	{
		GameObject pic = Root("ColouringPicture");
		pic.transform.position = new Vector3(0f, 85f, 0f);   // the picture fills the screen above the 170 px bottom menu
		pic.AddComponent<BoxCollider>();
		pic.AddComponent<CPKPicture>();
		pic.AddComponent<ColouringPicture>().colors = Palette(30);

		GameObject menu = UiRoot("ColoringMenu");
		// the bottom menu starts raised (its checkbox on); the colour palette (hue x saturation) lies right of the
		// 30 sample buttons, its pivot at the bottom-left, and comes in when Color moves to x -480: then 30 px above the bottom
		At(menu, "AnchorBottom/PanelMenu/PalletteMenu").transform.localPosition = new Vector3(0f, 174f, 0f);
		At(menu, "AnchorBottom/PanelMenu/PalletteMenu/ChbBackground").AddComponent<UICheckbox>().isChecked = true;
		GameObject palette = At(menu, "AnchorBottom/PanelMenu/PalletteMenu/Color/ColorPaletteRoot/SprPalette");
		palette.transform.localPosition = new Vector3(240f, -544f, 0f);
		palette.transform.localScale = new Vector3(480f, 120f, 1f);
		palette.AddComponent<BoxCollider>().center = new Vector3(0.5f, 0.5f, 0f);
		palette.AddComponent<UITexture>().mainTexture = PaletteTexture(480, 120);
		palette.AddComponent<PaletteMotion>();
		// the brush and eraser size sliders (300 px wide), in front of the bottom menu
		foreach (string panel in new[] { "PanelBrushSize", "PanelEraserSize" })
		{
			GameObject slider = At(menu, panel + "/SliderBrush");
			slider.transform.localPosition = new Vector3(0f, -300f, -1f);
			slider.transform.localScale = new Vector3(300f, 40f, 1f);
			slider.AddComponent<BoxCollider>();
			slider.AddComponent<UISlider>();
		}
		menu.AddComponent<ColoringMenu>();
	}

	static void Facing()
	{
		GameObject facing = Root("Facing");
		GameObject face = At(facing, "SprFace");
		face.AddComponent<BoxCollider>();
		face.AddComponent<FaceMotion>();
		GameObject menu = Root("FaceMenu");
		GameObject slider = At(menu, "PanelEdit/SliderBrightness");   // 300 px wide, 340 px below the centre
		slider.transform.localPosition = new Vector3(0f, -340f, 0f);
		slider.AddComponent<BoxCollider>().size = new Vector3(300f, 40f, 1f);
		menu.AddComponent<FaceMenu>();
	}

	static void Stencil()
	{
		Tk2dCamera();
		GameObject room = Root("StencilRoom");
		room.transform.position = new Vector3(0f, 60f, 0f);   // 60 px above the centre, as MakeMaskedStencil's cut (y - 60) reads it
		GameObject pattern = At(room, "Pattern");
		pattern.AddComponent<BoxCollider>();
		pattern.AddComponent<FaceMotion>();   // the pattern is fitted by touches as the face photo is
		room.AddComponent<StencilRoom>();
		GameObject menu = UiRoot("StencilRoomMenu");
		At(menu, "AnchorBottom/PanelMenu");
		menu.AddComponent<StencilRoomMenu>();
	}

	static void MyAlbum()
	{
		Root("Detailed").AddComponent<Detailed>();
		UiRoot("MyAlbum").AddComponent<MyAlbum>();
	}

	static void Tutorial()
	{
		Root("TutoSwiper").AddComponent<TutoSwiper>();
		Root("Tutorial").AddComponent<Tutorial>();
	}

	static void TextFont()
	{
		UiRoot("TextFontMenu").AddComponent<TextFontMenu>().font = new UIFont();
	}

	static void Shared()
	{
		UiRoot("SharedMenu").AddComponent<SharedMenu>();
	}

	// ---- the bundled kits' demo scenes ----

	// Colouring kit demo, laid out in world units (about 32 px each): pictures on the left, the colouring
	// picture in the middle, brushes and draw/fill on the right, colours below.
	static void ColouringDemo()
	{
		MakeCamera(Root("Main Camera"), "MainCamera").orthographicSize = 12.5f;
		GameObject app = Root("Application");
		GameObject pic = Root("Colouring Picture");
		pic.transform.position = new Vector3(0.5f, 1f, 0f);
		pic.transform.localScale = new Vector3(9f, 9f, 1f);
		pic.AddComponent<BoxCollider>();
		CPKPicture picture = pic.AddComponent<CPKPicture>();

		for (int i = 1; i <= 8; i++) Prim("Color-" + i, -6f + (i - 1) * 1.6f, -6f, 1.2f);
		for (int i = 1; i <= 4; i++) Prim("Brush-" + i, 6.5f, 4.5f - (i - 1) * 1.5f, 1.2f);
		Prim("Draw", 6.5f, -1.5f, 1.2f);
		Prim("Fill", 6.5f, -3f, 1.2f);
		Prim("Cube", 0f, -9.5f, 2f);
		Root("BordLeft").AddComponent<bord>().type = 1;
		Root("BordRight").AddComponent<bord>().type = 2;

		CApplication ca = app.AddComponent<CApplication>();
		ca.picture = picture;
		ca.textures = new[] { LineArt(0), LineArt(1), LineArt(2), LineArt(3) };
		ca.colors = new[] { Color.red, new Color(1f, 0.5f, 0f), Color.yellow, Color.green, new Color(0f, 0.8f, 1f), Color.blue, new Color(0.6f, 0f, 0.8f), Color.black };
		ca.sizes = new[] { 8, 14, 22, 36 };
		ca.draw_normal = Solid(Color.gray);
		ca.draw_over = Solid(Color.white);
		ca.fill_normal = Solid(Color.gray);
		ca.fill_over = Solid(Color.white);
		ca.brush_normal = Solid(Color.gray);
		ca.brush_selected = Solid(Color.white);
		ca.solidMaterial = new Material(Shader.Find("Unlit/Texture"));
		ca.borderMaterial = new Material(Shader.Find("Unlit/Color"));
	}

	static void ImageProcessDemo()
	{
		GameObject cube = Prim("Cube", 0f, 0f, 200f);
		Texture2D tex = SamplePicture(256);
		cube.renderer.material.mainTexture = tex;
		Example example = Root("Example").AddComponent<Example>();
		example.tex = tex;
		example.cube = cube;
	}

	// ---- inspector data: colours and small textures ----

	// The image demo's picture: a sky ramp with a sun, striped hills and a brick house (smooth ramps, bright spots, thin lines, hard edges).
	static Texture2D SamplePicture(int n)
	{
		Texture2D tex = new Texture2D(n, n, TextureFormat.RGBA32, false);
		for (int y = 0; y < n; y++)
			for (int x = 0; x < n; x++)
			{
				float u = x / (n - 1f), v = y / (n - 1f);
				Color c = new Color(0.3f + 0.3f * v, 0.5f + 0.3f * v, 0.95f);
				if ((x - 190) * (x - 190) + (y - 200) * (y - 200) < 26 * 26) c = new Color(1f, 0.95f, 0.5f);
				if (v < 0.42f + 0.06f * (float)Math.Sin(x * 0.05f)) c = new Color(0.2f + 0.3f * u, 0.55f + 0.3f * v, 0.15f) * (x % 5 == 0 ? 0.55f : 1f);
				if (x >= 40 && x < 110 && y >= 60 && y < 130) c = y % 6 == 0 ? new Color(0.4f, 0.1f, 0.1f) : new Color(0.8f, 0.2f, 0.15f);
				if (x >= 60 && x < 90 && y >= 85 && y < 115) c = x == 75 || y == 100 ? new Color(0.35f, 0.2f, 0.1f) : new Color(1f, 0.9f, 0.6f);
				if (y >= 130 && y < 165 && Math.Abs(x - 75) < 165 - y) c = new Color(0.35f, 0.2f, 0.1f);
				c.a = 1f;
				tex.SetPixel(x, y, c);
			}
		tex.Apply();
		return tex;
	}

	static Color Hsv(float h, float s, float v)
	{
		h = (h - (float)Math.Floor(h)) * 6f;
		int i = (int)h;
		float f = h - i, p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
		switch (i)
		{
			case 0: return new Color(v, t, p);
			case 1: return new Color(q, v, p);
			case 2: return new Color(p, v, t);
			case 3: return new Color(p, q, v);
			case 4: return new Color(t, p, v);
			default: return new Color(v, p, q);
		}
	}

	// black, white, grey, then hues in two brightnesses
	static Color[] Palette(int n)
	{
		Color[] c = new Color[n];
		c[0] = Color.black; c[1] = Color.white; c[2] = Color.gray;
		for (int i = 3; i < n; i++) c[i] = Hsv((i - 3f) / (n - 3f), 1f, i % 2 == 0 ? 1f : 0.7f);
		return c;
	}

	static Texture2D PaletteTexture(int w, int h)
	{
		Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				tex.SetPixel(x, y, Hsv((float)x / w, (float)y / (h - 1), 1f));
		tex.Apply();
		return tex;
	}

	static Texture2D Solid(Color c)
	{
		Texture2D tex = new Texture2D(16, 16, TextureFormat.RGBA32, false);
		for (int y = 0; y < 16; y++)
			for (int x = 0; x < 16; x++) tex.SetPixel(x, y, c);
		tex.Apply();
		return tex;
	}

	// 256x256 black line art on white: 0 = two rings, 1 = four boxes, 2 = a frame with diagonals
	static Texture2D LineArt(int kind)
	{
		const int n = 256;
		Texture2D tex = new Texture2D(n, n, TextureFormat.RGBA32, false);
		for (int y = 0; y < n; y++)
			for (int x = 0; x < n; x++)
			{
				float d = (float)Math.Sqrt((x - 128) * (x - 128) + (y - 128) * (y - 128));
				bool line;
				if (kind == 0) line = Math.Abs(d - 110) < 3 || Math.Abs(d - 60) < 3;
				else if (kind == 1) line = Math.Abs(x % 124 - 6) < 3 || Math.Abs(y % 124 - 6) < 3;
				else if (kind == 3) line = Math.Abs(Math.Max(Math.Abs(x - 128), Math.Abs(y - 128)) - 100) < 3 || Math.Abs(d - 40) < 3;
				else line = x < 6 || y < 6 || x > n - 7 || y > n - 7 || Math.Abs(x - y) < 3 || Math.Abs(x + y - (n - 1)) < 3;
				tex.SetPixel(x, y, line ? Color.black : Color.white);
			}
		tex.Apply();
		return tex;
	}
}
