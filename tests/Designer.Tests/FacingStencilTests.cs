/*
 * Drives the Facing and Stencil scenes through the Game helper: each test installs the default
 * package, sets AppManager state, loads a scene, then clicks, drags or calls methods and checks
 * scene objects, the device lines in the log and the PNGs written under Globals.basePath. Facing
 * builds a game whose 80x60 red-over-blue photo is already picked and placed, so placement,
 * brightness, flip and the cut against the 100 px mask can be read off pixel colours. StencilRoom
 * seeds one saved and one own pattern file and a stencil item, with a kept pattern and placement
 * if asked. Next is the shared step that presses a button, waits for the makeMasked device call
 * and reads back baseTexture.png.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class FacingStencilTests
{
	/// <summary>
	/// Stencil item path inside the package folder; Job5 expects exactly this file name in the
	/// makeMaskedPattern device line.
	/// </summary>
	const string Stencil = "dress/stencil/dress_99_suit_1_0_99_25_100_stencildress.png";

	// An 80x60 photo: top half red, bottom half blue.
	static string Photo(Game game)
	{
		Texture2D t = new Texture2D(80, 60, TextureFormat.RGBA32, false);
		// Texture2D rows count from the bottom, so y >= 30 is the upper half; this is why later
		// checks find red at high y and blue at low y.
		for (int y = 0; y < 60; y++)
			for (int x = 0; x < 80; x++) t.SetPixel(x, y, y >= 30 ? Color.red : Color.blue);
		// Written into the test's own data folder, which Game.Dispose deletes.
		string path = Path.Combine(game.Data, "photo.png");
		File.WriteAllBytes(path, t.EncodeToPNG());
		return path;
	}

	/// <summary>
	/// Reads a PNG the game wrote under Globals.basePath; LoadImage resizes the texture to the
	/// file's size, so the 2x2 start size does not matter.
	/// </summary>
	static Texture2D Png(string name)
	{
		Texture2D t = new Texture2D(2, 2);
		t.LoadImage(File.ReadAllBytes(Globals.basePath + name));
		return t;
	}

	/// <summary>
	/// Builds a game without a server and sets the picked photo and its kept position, scale and
	/// rotation before loading Facing, because the scene reads them as it starts; with mode 3 the
	/// scene loads that path, while modes 1 and 2 ask the device instead.
	/// </summary>
	static Game Facing(Vector3 pos, Vector3 scale, Quaternion rot)
	{
		Game game = new Game(null, server: false);
		game.Install();
		AppManager.Instance.faceCameraMode = 3;
		AppManager.Instance.pickedFacePath = Photo(game);
		AppManager.Instance.pickedFacePath_pos = pos;
		AppManager.Instance.pickedFacePath_scale = scale;
		AppManager.Instance.pickedFacePath_rotate = rot;
		game.Load("Facing");
		// The photo reaches the face sprite some frames after the load, so the test waits for the
		// texture and then runs two more frames before anything reads pixels or transforms.
		Assert.True(game.Until(() => Face(game).GetComponent<tk2dSpriteFromTexture>().texture != null));
		game.Frames(2);
		return game;
	}

	static GameObject Face(Game game) { return game.Find("Facing/SprFace"); }

	/// <summary>
	/// Reads the renderer's material texture, i.e. what is shown after brightness and flip, not the
	/// sprite's source texture.
	/// </summary>
	static Color32 FacePixel(Game game, int x, int y) { return ((Texture2D)Face(game).renderer.material.mainTexture).GetPixel(x, y); }

	// Next: waits for the phone call and returns the written base texture.
	static Texture2D Next(Game game, string click = "click BtnNext")
	{
		// Logged searches the whole log, so clearing it first makes the wait below see only the
		// device call caused by this click, not one from an earlier Next.
		game.Log.Clear();
		game.Run(click);
		Assert.True(game.Until(() => game.Logged("device: makeMasked")));
		return Png("baseTexture.png");
	}

	[Fact]
	public void Job1_PickedPhotoLoadsUnderTheMaskWithItsKeptPlacement()
	{
		using (var game = Facing(new Vector3(10f, -20f, 0f), new Vector3(1.5f, 1.5f, 1f), Quaternion.Euler(0f, 0f, 30f)))
		{
			// The mask is 100 px wide while the face collider keeps the photo's own 80x60 size
			// whatever the scale.
			Assert.Equal(100, ((Texture2D)game.Find("Facing/SprMask").GetComponent<tk2dSpriteFromTexture>().texture).width);
			GameObject face = Face(game);
			Assert.Equal(new Vector3(80f, 60f, 1f), face.GetComponent<BoxCollider>().size);
			Assert.Equal(new Vector3(10f, -20f, 0f), face.transform.localPosition);
			Assert.Equal(1.5f, face.transform.localScale.x);
			// Only the z part of the quaternion is compared; for a pure 30 degree turn about z it
			// is sin(15°), about 0.259.
			Assert.Equal(Quaternion.Euler(0f, 0f, 30f).z, face.transform.localRotation.z);
			// The help panel shows on the visit, while the camera panel does not exist until
			// BtnCamera is clicked.
			Assert.True(game.Find("PanelHelpAlpha").activeSelf);
			Assert.Null(game.Find("PanelCamera"));
			game.Run("click PanelTitle/BtnCamera");
			Assert.True(game.Find("PanelCamera").activeSelf);
			// The first escape only closes the camera panel and stays in Facing; the second leaves
			// for Designer.
			game.Run("key escape");
			Assert.Null(game.Find("PanelCamera"));
			Assert.Equal("Facing", Engine.CurrentScene, true);
			game.Run("key escape");
			Assert.Equal("Designer", Engine.CurrentScene, true);
		}
	}

	[Fact]
	public void Job1_CameraModesAskThePhoneAtStart()
	{
		// Each pair is a camera mode and the device line it must write when the scene starts.
		foreach (var mode in new[] { (1, "device: takeFace"), (2, "device: selectFace") })
			using (var game = new Game(null, server: false))
			{
				game.Install();
				AppManager.Instance.faceCameraMode = mode.Item1;
				game.Load("Facing");
				Assert.True(game.Logged(mode.Item2));
				// In these modes nothing is loaded at start, so the mask sprite still has no
				// texture.
				Assert.Null(game.Find("Facing/SprMask").GetComponent<tk2dSpriteFromTexture>().texture);
			}
	}

	[Fact]
	public void Job2_BrightnessFlipResetAndHelp()
	{
		using (var game = Facing(Vector3.zero, Vector3.one, Quaternion.identity))
		{
			// (5,55) lies in the red upper half.
			Assert.Equal(255, FacePixel(game, 5, 55).r);
			// press the slider (300 px wide at screen y 60) three quarters along, then let go
			Input.Press(new Vector2(315f, 60f));
			game.Frames(2);
			Assert.True(game.Find("LblRate").activeSelf);
			Assert.Equal("75%", game.Find("LblRate").GetComponent<UILabel>().text);
			Input.Release();
			game.Frames(3);
			Assert.Null(game.Find("LblRate"));
			// The slider at 0.75 against the neutral 0.5 that BtnReset restores gives +0.25; blue
			// has r 0, and 0 + 0.25 * 255 = 63.75 reads back as 64.
			Assert.Equal(64, FacePixel(game, 5, 5).r);          // blue (0,0,255) brightened by 0.25
			// The flip is vertical and keeps the brightness: the top now holds the brightened blue
			// (r 64) and the bottom full red.
			game.Run("click BtnFlip");
			Assert.Equal(64, FacePixel(game, 5, 55).r);
			Assert.Equal(255, FacePixel(game, 5, 5).r);
			// Dragging from (240,400) to (300,350) moves the face by (+60,-50), one unit per
			// screen pixel with the same signs.
			game.Run("drag 240 400 300 350");
			Assert.Equal(new Vector3(60f, -50f, 0f), Face(game).transform.localPosition);
			// Reset undoes position, brightness and flip together: the bottom pixel is plain blue
			// again (r 0) and the slider is back at 0.5.
			game.Run("click BtnReset");
			Assert.Equal(Vector3.zero, Face(game).transform.localPosition);
			Assert.Equal(0, FacePixel(game, 5, 5).r);
			Assert.Equal(0.5f, game.Find("SliderBrightness").GetComponent<UISlider>().sliderValue);

			// Once dismissed, the help stays hidden when Facing is loaded again in the same game.
			game.Run("click PanelHelpAlpha/Texture");
			Assert.Null(game.Find("PanelHelpAlpha"));
			game.Load("Facing");
			Assert.Null(game.Find("PanelHelpAlpha"));
		}
	}

	[Fact]
	public void Job3_NextWritesBaseAndMaskOfTheMaskSizeThenPrevGoesBack()
	{
		// At scale 2 the photo is 160x120, larger than the 100x100 mask on both axes.
		using (var game = Facing(Vector3.zero, new Vector3(2f, 2f, 1f), Quaternion.identity))
		{
			Texture2D baseTex = Next(game);
			Assert.True(game.Logged("device: makeMaskedFace facemask_0.png"));
			// The base texture takes the mask's size, not the photo's.
			Assert.Equal(new[] { 100, 100 }, new[] { baseTex.width, baseTex.height });
			Assert.Equal(100, Png("maskTexture.png").width);
			Assert.Equal(Color.red, (Color)baseTex.GetPixel(50, 70));   // the photo doubled covers the whole mask
			// The doubled photo is centred on the mask, so its red/blue boundary falls on mask row
			// 50: row 70 is red and row 30 is blue.
			Assert.Equal(Color.blue, (Color)baseTex.GetPixel(50, 30));
			// The kept scale is written back to AppManager, which is what Facing reads on its next
			// load.
			Assert.Equal(new Vector3(2f, 2f, 1f), AppManager.Instance.pickedFacePath_scale);
			// After Next the face no longer takes touches while the device call is pending.
			Assert.False(Face(game).GetComponent<FaceMotion>().touchEnabled);

			game.Run("click BtnPrev");
			Assert.Equal("Designer", Engine.CurrentScene, true);
			// prevSceneMode records that Designer was reached from Facing.
			Assert.Equal(Globals.SceneMode.Facing, AppManager.Instance.prevSceneMode);
		}
	}

	[Fact]
	public void PhoneAnswers_MaskedFaceAndPatternComeBackToTheDesigner()
	{
		using (var game = Facing(Vector3.zero, Vector3.one, Quaternion.identity))
		{
			// The test acts as the device: it copies package files to the names the device would
			// write and calls the AppManager callbacks itself.
			string pkg = Globals.itemPath + "wedding/", face = "avatar_0_face_0_0_99_50_20_masked.png", dress = "dress_99_suit_1_0_99_25_100_masked.png";
			AppManager.Instance.faceWorkItem = DItem.CreateItem(pkg + "avatar/avatar_0_face_0_0_99_50_20_face.png");
			Next(game);
			File.Copy(pkg + "avatar/avatar_0_face_0_0_99_50_20_face.png", Globals.basePath + face);
			// The masked-face answer switches to Designer and must close the progress indicator.
			game.Run("call AppManager SetMaskedFacePath " + Globals.basePath + face);
			Assert.Equal("Designer", Engine.CurrentScene, true);
			Assert.False(AppManager.Instance.IsProgressing());
			WorkRoom room = GameObject.Find("WorkRoom").GetComponent<WorkRoom>();
			// WorkRoom adds the face item over later frames, hence the wait.
			Assert.True(game.Until(() => room.faceWorkItem != null && AppManager.Instance.faceInputed));
			Assert.Equal(face, room.faceWorkItem.GetComponent<WorkRoomItem>().DesignItem.itemName);

			// saved_stencil_path set on the selected item before the pattern answer is what the
			// made item is expected to carry afterwards.
			AppManager.Instance.stencilSelectedItem = DItem.CreateItem(pkg + Stencil);
			AppManager.Instance.stencilSelectedItem.saved_stencil_path = pkg + Stencil;
			File.Copy(pkg + Stencil, Globals.basePath + dress);
			game.Run("call AppManager SetMakedPattern " + Globals.basePath + dress);
			// The earlier WorkRoom reference reads as null once that object is gone, and the new
			// WorkRoom must list more than two items.
			Assert.True(game.Until(() => room == null && GameObject.Find("WorkRoom").GetComponent<WorkRoom>().workRoomItemList.Count > 2));
			DItem made = GameObject.Find("WorkRoom").GetComponent<WorkRoom>().workRoomItemList.Select(i => i.GetComponent<WorkRoomItem>().DesignItem).Single(d => d.itemName == dress);
			Assert.Equal(pkg + Stencil, made.saved_stencil_path);
			Assert.Equal("suit", made.itemType);
		}
	}

	[Fact]
	public void CutRules_PhotoPartlyOutsideTheMaskAndRotation()
	{
		using (var game = Facing(new Vector3(60f, 0f, 0f), Vector3.one, Quaternion.identity))
		{
			// the photo spans x 20..100 from the mask's centre: only x >= 70 of the 100 px mask is covered, y 20..80
			Texture2D cut = Next(game);
			Assert.Equal(100, cut.width);
			// Red at (72,70) lies in the covered band x 70..99 and the red rows 50..80; blue at
			// (99,22) is in the covered band's lower rows.
			Assert.Equal(Color.red, (Color)cut.GetPixel(72, 70));
			Assert.Equal(Color.blue, (Color)cut.GetPixel(99, 22));
			// x 68 and y 82 lie just past the covered edges, so those pixels carry neither photo
			// colour.
			Assert.NotEqual(Color.blue, (Color)cut.GetPixel(68, 22));
			Assert.NotEqual(Color.red, (Color)cut.GetPixel(72, 82));

			// turned 90 degrees (anticlockwise as seen): the red top half lies left, the photo 60 wide and 80 high
			Face(game).transform.localPosition = Vector3.zero;
			Face(game).transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
			// The second cut calls the menu method directly; Next still clears the log so it waits
			// for this call's device line.
			cut = Next(game, "call FaceMenu MakeMaskedFace");
			// Centred and turned, the photo spans x 20..80 and y 10..90, red over x 20..50 and
			// blue over 50..80: (25,15) is red, (75,85) blue, while x 15 and y 95 fall outside.
			Assert.Equal(Color.red, (Color)cut.GetPixel(25, 15));
			Assert.Equal(Color.blue, (Color)cut.GetPixel(75, 85));
			Assert.NotEqual(Color.red, (Color)cut.GetPixel(15, 50));
			Assert.NotEqual(Color.blue, (Color)cut.GetPixel(75, 95));
		}
	}

	// ---- Stencil ----

	static Game StencilRoom(bool bought = true, bool saved = false)
	{
		// Unlike Facing, this game starts the server, which the ruby and package-buying tests
		// need.
		Game game = new Game(null);
		game.Install(bought: bought);
		string pkg = Globals.itemPath + "wedding/";
		// One file goes to each pattern folder, so both tabs have an entry that was not shipped in
		// the package.
		Directory.CreateDirectory(Globals.patternPath + "pattern");
		Directory.CreateDirectory(Globals.patternPath + "mypattern");
		File.Copy(pkg + "pattern/pattern_01.png", Globals.patternPath + "pattern/saved_01.png");
		File.Copy(pkg + "pattern/pattern_02.png", Globals.patternPath + "mypattern/my_01.png");
		DItem di = DItem.CreateItem(pkg + Stencil);
		// With saved set, the item carries a kept pattern path, position and scale that the
		// Stencil scene must restore.
		if (saved)
		{
			di.isSavedStencilPattern = true;
			di.saved_stencil_path = pkg + Stencil;
			di.saved_stencil_pattern_path = pkg + "pattern/pattern_03.png";
			di.saved_stencil_pattern_pos = new Vector3(5f, 6f, 0f);
			di.saved_stencil_pattern_scale = new Vector3(0.5f, 0.5f, 1f);
		}
		AppManager.Instance.stencilSelectedItem = di;
		game.Load("Stencil");
		return game;
	}

	/// <summary>
	/// Lists the active grid tiles as "name:itemName"; a tile without a design item, such as 999,
	/// gives nothing after the colon.
	/// </summary>
	static string[] Items(Game game)
	{
		Transform grid = game.Find("PanelPatternScroll/Grid").transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(t => t.gameObject.activeSelf)
			.Select(t => t.name + ":" + (t.GetComponent<StencilScrollItem>().designItem == null ? "" : t.GetComponent<StencilScrollItem>().designItem.itemName)).ToArray();
	}

	[Fact]
	public void Job4_StencilLoadsAndTabsListPatterns()
	{
		using (var game = StencilRoom())
		{
			Assert.Equal(150, game.Find("StencilRoom/Stencil/Texture").GetComponent<tk2dSpriteFromTexture>().texture.width);
			Assert.Equal(7, Items(game).Length);
			Assert.Contains("0:saved_01.png", Items(game));
			// With the package bought, tile 0 is not locked.
			Assert.False(game.Find("PanelPatternScroll/Grid/0").GetComponent<StencilScrollItem>().Locked);

			game.Run("click Tab2_MyPattern");
			Assert.Equal(new[] { "999:", "0:saved_01.png", "1:my_01.png" }, Items(game));
			// Tile 999 has no delete button; deleting tile 1 removes its file and its row.
			Assert.Null(game.Find("Grid/999/BtnDelete"));
			game.Run("click Grid/1/BtnDelete");
			Assert.False(File.Exists(Globals.patternPath + "mypattern/my_01.png"));
			Assert.Equal(new[] { "999:", "0:saved_01.png" }, Items(game));

			// Tile 999 opens the camera panel; BtnCamera closes it and BtnAlbum is tried on a
			// second opening, and each leaves its device line.
			game.Run("click Grid/999");
			Assert.True(game.Find("PanelCamera").activeSelf);
			game.Run("click PanelCamera/BtnCamera");
			Assert.Null(game.Find("PanelCamera"));
			game.Run("click Grid/999");
			game.Run("click PanelCamera/BtnAlbum");
			Assert.True(game.Logged("device: takePattern") && game.Logged("device: selectPattern"));

			// The make-pattern tab's gallery button writes a second selectPattern line.
			game.Run("call StencilRoomMenu MakePatternTabClicked");
			game.Run("click MakePatternBtns/BtnGallery");
			Assert.Equal(2, game.Log.Count(l => l.Contains("device: selectPattern")));
		}
	}

	[Fact]
	public void Job4_SavedStencilComesBackWithItsPatternAndPlacement()
	{
		using (var game = StencilRoom(saved: true))
		{
			// The kept pattern loads over a few frames.
			game.Frames(3);
			GameObject pattern = game.Find("StencilRoom/Pattern");
			// The 300 px pattern is halved by its scale to 150 px, while its collider stays at the
			// texture's full 300x300.
			Assert.Equal(300, pattern.transform.Find("Texture").GetComponent<tk2dSpriteFromTexture>().texture.width);
			Assert.Equal(new Vector3(5f, 6f, 0f), pattern.transform.localPosition);
			Assert.Equal(0.5f, pattern.transform.localScale.x);
			Assert.Equal(new Vector3(300f, 300f, 1f), pattern.GetComponent<BoxCollider>().size);

			// the pattern (150 px once halved) 5 right of and 6 above the stencil's centre covers x 5..150, y 46..196 of the 150x230 cut
			Texture2D cut = Next(game, "click TopBtnNext");
			// The stencil's centre is (75,115); moved by (5,6) the 150 px pattern spans x 5..155
			// (cut at 150) and y 46..196, so (5,46) and (149,195) are opaque while x 4, y 45 and y
			// 196 are clear.
			Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, new[] { cut.GetPixel(5, 46).a, cut.GetPixel(149, 195).a, cut.GetPixel(4, 100).a, cut.GetPixel(50, 45).a, cut.GetPixel(50, 196).a });

			Program.Run("click TopBtnPrev");
			// Going back stores exactly one design item that keeps the pattern_03 path.
			Assert.Equal(1, AppManager.Instance.savedDesignItem.Count(d => d.saved_stencil_pattern_path.EndsWith("pattern_03.png")));
			game.Frames(2);
			Assert.Equal("Designer", Engine.CurrentScene, true);
		}
	}

	[Fact]
	public void Job5_NextNeedsAPatternThenCutsItUnderTheStencilMask()
	{
		using (var game = StencilRoom())
		{
			// Next without a chosen pattern only shows the pattern-not-selected popup.
			game.Run("click TopBtnNext");
			Assert.Equal(MsgId.Msg_PatternNotSelected, game.Find("PanelPopup").GetComponent<PopupManager>().msgId);
			game.Run("click PanelPopup/BtnOk");
			game.Run("click Grid/3");   // newest path first: saved_01, pattern_06, 05, 04
			Texture2D baseTex = Next(game, "click TopBtnNext");
			Assert.True(game.Logged("device: makeMaskedPattern dress_99_suit_1_0_99_25_100_stencildress.png"));
			Assert.Equal(new[] { 150, 230 }, new[] { baseTex.width, baseTex.height });
			Assert.Equal(230, Png("maskTexture.png").height);
			// The chosen pattern's path is kept on the selected stencil item.
			Assert.EndsWith("pattern_04.png", AppManager.Instance.stencilSelectedItem.saved_stencil_pattern_path);
		}
	}

	[Fact]
	public void Job5_OwnPatternCostsFiveRuby()
	{
		using (var game = StencilRoom())
		{
			// A tile from the own-pattern tab marks the menu as using an own pattern, which is
			// what makes Next ask for ruby.
			game.Run("click Tab2_MyPattern");
			game.Run("click Grid/1");
			Assert.True(game.Find("StencilRoomMenu").GetComponent<StencilRoomMenu>().myPatternUsed);

			// With 4 ruby, fewer than the 5 needed, OK opens ChargeRuby and hides the menu; the
			// test removes ChargeRuby and shows the menu again by hand.
			AppManager.Instance.userInfo.ruby = 4;
			game.Run("click TopBtnNext");
			Assert.Equal(MsgId.Msg_MyPatternUsed, game.Find("PanelPopup").GetComponent<PopupManager>().msgId);
			game.Run("click PanelPopup/BtnOk");
			Assert.NotNull(game.Find("ChargeRuby"));
			Assert.Null(game.Find("StencilRoomMenu"));
			Object.Destroy(game.Find("ChargeRuby"));
			GameObject.Find("StencilRoomMenu").SetActive(true);

			// The local count of 10 is enough, so the refusal comes from the server's reply.
			AppManager.Instance.userInfo.ruby = 10;
			AppManager.Instance.userInfo.userCode = 1;     // a designer with no ruby on the server: refused, the progress closes
			game.Run("click TopBtnNext");
			game.Run("click PanelPopup/BtnOk");
			Assert.True(game.Until(() => game.Find("PanelPopup") != null && game.Find("PanelPopup").GetComponent<PopupManager>().msgId == MsgId.Msg_RubyLacked));
			Assert.False(AppManager.Instance.IsProgressing());
			game.Run("click PanelPopup/BtnNo");

			AppManager.Instance.userInfo.ruby = 10;
			AppManager.Instance.userInfo.userCode = Login(game);
			game.Run("click TopBtnNext");
			Assert.Equal(MsgId.Msg_MyPatternUsedSelect, game.Find("PanelPopup").GetComponent<PopupManager>().msgId);
			Next(game, "click PanelPopup/BtnOk");
			// A fresh user starts with 1000 ruby on the server, so 1000 - 5 = 995; the local 10
			// set before is replaced by the server's count.
			Assert.Equal(995, AppManager.Instance.userInfo.ruby);
		}
	}

	[Fact]
	public void LockRule_PackageNotBoughtLocksPatternsAfterTheFourthAndOffersIt()
	{
		using (var game = StencilRoom(bought: false))
		{
			// Without the package, tiles 0..3 stay free and tiles 4..6 are locked.
			Assert.Equal(new[] { false, false, false, false, true, true, true },
				Enumerable.Range(0, 7).Select(i => game.Find("Grid/" + i).GetComponent<StencilScrollItem>().Locked));
			game.Run("click Grid/5");
			// The offer names the package and the rubyPrice of 300 that Install sets.
			Assert.Equal("wedding 패키지를 루비 300개로 평생 소장할까요?", game.Find("PanelPopup/LblMsg").GetComponent<UILabel>().text);
			Assert.False(game.Find("StencilRoom").GetComponent<StencilRoom>().patternUpdated);
			// With the server unreachable, OK must end in the network popup and close the loading
			// indicator; the URL is then restored for the real purchase.
			Globals.SERVER_URL = Game.Unreachable;      // the loading closes
			game.Run("click PanelPopup/BtnOk");
			Assert.True(game.Until(() => game.Find("PanelPopup") != null && game.Find("PanelPopup").GetComponent<PopupManager>().msgId == MsgId.Msg_NetworkDisconnected));
			Assert.False(AppManager.Instance.IsLoading());
			game.Run("key escape");
			Globals.SERVER_URL = game.Server.BaseUrl;
			game.Run("click Grid/5");
			// A new user with the welcome ruby can buy, and the bought package unlocks tile 5.
			AppManager.Instance.userInfo.userCode = Login(game);
			game.Run("click PanelPopup/BtnOk");
			Assert.True(game.Until(() => game.Find("PanelPopup") != null && game.Find("PanelPopup").GetComponent<PopupManager>().msgId == MsgId.Msg_BuyedLifePackage));
			game.Run("click PanelPopup/BtnOk");
			Assert.False(game.Find("Grid/5").GetComponent<StencilScrollItem>().Locked);
		}
	}

	// A new user on the server stand-in (it gets the welcome ruby); returns its user code.
	static int Login(Game game)
	{
		// Creates a user through CMD001 and reads user_code from the reply object under "CMD001";
		// the calls block on Result.
		using (var http = new System.Net.Http.HttpClient())
		{
			string json = http.PostAsync(game.Server.BaseUrl + "/CMD001", new System.Net.Http.StringContent("{\"account\":\"stencil@example.com\"}")).Result.Content.ReadAsStringAsync().Result;
			return System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("CMD001").GetProperty("user_code").GetInt32();
		}
	}
}
