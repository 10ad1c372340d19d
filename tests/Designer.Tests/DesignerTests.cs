/*
 * Drives the Designer scene through scripted clicks, taps, drags and key presses and checks what
 * the WorkRoom builds: avatar and handed-over items, item lists and locks, replacement and
 * ordering rules, transforms, background and frame, and the moves to the Coloring, Stencil,
 * Facing, TextFont, Shared, shop and Intro scenes. Enter installs a package, runs an optional
 * hand-over that fills AppManager as another scene would, loads Designer and waits until the hair
 * item exists and saved items have finished loading. Pick opens a bottom menu, optionally a tab,
 * clicks a list entry and runs five frames; Grid, Files, Di and Label read back the list, item
 * names and button labels.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DesignerTests
{
	/// <summary>
	/// Looked up on every use, so it still finds the current WorkRoom after a scene reload.
	/// </summary>
	static WorkRoom Room { get { return GameObject.Find("WorkRoom").GetComponent<WorkRoom>(); } }

	/// <summary>
	/// Builds the item's path from the item folder and the selected package, so it must run after
	/// Install has chosen the package.
	/// </summary>
	static DItem Item(string path) { return DItem.CreateItem(Globals.itemPath + AppManager.Instance.packageSelected + "/" + path); }

	static DItem Di(GameObject item) { return item.GetComponent<WorkRoomItem>().DesignItem; }

	// The package installed, then the Designer scene loaded (after the hand-overs) and its avatar and items loaded.
	static Game Enter(string code = "wedding", bool bought = true, string avatar = "0", Action handOver = null)
	{
		Game game = new Game(null);
		game.Install(code, bought, avatar);
		if (handOver != null) handOver();
		game.Load("Designer");
		// Waiting for both the hair item and the end of saved-item loading makes sure the scene
		// has finished building before a test starts.
		Assert.True(game.Until(() => Room.hairWorkItem != null && !Room.loadingSavedItem));
		return game;
	}

	static TabMenuScrollItem[] Grid(Game game)
	{
		Transform grid = game.Find("PanelItemScroll/Grid").transform;
		// Returns the list entries in child order, which may differ from the grid's sorted display
		// order.
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<TabMenuScrollItem>()).ToArray();
	}

	/// <summary>
	/// An entry without a design item, such as the "999" entry, is reported by its object name
	/// instead.
	/// </summary>
	static string[] Files(Game game) { return Grid(game).Select(s => s.designItem == null ? s.name : s.designItem.itemName).ToArray(); }

	// Opens a bottom menu (and a tab), clicks an item of the list and waits for its picture.
	static void Pick(Game game, string menu, string tab, string item)
	{
		game.Run("click " + menu);
		if (tab != null) game.Run("click " + tab);
		game.Run("click Grid/" + item);
		// Five frames give the picked item time to load its picture.
		game.Frames(5);
	}

	static string Label(Game game, string button) { return game.Find("ItemButtonRoot/" + button + "/Label").GetComponent<UILabel>().text; }

	[Fact]
	public void EnteringLoadsAvatarAndHandedOverItemsThenTipsAndHelpOnce()
	{
		// A 600x400 background handed over directly; the room shows it at scale 0.8, so 480 units
		// wide.
		Texture2D bg = new Texture2D(600, 400, TextureFormat.RGBA32, false);
		using (Game game = Enter(handOver: () =>
		{
			AppManager am = AppManager.Instance;
			am.savedDesignItem.Add(Item("dress/dress/dress_99_skirts_0_0_99_30_200_skirt.png"));
			am.makedPatternItem = Item("dress/stencil/dress_0_top_1_0_99_40_110_stenciltop.png");
			am.savedBackgroundTex = bg;
			am.frameItem = Item("deco/frame/deco_99_frame_0_0_99_0_0_lace.png");
			am.textItem = DItem.CreateItem(Globals.itemPath + "text");
			am.textItem.itemType = "text";
			am.textItem.text = "Hello";
			am.textItem.textColor = 3;
		}))
		{
			WorkRoom room = Room;
			// The body texture comes from the chosen avatar and is 400 pixels high.
			Assert.Equal(400, game.Find("SprBody").renderer.material.mainTexture.height);
			Assert.Equal("avatar_0_face_0_0_99_50_20_face.png", Di(room.faceWorkItem).itemName);
			Assert.Equal("avatar_0_hairstyle_0_1_99_40_0_hair.png", Di(room.hairWorkItem).itemName);
			Assert.Equal("1", Di(room.topWorkItem).stencil);
			Assert.NotNull(room.skirtsWorkItem);
			Assert.Same(bg, room.sprBackground.GetComponent<tk2dSpriteFromTexture>().texture);
			Assert.Equal(0.8f, room.sprBackground.transform.localScale.x, 3);
			Assert.Equal("deco_99_frame_0_0_99_0_0_lace.png", room.frameItem.itemName);
			Assert.NotNull(game.Find("SprFrame"));
			GameObject text = room.workRoomItemList.Single(i => Di(i).itemType == "text");
			UILabel label = text.transform.Find("Texture").GetComponent<UILabel>();
			Assert.Equal("Hello", label.text);
			Assert.Equal(room.colors[3], label.color);
			Vector3 box = text.GetComponent<BoxCollider>().size;
			Assert.Equal(80f, box.x);
			// The text box is 80 wide and 32 * (1 + 80 / 440), about 37.82, high.
			Assert.Equal(32f * (1 + 80f / 440f), box.y, 3);
			// Once loaded, the handed-over design items and pattern item are cleared from
			// AppManager.
			Assert.Empty(AppManager.Instance.savedDesignItem);
			Assert.Null(AppManager.Instance.makedPatternItem);

			// the text item came selected: once its controller is in, the item menu's help (once)
			game.Frames(30);
			Assert.NotNull(game.Find("PanelHelp2Right_ItemMenu"));
			// first visit: the package's tips, then the menu's help; each kept in PlayerPrefs
			Assert.True(game.Until(() => game.Find("PanelTip/TexTip") != null));
			Assert.Equal("1/3", game.Find("PanelTip/LabelPage").GetComponent<UILabel>().text);
			game.Run("click PanelTip/BtnRight");
			Assert.Equal("2/3", game.Find("PanelTip/LabelPage").GetComponent<UILabel>().text);
			game.Run("click PanelTip/BtnClose");
			Assert.Null(game.Find("PanelTip"));
			Assert.NotNull(game.Find("PanelHelp0Bot_Menu"));
			game.Run("click PanelHelpAlpha/Texture");
			Assert.Null(game.Find("PanelHelpAlpha"));
			game.Run("click BotMenu1_Dress");
			game.Frames(30);
			Assert.NotNull(game.Find("PanelHelp1Bot_DressTab"));
			// Closing the tips stores wedding_tip = 1 in PlayerPrefs, which keeps the tips from
			// showing again.
			Assert.Equal(1, PlayerPrefs.GetInt("wedding_tip", 0));

			// On a second load neither the tips nor the help panel returns.
			game.Load("Designer");
			Assert.True(game.Until(() => !Room.loadingSavedItem));
			Assert.Null(game.Find("PanelTip"));
			Assert.Null(game.Find("PanelHelpAlpha"));
		}
	}

	[Fact]
	public void TabsListTheChosenAvatarsFilesLastNameFirstOrTheEmptyMessage()
	{
		using (Game game = Enter(avatar: "1"))
		{
			game.Run("click BotMenu1_Dress");
			// Avatar 1 sees only these two dress files, in this order, and none is locked because
			// the package is bought.
			Assert.Equal(new[] { "dress_99_suit_1_0_99_25_100_stencildress.png", "dress_1_skirts_1_0_99_30_200_stencilskirt.png" }, Files(game));
			Assert.All(Grid(game), s => Assert.False(s.Locked));
			game.Run("click BotMenu4_Background");
			// The "999" entry comes first, ahead of the package's two backgrounds.
			Assert.Equal(new[] { "999", "background_99_bg_0_0_0_0_0_garden.png", "background_99_bg_0_0_0_0_0_chapel.png" }, Files(game));
			Assert.Null(game.Find("TabMenuRoot/LblMessage"));

			// Deleting every file of the accessory/etc folder leaves that tab with no entries, so
			// it shows the no-item message instead.
			foreach (string f in Directory.GetFiles(Globals.itemPath + "wedding/accessory/etc")) File.Delete(f);
			game.Run("click BotMenu3_Accessory");
			game.Run("click AccessoryTab4_Etc");
			Assert.Empty(Grid(game));
			Assert.Equal(StringText.Get(StringId.Str_NoDesignItem), game.Find("TabMenuRoot/LblMessage").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void APackageNotBoughtLocksItemsByPartTabAndPlaceAndListsTheFreeOnesFirst()
	{
		using (Game game = Enter(bought: false))
		{
			game.Run("click BotMenu1_Dress");   // stencils: a "99" item free at 0 and 2, an avatar-0 one at 0 and 4
			Assert.Equal(new[] { false, true }, Grid(game).Select(s => s.Locked));
			game.Run("click DressTab2_Dress");  // dresses: "99" free at 0, 2, 4; avatar 0 at 1, 2, 5
			Assert.Equal(new[] { "dress_99_top_0_0_99_40_110_blouse.png", "dress_99_suit_0_0_99_25_100_weddingdress.png", "dress_99_skirts_0_0_99_30_200_skirt.png", "dress_0_outer_0_0_99_35_105_bolero.png" }, Files(game));
			Assert.Equal(new[] { false, true, false, true }, Grid(game).Select(s => s.Locked));
			// Entry names give the display order: sorting "0", "1", "2", "3" puts blouse and
			// skirt, the two free ones, before the locked wedding dress and bolero.
			Assert.Equal(new[] { "0", "2", "1", "3" }, Grid(game).Select(s => s.name));
			Assert.True(game.Find("PanelItemScroll/Grid").GetComponent<UIGrid>().sorted);
			game.Run("click BotMenu2_Hair");    // hair: the first two free
			game.Run("click HairTab2_HairStyle");
			Assert.Equal(new[] { false, false }, Grid(game).Select(s => s.Locked));
			game.Run("click BotMenu5_Deco");    // deco: never locked
			Assert.Equal(new[] { false, false }, Grid(game).Select(s => s.Locked));
			Pick(game, "BotMenu4_Background", null, "1");
			Pick(game, "BotMenu4_Background", null, "0");   // the 'none' entry, renamed for the order, removes it
			// With the background removed, the room falls back to the workroom_bg texture.
			Assert.Same(Utility.GetTexture("workroom_bg"), Room.GetBackgroundTex());
		}
	}

	[Fact]
	public void AnItemReplacesOneOfItsTypeAndSuitExcludesTopAndSkirts()
	{
		using (Game game = Enter())
		{
			WorkRoom room = Room;
			GameObject hair = room.hairWorkItem;
			Pick(game, "BotMenu2_Hair", "HairTab2_HairStyle", "0");
			// A new hairstyle replaces the old item on the same GameObject instead of adding a
			// second hair item.
			Assert.Same(hair, room.hairWorkItem);
			Assert.Equal("hair_99_hairstyle_0_0_99_-10_-20_updo.png", Di(hair).itemName);

			Pick(game, "BotMenu1_Dress", "DressTab2_Dress", "0");
			Pick(game, "BotMenu1_Dress", null, "2");
			Assert.Equal("top", Di(room.topWorkItem).itemType);
			Assert.Equal("skirts", Di(room.skirtsWorkItem).itemType);
			// The item picked last is selected and gets the item buttons.
			Assert.Same(room.skirtsWorkItem, room.curSelectedWorkItem);
			Assert.True(room.skirtsWorkItem.GetComponent<WorkRoomItem>().Selected);
			Assert.NotNull(game.Find("ItemButtonRoot"));

			// Entry 1 is a suit, which removes both the top and the skirts.
			Pick(game, "BotMenu1_Dress", null, "1");
			Assert.Null(room.topWorkItem);
			Assert.Null(room.skirtsWorkItem);
			Assert.Same(room.suitWorkItem, room.curSelectedWorkItem);
			// A top removes the suit in turn.
			Pick(game, "BotMenu1_Dress", null, "0");
			Assert.Null(room.suitWorkItem);
			Assert.Equal(new[] { "hairstyle", "top" }, room.depth1Items.Select(i => Di(i).itemType));
			Assert.Equal(3, room.workRoomItemList.Count);
		}
	}

	[Fact]
	public void OrderButtonsMoveTheSelectedItemAndCountTheOthersDeleteRemovesIt()
	{
		using (Game game = Enter())
		{
			WorkRoom room = Room;
			Pick(game, "BotMenu1_Dress", "DressTab2_Dress", "0");
			Pick(game, "BotMenu1_Dress", null, "2");
			GameObject hair = room.hairWorkItem, top = room.topWorkItem, skirts = room.skirtsWorkItem;
			// Joins the item types from back to front, then the numbers on the to-back and
			// to-front buttons; "hairstyle,top,skirts 2/" means the selected skirts are at the
			// front with two items behind.
			Func<string> order = () => string.Join(",", room.depth1Items.Select(i => Di(i).itemType)) + " " + Label(game, "BtnToBack") + "/" + Label(game, "BtnToFront");
			Assert.Equal("hairstyle,top,skirts 2/", order());
			float topZ = top.transform.localPosition.z;
			// One step back swaps the skirts with the top; the skirts take the top's z and
			// orderIndex.
			game.Run("click BtnToBack");
			Assert.Equal("hairstyle,skirts,top 1/1", order());
			Assert.Equal(topZ, skirts.transform.localPosition.z);
			Assert.Equal(topZ, Di(skirts).orderIndex);
			// BtnBack moves the item to the very back; BtnFront, below, moves it to the very
			// front.
			game.Run("click BtnBack");
			Assert.Equal("skirts,hairstyle,top /2", order());
			game.Run("click BtnBack");   // switched off at the back
			Assert.Equal("skirts,hairstyle,top /2", order());
			game.Run("click BtnToFront");
			Assert.Equal("hairstyle,skirts,top 1/1", order());
			game.Run("click BtnFront");
			Assert.Equal("hairstyle,top,skirts 2/", order());

			game.Run("click BtnDelete");
			// Unity's == on a destroyed object is true even though the C# reference is not null,
			// which is why Assert.Null is not used here.
			Assert.True(skirts == null);
			Assert.Null(room.curSelectedWorkItem);
			Assert.Equal(new[] { hair, top }, room.depth1Items);
			game.Frames(30);
			// Thirty frames later the item buttons are gone along with the selection.
			Assert.Null(game.Find("ItemButtonRoot"));
		}
	}

	[Fact]
	public void ScaleRotateAndZoomButtonsChangeTheView()
	{
		using (Game game = Enter())
		{
			WorkRoom room = Room;
			Pick(game, "BotMenu1_Dress", "DressTab2_Dress", "0");
			GameObject top = room.topWorkItem;
			game.Run("click BtnScaleUp");
			game.Frames(10);
			// One scale-up step gives 1.05.
			Assert.Equal(1.05f, top.transform.localScale.x, 3);
			game.Run("click BtnScaleDown");
			game.Frames(10);
			// A scale-down step from 1.05 gives 1.05 * 0.95 = 0.9975.
			Assert.Equal(0.9975f, top.transform.localScale.y, 2);
			game.Run("click BtnRotateLeft");
			game.Run("click BtnRotateLeft");
			game.Frames(30);
			// Each rotate step turns 2 degrees: two to the left give 4, one to the right brings it
			// back to 2.
			Assert.Equal(4f, top.transform.localRotation.eulerAngles.z, 2);
			game.Run("click BtnRotateRight");
			game.Frames(30);
			Assert.Equal(2f, top.transform.localRotation.eulerAngles.z, 2);

			game.Run("click BtnZoomIn");
			game.Frames(30);
			// Zoom doubles the room's scale and moves it to y -300; the zoom-in button hides until
			// zoom-out returns scale 1.
			Assert.Equal(2f, room.transform.localScale.x);
			Assert.Equal(-300f, room.transform.localPosition.y);
			Assert.Null(game.Find("BtnZoomIn"));
			game.Run("click BtnZoomOut");
			game.Frames(30);
			Assert.Equal(Vector3.one, room.transform.localScale);
			Assert.NotNull(game.Find("BtnZoomIn"));
		}
	}

	[Fact]
	public void BackgroundIsSetOrRemovedLoadedByThePhoneOrALinePictureGoesToColoring()
	{
		using (Game game = Enter())
		{
			WorkRoom room = Room;
			Pick(game, "BotMenu4_Background", null, "0");
			// Background entry 0 is 630 pixels high; picking "999" afterwards removes it.
			Assert.Equal(630, room.GetBackgroundTex().height);
			Pick(game, "BotMenu4_Background", null, "999");
			Assert.Same(Utility.GetTexture("workroom_bg"), room.GetBackgroundTex());
			game.Run("click BotMenu4_Background");
			game.Run("click BackgroundTab3_Load");
			// The Load tab has no item list, only the camera and gallery buttons, which log their
			// device calls.
			Assert.Null(game.Find("PanelItemScroll"));
			game.Run("click BtnBackgroundCamera");
			Assert.True(game.Logged("device: takeBackground"));
			game.Run("click BotMenu4_Background");
			game.Run("click BtnBackgroundGallery");
			Assert.True(game.Logged("device: selectBackground"));

			Pick(game, "BotMenu1_Dress", "DressTab2_Dress", "0");
			Pick(game, "BotMenu4_Background", "BackgroundTab2_Line", "0");
			Assert.Equal("Coloring", Engine.CurrentScene, true);
			// A line background goes to Coloring instead of becoming the background, and the
			// placed top is saved to come back later.
			Assert.Equal("background_99_line_0_0_0_0_0_church.png", AppManager.Instance.coloringSelectedLineBackground.itemName);
			Assert.Contains(AppManager.Instance.savedDesignItem, d => d.itemType == "top");
		}
	}

	[Fact]
	public void DecoAddsStickersAndBubblesAndSetsOrRemovesTheFrame()
	{
		using (Game game = Enter())
		{
			WorkRoom room = Room;
			Pick(game, "BotMenu5_Deco", null, "0");
			Pick(game, "BotMenu5_Deco", "DecoTab3_SpeechBubble", "0");
			// The sticker and the bubble are added after the list's first two entries, in the
			// order they were picked.
			Assert.Equal(new[] { "sticker", "bubble" }, room.workRoomItemList.Skip(2).Select(i => Di(i).itemType));
			Pick(game, "BotMenu5_Deco", "DecoTab2_Frame", "0");
			Assert.Equal("deco_99_frame_0_0_99_0_0_lace.png", room.frameItem.itemName);
			Assert.Equal(480, room.GetFrameTex().width);
			Assert.NotNull(game.Find("SprFrame"));
			// "999" in the frame tab removes the frame and its sprite.
			Pick(game, "BotMenu5_Deco", "DecoTab2_Frame", "999");
			Assert.Null(room.frameItem);
			Assert.Null(game.Find("SprFrame"));
		}
	}

	[Fact]
	public void FaceOffPutsThePackageFaceBackAndTheCameraGoesToFacing()
	{
		using (Game game = Enter(handOver: () =>
		{
			AppManager.Instance.faceWorkItem = Item("avatar/avatar_1_face_0_0_99_50_20_face.png");
			AppManager.Instance.maskedFacePath = Globals.itemPath + "wedding/avatar/avatar_1_face_0_0_99_50_20_face.png";
		}))
		{
			WorkRoom room = Room;
			// A handed-over masked face path marks the face as entered.
			Assert.True(AppManager.Instance.faceInputed);
			game.Run("click BotMenu6_Face");
			Assert.Same(room.faceWorkItem, room.curSelectedWorkItem);
			game.Run("click BtnFaceOff");
			game.Frames(5);
			Assert.False(AppManager.Instance.faceInputed);
			// Face-off puts back the package's own avatar-0 face and hides its own button.
			Assert.Equal("avatar_0_face_0_0_99_50_20_face.png", Di(room.faceWorkItem).itemName);
			Assert.Null(game.Find("BtnFaceOff"));
			game.Run("click BtnFaceCamera");
			Assert.Equal("Facing", Engine.CurrentScene, true);
			Assert.Equal(1, AppManager.Instance.faceCameraMode);
			// The camera button opens Facing in mode 1 and takes the package face along.
			Assert.Equal("avatar_0_face_0_0_99_50_20_face.png", AppManager.Instance.faceWorkItem.itemName);
		}
	}

	[Fact]
	public void AStencilItemOrEditOnAPlacedStencilGoesToTheStencilRoomWithTheItem()
	{
		using (Game game = Enter(handOver: () =>
		{
			DItem made = AppManager.Instance.makedPatternItem = Item("dress/stencil/dress_0_top_1_0_99_40_110_stenciltop.png");
			// Giving the made item saved stencil paths makes it an edited stencil with a saved
			// pattern.
			made.saved_stencil_path = made.itemPath + made.itemName;
			made.saved_stencil_pattern_path = Globals.itemPath + "wedding/pattern/pattern_01.png";
			made.saved_stencil_pattern_scale = Vector3.one;
		}))
		{
			// a tap on the placed stencil (the tk2d camera shows world units as pixels around the screen's centre) selects it
			Vector3 p = Room.workRoomCamera.WorldToScreenPoint(Room.topWorkItem.transform.position);
			game.Run(FormattableString.Invariant($"tap {p.x} {p.y}"));
			Assert.Same(Room.topWorkItem, Room.curSelectedWorkItem);
			Assert.True(game.Find("BtnEdit").GetComponent<UIImageButton>().isEnabled);
			game.Run("click BtnEdit");
			Assert.Equal("Stencil", Engine.CurrentScene, true);
			DItem sel = AppManager.Instance.stencilSelectedItem;
			Assert.True(sel.editting && sel.isSavedStencilPattern);
			Assert.Equal("dress_0_top_1_0_99_40_110_stenciltop.png", sel.itemName);
			// Going to edit takes the stencil out of the saved design items.
			Assert.DoesNotContain(AppManager.Instance.savedDesignItem, d => d.stencil == "1");

			game.Load("Designer");
			Assert.True(game.Until(() => !Room.loadingSavedItem));
			Pick(game, "BotMenu1_Dress", "DressTab1_Stencil", "0");
			Assert.Equal("Stencil", Engine.CurrentScene, true);
			Assert.Equal("dress_99_suit_1_0_99_25_100_stencildress.png", AppManager.Instance.stencilSelectedItem.itemName);
			// A stencil picked from the list opens as a new one, not being edited.
			Assert.False(AppManager.Instance.stencilSelectedItem.editting);
		}
	}

	[Fact]
	public void ALockedItemOffersThePackageOKBuysAndRefreshesOrOffersRuby()
	{
		using (Game game = Enter(bought: false))
		{
			// A user code is set before the purchase is tried.
			AppManager.Instance.userInfo.userCode = 1;
			game.Run("click BotMenu1_Dress");
			game.Run("click DressTab2_Dress");
			game.Run("click Grid/2");
			Assert.Equal(MsgId.Msg_BuyLifePackage, game.Find("Popup/PanelPopup").GetComponent<PopupManager>().msgId);
			// Pointing the server at Game.Unreachable makes the purchase fail; the loading
			// indicator must then close and the disconnected message show.
			Globals.SERVER_URL = Game.Unreachable;      // the loading closes
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.True(game.Until(() => game.Find("Popup") != null && game.Find("Popup/PanelPopup").GetComponent<PopupManager>().msgId == MsgId.Msg_NetworkDisconnected));
			Assert.False(AppManager.Instance.IsLoading());
			game.Run("key escape");
			// With the real server back, the same purchase succeeds and unlocks the package's
			// first item and the whole list.
			Globals.SERVER_URL = game.Server.BaseUrl;
			game.Run("click Grid/2");
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.True(game.Until(() => game.Find("Popup") != null && game.Find("Popup/PanelPopup").GetComponent<PopupManager>().msgId == MsgId.Msg_BuyedLifePackage));
			Assert.False(AppManager.Instance.packageItems[0].isLock);
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.All(Grid(game), s => Assert.False(s.Locked));
		}
		using (Game game = Enter("princess", bought: false))
		{
			// In the princess package the purchase fails for lack of ruby; OK then opens
			// ChargeRuby, which keeps the menu as its parent view and hides it.
			AppManager.Instance.userInfo.userCode = 1;   // a designer with no ruby
			game.Run("click BotMenu1_Dress");
			game.Run("click Grid/1");
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.True(game.Until(() => game.Find("Popup") != null && game.Find("Popup/PanelPopup").GetComponent<PopupManager>().msgId == MsgId.Msg_RubyLacked));
			GameObject menu = GameObject.Find("WorkRoomMenu");
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.Same(menu, GameObject.Find("ChargeRuby").GetComponent<ChargeRuby>().parentView);
			Assert.Null(game.Find("WorkRoomMenu"));
		}
	}

	[Fact]
	public void SaveWritesTheDesignAreaAs480x630PngThenSharedSharesItAndBackKeepsTheItems()
	{
		using (Game game = Enter())
		{
			Pick(game, "BotMenu1_Dress", "DressTab2_Dress", "0");
			game.Run("click TopBtnSave");
			// Touch on the room is off while the save question is open and comes back after No.
			Assert.False(Room.touchEnabled);
			game.Run("click Popup/PanelPopup/BtnNo");
			Assert.True(Room.touchEnabled);
			game.Run("click TopBtnSave");
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.True(game.Until(() => game.Logged("Shared")));
			string file = AppManager.Instance.savedWorkRoomScreenShotPath;
			Assert.StartsWith(Globals.galleryPath, file);
			Texture2D png = new Texture2D(2, 2);
			// LoadImage resizes the 2x2 texture to the PNG's own size, so width and height can be
			// read afterwards.
			png.LoadImage(File.ReadAllBytes(file));
			Assert.Equal(new[] { 480, 630 }, new[] { png.width, png.height });
			// The placed items are kept so they come back after the Shared scene.
			Assert.Contains(AppManager.Instance.savedDesignItem, d => d.itemType == "top");

			Assert.Equal("Shared", Engine.CurrentScene, true);
			Assert.Equal(630, game.Find("TexPicture").renderer.material.mainTexture.height);
			game.Run("click BtnShare");
			Assert.True(game.Logged("device: doShare " + file));
			game.Run("click BtnPrev");
			Assert.True(game.Until(() => Room.topWorkItem != null && !Room.loadingSavedItem));
			// Back in the Designer the top returns but nothing is selected.
			Assert.Null(Room.curSelectedWorkItem);
		}
	}

	[Fact]
	public void TextFontOKAddsTheTextAsAnItemNothingForAnEmptyTextBackAddsNone()
	{
		using (Game game = Enter())
		{
			Pick(game, "BotMenu1_Dress", "DressTab2_Dress", "0");
			game.Run("click BotMenu5_Deco");
			game.Run("click DecoTab4_Text");
			game.Run("click BtnOk");
			// OK with no text typed only opens TextFont; leaving it by escape adds no text item.
			Assert.Equal("TextFont", Engine.CurrentScene, true);
			game.Run("key escape");
			Assert.True(game.Until(() => Room.topWorkItem != null && !Room.loadingSavedItem));
			Assert.DoesNotContain(Room.workRoomItemList, i => Di(i).itemType == "text");

			game.Run("click BotMenu5_Deco");
			game.Run("click DecoTab4_Text");
			game.Run("call InputText OnInput Hello");
			game.Run("click BtnOk");
			Assert.True(game.Until(() => Room.topWorkItem != null && !Room.loadingSavedItem));
			GameObject text = Room.workRoomItemList.Single(i => Di(i).itemType == "text");
			Assert.Equal("Hello", text.transform.Find("Texture").GetComponent<UILabel>().text);
			// The added text can be transformed, as can_transform is "1".
			Assert.Equal("1", Di(text).can_transform);
		}
	}

	[Fact]
	public void DraggingTheHandleScalesAndRotatesTheItemDraggingTheItemMovesItInTheArea()
	{
		using (Game game = Enter())
		{
			Pick(game, "BotMenu5_Deco", null, "0");   // an 80x80 sticker at the screen's centre, its handle at the corner (280, 360)
			GameObject sticker = Room.curSelectedWorkItem, handle = Room.itemController;
			game.Run("drag 280 360 320 400");       // the corner to (80, 0) from the centre: 1.41 times as far, 45 degrees up
			Assert.Equal(1.41f, sticker.transform.localScale.x, 2);
			Assert.Equal(45f, sticker.transform.localRotation.eulerAngles.z, 1);

			Vector3 offset = handle.transform.position - sticker.transform.position;
			// Dragging the sticker body by 100 screen pixels moves it 100 world units up.
			game.Run("drag 240 400 240 500");
			Assert.Equal(100f, sticker.transform.position.y, 3);
			// Without limits the end point would be (-140, 390) from the centre; y is held at 315
			// while x reaches -140.
			game.Run("drag 240 500 100 790");       // held at the design area's top (Point1 y 315)
			Assert.Equal(-140f, sticker.transform.position.x, 3);
			Assert.Equal(315f, sticker.transform.position.y, 3);
			// The handle keeps its offset from the sticker through both moves.
			Assert.Equal(offset.x, handle.transform.position.x - sticker.transform.position.x, 3);
			Assert.Equal(offset.y, handle.transform.position.y - sticker.transform.position.y, 3);
		}
	}

	[Fact]
	public void BottomMenuButtonsAreARadioGroupDressHairDressShowsTheDressTabs()
	{
		using (Game game = Enter())
		{
			game.Run("click BotMenu1_Dress");
			game.Run("click BotMenu2_Hair");
			// Choosing Hair unchecks Dress, so only one bottom button is checked at a time.
			Assert.False(game.Find("BotMenu1_Dress").GetComponent<UICheckbox>().isChecked);
			game.Run("click BotMenu1_Dress");
			Assert.NotNull(game.Find("DressTabMenu"));
			Assert.Null(game.Find("HairTabMenu"));
			// A second click on the open Dress menu closes its tabs.
			game.Run("click BotMenu1_Dress");
			Assert.Null(game.Find("DressTabMenu"));
		}
	}

	[Fact]
	public void EscapeClosesThePopupElseAsksToGoHomeWhereOKReturnsToTheAvatarChoice()
	{
		using (Game game = Enter())
		{
			int cameras = Room.nGUICameras.Count;
			game.Run("key escape");
			Assert.Equal(MsgId.Msg_ReturnToAvatarSelect, game.Find("Popup/PanelPopup").GetComponent<PopupManager>().msgId);
			// The popup adds one NGUI camera, and closing it takes that camera away again.
			Assert.Equal(cameras + 1, Room.nGUICameras.Count);
			game.Run("key escape");
			Assert.Null(game.Find("Popup"));
			Assert.Equal(cameras, Room.nGUICameras.Count);

			GameObject menu = GameObject.Find("WorkRoomMenu");
			game.Run("click TopBtnShop");
			Assert.Same(menu, GameObject.Find("ShopMenuMain").GetComponent<ShopMenuMain>().parentView);
			Assert.Null(game.Find("WorkRoomMenu"));
			// The shop hides the menu, so it is turned back on so that TopBtnHome can be found and
			// clicked.
			menu.SetActive(true);

			game.Run("click TopBtnHome");
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.Equal("Intro", Engine.CurrentScene, true);
			// Going home by OK opens Intro and records Designer as the previous scene.
			Assert.Equal(Globals.SceneMode.Designer, AppManager.Instance.prevSceneMode);
		}
	}
}
