/*
 * Checks the Intro scene from start to package list: first and second start, list order and
 * labels, the popup or screen each package and button leads to, and network, zip and
 * refused-command failures. Listed clears Globals.isStartLoading and starts with the server so the
 * full start (login, default package, list) runs, and waits until all four packages are shown.
 * Popups returns the message id of every root named Popup. Tests built on Listed first close the
 * popup the start leaves open with its OK button before clicking anything else.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests
{
	[Fact]
	public void LoadingIntroRunsIntroMenuAndWiresItsButtons()
	{
		using (var game = new Game("Intro", server: false))
		{
			var intro = GameObject.Find("IntroMenu").GetComponent<IntroMenu>();
			Assert.NotNull(intro);
			Assert.Equal("Intro", Engine.CurrentScene, true);
			Assert.True(game.Logged("Language = kor"));
			var shop = Utility.FindGameObject(intro.gameObject, "BtnShop").GetComponent<UIButtonMessage>();
			Assert.Same(intro.gameObject, shop.target);
			// BtnShop's functionName must name an instance method of IntroMenu, public or not, so
			// renaming that method fails this test.
			Assert.NotNull(typeof(IntroMenu).GetMethod(shop.functionName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public));
		}
	}

	/// <summary>
	/// Tiles 0..3 under this grid are the four packages the server lists.
	/// </summary>
	const string Grid = "IntroMenu/Package/PanelPackageScroll/Grid/";

	static IntroMenu Intro() { return GameObject.Find("IntroMenu").GetComponent<IntroMenu>(); }

	static List<MsgId> Popups()
	{
		return Engine.Roots().Where(r => r.name == "Popup").Select(r => Utility.FindGameObject(r, "PanelPopup").GetComponent<PopupManager>().msgId).ToList();
	}

	static string Label(Game game, string path) { return game.Find(path).GetComponent<UILabel>().text; }

	static string BuyLabel(Game game, int i) { return Label(game, Grid + i + "/BtnBuy/Label"); }

	// Starts the game and waits for the package list (the first start extracts the default package first).
	static Game Listed()
	{
		// Globals is static and outlives each Game, so the flag is cleared before every start.
		Globals.isStartLoading = false;
		Game game = new Game("Intro");
		Assert.True(game.Until(() => game.Find(Grid + "3") != null));
		return game;
	}

	[Fact]
	public void FirstStartLogsInInstallsTheDefaultPackageAndListsThePackages()
	{
		Globals.isStartLoading = false;
		using (Game game = new Game("Intro"))
		{
			// The extracting label shows first, while the default package is unpacked.
			Assert.True(game.Until(() => game.Find("LblText") != null && Label(game, "LblText") == StringText.Get(StringId.Str_Extracting)));
			Assert.True(game.Until(() => game.Find(Grid + "3") != null));
			// A new user is created on login with the nickname Designer4 and 1000 ruby.
			Assert.Equal("Designer4", AppManager.Instance.userInfo.nickName);
			Assert.Equal(1000, AppManager.Instance.userInfo.ruby);
			Assert.True(File.Exists(Globals.itemPath + "wedding/prologue/bg_0_0.png"));
			Assert.True(File.Exists(Globals.itemPath + "wedding/tip/tip_1.png"));
			// The extracted wedding_base folder is renamed to wedding.
			Assert.False(Directory.Exists(Globals.itemPath + "wedding_base"));
			Assert.Equal(new[] { "wedding", "princess", "school", "fairy" }, AppManager.Instance.packageItems.Select(p => p.code));
			// The installed package can be used, the priced ones show ruby with a group separator
			// (1,500), and the last one is not on sale yet.
			Assert.Equal(new[] { StringText.Get(StringId.Str_CanUse), "300", "1,500", StringText.Get(StringId.Str_SellReady) }, Enumerable.Range(0, 4).Select(i => BuyLabel(game, i)));
			Assert.NotNull(game.Find(Grid + "1/SprNew"));
			Assert.Equal("20%", Label(game, Grid + "2/LblSale"));
			Assert.Null(game.Find(Grid + "0/BtnBuy/Icon"));
			// The first thumbnail must load within 10 frames.
			Assert.True(game.Until(() => game.Find(Grid + "0/SprLoading") == null, 10));
			Assert.Equal(140, game.Find(Grid + "0/TexthumbImage").GetComponent<UITexture>().mainTexture.width);
			// Exactly one popup is open: the ruby gift, naming 1,000.
			Assert.Equal(new[] { MsgId.Msg_RubyGift }, Popups());
			Assert.Contains("1,000", Label(game, "Popup/PanelPopup/LblMsg"));
			Assert.Null(game.Find("Title"));
		}
	}

	[Fact]
	public void SecondStartGoesStraightToTheListAndShowsTheAttendanceReward()
	{
		Globals.isStartLoading = false;
		using (Game game = new Game(null))
		{
			// An existing wedding folder counts as installed, so this start extracts nothing and
			// no zip folder appears.
			Directory.CreateDirectory(Globals.itemPath + "wedding");
			Engine.DeviceAccount = "designer1@example.com";	// a seeded user who last came yesterday
			try { game.Load("Intro"); Assert.True(game.Until(() => game.Find(Grid + "3") != null)); }
			finally { Engine.DeviceAccount = "player@example.com"; }
			Assert.False(Directory.Exists(Globals.zipPath));
			Assert.Equal("Mina", AppManager.Instance.userInfo.nickName);
			Assert.Equal(new[] { MsgId.Msg_AttendReward }, Popups());
			// The attendance reward is 10.
			Assert.Contains("10", Label(game, "Popup/PanelPopup/LblMsg"));
		}
	}

	[Fact]
	public void ChoosingTheInstalledPackageShowsItsCharactersAndACharacterOpensTheDesigner()
	{
		using (Game game = Listed())
		{
			game.Run("click Popup/PanelPopup/BtnOk");
			// BtnBuy on the installed package opens the character choice; escape returns to the
			// list, and a click on the row opens it again.
			game.Run("click " + Grid + "0/BtnBuy");
			Assert.True(game.Until(() => game.Find("IntroMenu/Avatar") != null));
			Assert.Equal(480, game.Find("TexBg").GetComponent<UITexture>().mainTexture.width);
			Assert.NotNull(game.Find("TexLogo").GetComponent<UITexture>().mainTexture);
			Assert.NotNull(game.Find("SprTouch2"));
			game.Run("key escape");
			Assert.NotNull(game.Find("IntroMenu/Package"));
			game.Run("click " + Grid + "0");
			Assert.True(game.Until(() => game.Find("IntroMenu/Avatar") != null));
			game.Run("click TexCharacter2");
			// The eye animation plays, the select sound is logged and the scene moves to Designer,
			// with TexCharacter2 giving avatarSelected "1".
			Assert.True(game.Until(() => game.Find("TexEyeAni") != null, 30));
			Assert.True(game.Logged("play sfx avatar_select"));
			Assert.True(game.Until(() => string.Equals(Engine.CurrentScene, "designer", System.StringComparison.OrdinalIgnoreCase)));
			Assert.Equal("1", AppManager.Instance.avatarSelected);
			Assert.Equal("wedding", AppManager.Instance.packageSelected);
		}
	}

	[Fact]
	public void UnavailableUpdatedAndUninstalledPackagesAnswerTheirPopupsOrTheBuyScreen()
	{
		using (Game game = Listed())
		{
			game.Run("click Popup/PanelPopup/BtnOk");
			// The not-yet-on-sale package answers with a not-available popup.
			game.Run("click " + Grid + "3");
			Assert.Equal(new[] { MsgId.Msg_NotAvailablePackage }, Popups());
			game.Run("click Popup/PanelPopup/BtnOk");
			// Marking the installed package as updated makes BtnBuy ask to update; BtnNo declines.
			AppManager.Instance.packageItems[0].isUpdate = true;
			game.Run("click " + Grid + "0/BtnBuy");
			Assert.Equal(new[] { MsgId.Msg_PackageUpdate }, Popups());
			game.Run("click Popup/PanelPopup/BtnNo");
			// The uninstalled package opens ShopMenuDetail in buy mode; its parentView keeps the
			// IntroMenu object, which game.Find no longer reaches.
			game.Run("click " + Grid + "1");
			ShopMenuDetail detail = game.Find("ShopMenuDetail").GetComponent<ShopMenuDetail>();
			Assert.Equal(ShopMenuDetail.DetailMode.BuyPackage, detail.CurDetailMode);
			Assert.Equal("princess", AppManager.Instance.buyingPackageItem.code);
			Assert.Same(Intro().gameObject, detail.parentView);
			Assert.Null(game.Find("IntroMenu"));
		}
	}

	[Fact]
	public void UnreachableServerAndNoAnswerWithin20sShowNetworkPopupsAndOkQuits()
	{
		Globals.isStartLoading = false;
		using (Game game = new Game("Intro", server: false))
		{
			// Without a server, OK on the network popup quits; later a second network error shows
			// while the loading label stays and no package list is built.
			Assert.Contains(MsgId.Msg_NetworkDisconnected, Popups());
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.True(game.Logged("application: quit"));
			Assert.True(game.Until(() => Popups().Contains(MsgId.Msg_NetworkError2), 630));
			Assert.True(game.Find("LblLoading") != null && game.Find("Package") == null);
		}
	}

	[Fact]
	public void EscapeOnThePackageListAsksToQuit()
	{
		using (Game game = Listed())
		{
			game.Run("click Popup/PanelPopup/BtnOk");
			// Escape on the list asks to quit, and OK quits.
			game.Run("key escape");
			Assert.Equal(new[] { MsgId.Msg_AppQuit }, Popups());
			game.Run("click Popup/PanelPopup/BtnOk");
			Assert.True(game.Logged("application: quit"));
		}
	}

	[Fact]
	public void ListButtonsCallThePhoneOrOpenTheirScreens()
	{
		using (Game game = Listed())
		{
			// The ad reward answer of 0 is logged during the start.
			Assert.True(game.Logged("CMD014CallBackAdReward - reward : 0"));
			game.Run("click Popup/PanelPopup/BtnOk");
			game.Run("click BtnInvite");
			Assert.Equal(new[] { MsgId.Msg_AppRecommand }, Popups());
			game.Run("click Popup/PanelPopup/BtnOk");
			// After the recommend popup, OK sends the link device call with the app name.
			Assert.True(game.Logged("device: onKakaoRealLink " + StringText.Get(StringId.Str_AppName)));
			game.Run("click BtnGallery");
			// The gallery call carries the user code and nickname joined by '|'.
			Assert.True(game.Logged("device: openGallery 4|Designer4"));
			GameObject intro = Intro().gameObject;
			// Each button hides IntroMenu and opens its screen with parentView set to it; the test
			// destroys the screen and shows IntroMenu again before the next button.
			foreach (System.Type t in new[] { typeof(ShopMenuMain), typeof(MyProfile), typeof(MySetting), typeof(ChargeRuby) })
			{
				game.Run("click Btn" + (t == typeof(ShopMenuMain) ? "Shop" : t == typeof(MyProfile) ? "Profile" : t == typeof(MySetting) ? "Setting" : "Ruby"));
				GameObject screen = game.Find(t.Name);
				Assert.False(intro.activeSelf);
				Assert.Same(intro, t.GetField("parentView").GetValue(screen.GetComponent(t)));
				Object.Destroy(screen);
				intro.SetActive(true);
				game.Frames(2);
			}
			game.Run("click BtnMyAlbum");
			// BtnMyAlbum changes the scene to MyAlbum.
			Assert.Equal("MyAlbum", Engine.CurrentScene, true);
		}
	}

	// CMD004: not-bought installed packages that are not free for life go first, specials (type 3) last; each gets its state label.
	[Fact]
	public void PackageListOrderAndStateLabelsFollowInstallBuyAndStateRules()
	{
		using (Game game = new Game("Intro", server: false))
		{
			// These folders make the named packages installed; the stored size of 1 differs from
			// the zip_size 2 in the reply, which makes "updated" show the update label.
			foreach (string code in new[] { "life", "bought", "free", "updated" }) Directory.CreateDirectory(Globals.itemPath + code);
			PlayerPrefs.SetInt("updated_zipsize", 1);
			// Each row is code, type, status, is_buy, turned into one CMD004 entry.
			string[] rows = { "price,1,1,0", "life,1,1,0", "soon,3,1,0", "bought,1,1,1", "free,1,3,0", "updated,1,3,0", "rebuy,1,1,1", "freeget,1,3,0" };
			string json = "{\"CMD004\":[" + string.Join(",", rows.Select(r => r.Split(',')).Select(f => "{\"code\":\"" + f[0] + "\",\"name\":\"" + f[0]
				+ "\",\"type\":\"" + f[1] + "\",\"status\":" + f[2] + ",\"is_buy\":" + f[3] + ",\"ruby\":1200,\"price\":0,\"sale\":0,\"icon_url\":\"\",\"thumb_url\":\"file:///none\",\"sshot_url\":\"\",\"package_url\":\"\",\"zip_size\":2,\"uncompress_size\":4}")) + "]}";
			// Feeds the reply straight to the callback as the network layer would.
			Intro().gameObject.SendMessage("CMD004CallBack", json);
			game.Frames(2);
			Assert.Equal(new[] { "life", "price", "bought", "free", "updated", "rebuy", "freeget", "soon" }, AppManager.Instance.packageItems.Select(p => p.code));
			// The 0 entry stands for the priced package, whose label is its ruby "1,200" with an
			// icon.
			StringId[] ids = { StringId.Str_LifePackage, 0, StringId.Str_CanUse, StringId.Str_CanUse, StringId.Str_Update, StringId.Str_ReDownload, StringId.Str_FreeDownload, StringId.Str_SellReady };
			Assert.Equal(ids.Select((id, i) => i == 1 ? "1,200" : StringText.Get(id)), Enumerable.Range(0, 8).Select(i => BuyLabel(game, i)));
			Assert.NotNull(game.Find(Grid + "1/BtnBuy/Icon"));
			Assert.True(AppManager.Instance.packageItems[0].isLock);
			// Each package's zip_size is kept in PlayerPrefs under "<code>_zipsize".
			Assert.Equal(2, PlayerPrefs.GetInt("price_zipsize"));
		}
	}

	[Fact]
	public void ZipExtractFailureShowsTheExtractingFailedPopup()
	{
		using (Game game = new Game("Intro", server: false))
		{
			string bad = Path.Combine(game.Data, "bad.zip");
			File.WriteAllText(bad, "not a zip");
			// Text that is not a zip must fail extraction: the label changes, the failed popup
			// opens and no base folder is left.
			AppManager.Instance.ZipExtract(bad, Globals.basePath, Intro().gameObject, "ExtractDefaultPackageProgress");
			game.Frames(3);
			Assert.Equal(StringText.Get(StringId.Str_ExtractingFail), Label(game, "LblLoading"));
			Assert.Contains(MsgId.Msg_ExtractingFailed, Popups());
			Assert.False(Directory.Exists(Globals.basePath));
		}
	}

	[Fact]
	public void NetworkManagerAnswersZeroWhenTheServerRefusesTheCommand()
	{
		using (Game game = Listed())
		{
			game.Run("click Popup/PanelPopup/BtnOk");
			// The server refuses the unknown CMD999, so the callback gets "0" and the
			// unknown-error popup opens.
			NetworkManager.Request("CMD999", string.Empty, false, Intro().gameObject, "CMD004CallBack");
			game.Frames(2);
			Assert.True(game.Logged("CMD004CallBack : strJSON = 0"));
			Assert.Equal(new[] { MsgId.Msg_NetworkUnKnownError }, Popups());
		}
	}
}
