/*
 * Drives the Player's shop, profile, favourites, album, tutorial, purchase, charge and setting
 * screens through a Game harness, each test holding its Game in a using block. Tests send click,
 * drag, key and call commands by object name or slash path, then check labels, textures, popup
 * message ids, device log lines and AppManager state. The static helpers resolve paths, read grid
 * children in sibling order, and report the open popup's id, so the assertions stay short. Icons,
 * banners and server replies arrive over several frames, so most checks poll a condition with
 * Until and assert that it came true.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Shop, profile (and favourites), album and tutorial screens, opened as the Player opens them.
public class ScreensTests
{
	// The Intro after login and the package list, its popups closed.
	static Game Intro()
	{
		// Waits for the package list and the shop button, so later clicks on Grid/n/BtnBuy and
		// BtnShop find their targets; the test fails here if Until returns false.
		var game = new Game("Intro");
		Assert.True(game.Until(() => AppManager.Instance.packageItems.Count > 0 && game.Find("BtnShop") != null));
		while (AppManager.Instance.IsPopup()) AppManager.Instance.RemovePopup();
		game.Frames(2);
		return game;
	}

	// a/b/c under go, each name searched depth-first
	static GameObject At(GameObject go, string path) { return path.Split('/').Aggregate(go, Utility.FindGameObject); }

	/// <summary>
	/// Returns the grid's direct children in sibling order, which is the on-screen order that the
	/// list and sort assertions compare; grid defaults to the shop's "Grid".
	/// </summary>
	static GameObject[] Items(GameObject screen, string grid = "Grid")
	{
		Transform t = At(screen, grid).transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).ToArray();
	}

	static string Text(GameObject go, string child) { return At(go, child).GetComponent<UILabel>().text; }
	/// <summary>
	/// Reads the object's own active flag only, so a child can count as shown while a parent is
	/// hidden.
	/// </summary>
	static bool Shown(GameObject go, string child) { return At(go, child).activeSelf; }
	static Texture Tex(GameObject go, string child) { return At(go, child).GetComponent<UITexture>().mainTexture; }
	/// <summary>
	/// Gives null when no PanelPopup is found, which lets tests assert that no popup is open with
	/// == null.
	/// </summary>
	static MsgId? PopupMsg(Game game) { GameObject p = game.Find("PanelPopup"); return p == null ? (MsgId?)null : p.GetComponent<PopupManager>().msgId; }
	/// <summary>
	/// Only private or protected instance fields are found; for any other name GetField returns
	/// null and GetValue throws.
	/// </summary>
	static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

	/// <summary>
	/// Waits for loading to end, for a non-empty grid and for every item icon, so the caller sees
	/// the finished list rather than one that is still filling.
	/// </summary>
	static GameObject OpenShop(Game game)
	{
		game.Run("click BtnShop");
		GameObject shop = game.Find("ShopMenuMain");
		Assert.True(game.Until(() => !AppManager.Instance.IsLoading() && Items(shop).Length > 0 && Items(shop).All(i => Tex(i, "ItemIcon") != null)));
		return shop;
	}

	[Fact]
	public void ShopFromIntroShowsBannerAndServerItemsAndPrevReturns()
	{
		using (var game = Intro())
		{
			GameObject shop = OpenShop(game);
			// The intro menu is kept to check that it is hidden while the shop is open and shown
			// again after it closes.
			GameObject intro = GameObject.Find("IntroMenu");
			Assert.False(intro.activeSelf);
			Assert.True(game.Logged("device: showADBanner") && Globals.isAdBanner);
			// The Top tab keeps the server's four items in this order.
			Assert.Equal(new[] { "Lace Veil Dress", "Ball Gown", "Star Stickers", "Ribbon Bag" }, Items(shop).Select(i => Text(i, "ItemName")));
			GameObject bag = Items(shop)[3];
			Assert.Equal("40", Text(bag, "LblRuby"));
			Assert.True(Shown(bag, "SprNew") && Shown(bag, "SprSaleBg"));
			Assert.Equal("10%", Text(bag, "LblSale"));
			// A width of 100 means the icon loaded from the served image, not an empty texture.
			Assert.Equal(100, Tex(bag, "ItemIcon").width);
			Assert.True(game.Until(() => game.Find("SprBanner") != null && Tex(shop, "SprBanner") != null));
			Assert.Equal(480, Tex(shop, "SprBanner").width);

			game.Run("click TabNew");
			Assert.Equal(new[] { "Ball Gown", "Tiara Curls", "Ribbon Bag", "Flower Crown" }, Items(shop).Select(i => Text(i, "ItemName")));
			// A zero price shows the Free string in place of a number.
			Assert.Equal(StringText.Get(StringId.Str_Free), Text(Items(shop)[3], "LblRuby"));

			game.Run("click PanelTopBar/BtnPrev");
			// Unity's overloaded == makes a destroyed object equal null, so shop == null here
			// means Prev destroyed the shop screen.
			Assert.True(shop == null && intro.activeSelf);
			Assert.False(Globals.isAdBanner);

			Globals.SERVER_URL = Game.Unreachable;      // the loading closes, escape closes the popups and the shop
			game.Run("click BtnShop");
			// An unreachable server makes the request end in the network-disconnected popup, and
			// the loading indicator must already be off.
			Assert.True(game.Until(() => PopupMsg(game) == MsgId.Msg_NetworkDisconnected));
			Assert.False(AppManager.Instance.IsLoading());
			for (int i = 0; i < 3; i++) game.Run("key escape");
			Assert.True(game.Find("ShopMenuMain") == null && intro.activeSelf);
		}
	}

	/// <summary>
	/// Builds one CMD005 item as JSON text; name repeats code, so the grid's labels read back as
	/// the codes. Price is fixed at 1100 and the icon URL points at the test server's
	/// /img/icon_&lt;code&gt;.png. Nothing is escaped, so a code must not contain quotes or
	/// backslashes.
	/// </summary>
	static string ShopItem(string code, string type, string type2, int status, int buy, int ruby, int sale)
	{
		return "{\"code\":\"" + code + "\",\"name\":\"" + code + "\",\"type\":\"" + type + "\",\"type2\":\"" + type2 + "\",\"status\":" + status + ",\"is_buy\":" + buy
			+ ",\"ruby\":" + ruby + ",\"price\":1100,\"sale\":" + sale + ",\"icon_url\":\"" + Globals.SERVER_URL + "/img/icon_" + code + ".png\",\"sshot_url\":\"\",\"item_url\":\"\",\"zip_size\":1,\"uncompress_size\":2}";
	}

	[Fact]
	public void ShopTabsSortUnboughtFirstThenByTypeAndLabelBoughtFreeAndPrice()
	{
		using (var game = Intro())
		{
			GameObject shop = OpenShop(game);
			// Sends the item-list callback straight to the shop, replacing the served list with
			// five made-up items: a and d bought, b, c and e not.
			shop.SendMessage("CMD005CallBackItemList", "{\"CMD005\":[" + string.Join(",",
				ShopItem("a", "2", "0", 1, 1, 50, 20), ShopItem("b", "1", "0", 3, 0, 0, 0), ShopItem("c", "2", "1", 1, 0, 1200, 0),
				ShopItem("d", "1", "0", 1, 1, 70, 0), ShopItem("e", "1", "2", 1, 0, 30, 15)) + "]}");
			Func<string> names = () => string.Join("", Items(shop).Select(i => Text(i, "ItemName")));
			// Traced from the data: unbought b and e (type 1) and c (type 2) come before bought d,
			// and bought type-2 a is not among the four shown.
			Assert.Equal("becd", names());
			GameObject[] top = Items(shop);
			// Labels follow price and ownership: b costs 0 and shows Free, e shows 30, c's 1200
			// gets a thousands separator, and bought d shows the bought-end string.
			Assert.Equal(new[] { StringText.Get(StringId.Str_Free), "30", "1,200", StringText.Get(StringId.Str_BuyEnd) }, top.Select(i => Text(i, "LblRuby")));
			// A bought item hides the ruby icon beside its label.
			Assert.False(Shown(top[3], "SprRubyIcon"));
			// e carries sale 15 and shows the sale mark while b, with sale 0, does not; the new
			// mark is on c but not on e.
			Assert.True(Shown(top[1], "SprSaleBg") && !Shown(top[0], "SprSaleBg") && !Shown(top[1], "SprNew") && Shown(top[2], "SprNew"));

			// the bought tab chosen while the fourth icon is loading: the old list's loading stops
			Assert.True(game.Until(() => Tex(top[2], "ItemIcon") != null));
			// Switching tabs while the old list's icons are still loading must not let those loads
			// land in the new list.
			game.Frames(1);
			game.Run("click TabBuyList");
			game.Run("click TabNew");
			// The New tab holds e, c and a, with bought a last.
			Assert.Equal("eca", names());
			Assert.False(Shown(Items(shop)[2], "SprSaleBg"));   // bought: no sale mark
			game.Run("click TabBuyList");
			// The bought tab holds only the two items sent with is_buy 1.
			Assert.Equal("ad", names());
		}
	}

	[Fact]
	public void ShopItemOpensDetailOnlyWhenItsPackageIsBoughtAndInstalled()
	{
		using (var game = Intro())
		{
			GameObject shop = OpenShop(game);
			var apps = AppManager.Instance;
			game.Run("click Grid/0/BtnItem");   // Lace Veil Dress: package wedding not bought
			Assert.Equal(MsgId.Msg_ItemToPackageBuyYudo, PopupMsg(game));
			// The popup text names the package that the item belongs to.
			Assert.Contains("Wedding", Text(game.Find("PanelPopup"), "LblMsg"));
			game.Run("click PanelPopup/BtnNo");
			// Answering No closes the popup and leaves the shop open, with no detail screen
			// created.
			Assert.True(PopupMsg(game) == null && shop.activeSelf && game.Find("ShopMenuDetail") == null);

			apps.GetPackageItemToCode("wedding").isBuy = 1;   // bought and installed at login
			// The package folder must already exist, since an item opens only when its package is
			// both bought and installed.
			Assert.True(Directory.Exists(Globals.itemPath + "wedding"));
			game.Run("click Grid/0/BtnItem");
			ShopMenuDetail detail = game.Find("ShopMenuDetail").GetComponent<ShopMenuDetail>();
			Assert.Equal(ShopMenuDetail.DetailMode.BuyShopItem, detail.CurDetailMode);
			Assert.Equal("dress_wedding_1", apps.buyingShopItem.code);
			// The detail screen keeps the shop as its parent and hides it.
			Assert.Same(shop, detail.parentView);
			Assert.False(shop.activeSelf);
			// The detail screen is removed by hand and the shop reactivated; the wait below lets
			// the list reload to four items before Grid/3 is clicked.
			UnityEngine.Object.Destroy(detail.gameObject);
			shop.SetActive(true);
			Assert.True(game.Until(() => !apps.IsLoading() && Items(shop).Length == 4));

			apps.GetPackageItemToCode("school").isBuy = 1;   // bought, not installed: offered again
			game.Run("click Grid/3/BtnItem");
			Assert.Equal(MsgId.Msg_ItemToPackageBuyYudo, PopupMsg(game));
			// Ok on the offer opens the package's own detail in package-buy mode.
			game.Run("click PanelPopup/BtnOk");
			detail = game.Find("ShopMenuDetail").GetComponent<ShopMenuDetail>();
			Assert.Equal(ShopMenuDetail.DetailMode.BuyPackage, detail.CurDetailMode);
			Assert.Equal("school", apps.buyingPackageItem.code);
		}
	}

	[Fact]
	public void ShopBannerCyclesAfterFiveSecondsAndOpensItsItemChargeAndEscape()
	{
		using (var game = Intro())
		{
			GameObject shop = OpenShop(game);
			ShopMenuMain main = shop.GetComponent<ShopMenuMain>();
			Assert.True(game.Until(() => game.Find("SprBanner") != null && Tex(shop, "SprBanner") != null));
			// Downloads banner_i.png from the test server and returns its first pixel, so the
			// shown banner can be matched to the served file by colour.
			Func<int, Color32> served = i =>
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(new System.Net.Http.HttpClient().GetByteArrayAsync(Globals.SERVER_URL + "/img/banner_" + i + ".png").Result);
				return t.GetPixels32()[0];
			};
			Func<Color32> shown = () => ((Texture2D)Tex(shop, "SprBanner")).GetPixels32()[0];
			// Moves the private bannerShowTime six seconds into the past, so the five-second check
			// passes without real waiting; it then polls until a different texture object is
			// shown.
			Action fiveSecondsLater = () =>
			{
				Texture before = Tex(shop, "SprBanner");
				main.GetType().GetField("bannerShowTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, DateTime.Now.AddSeconds(-6));
				Assert.True(game.Until(() => Tex(shop, "SprBanner") != before));
			};
			// Banner index 0 shows the file numbered 1.
			Assert.Equal(served(1), shown());
			game.Frames(30);
			// Thirty frames with no time passing leave the index at 0.
			Assert.Equal(0, (int)Field(main, "curBannerIndex"));
			fiveSecondsLater();
			Assert.Equal(served(2), shown());
			fiveSecondsLater();
			// After the second banner the cycle wraps back to the first.
			Assert.Equal(served(1), shown());

			game.Run("click SprBanner");
			// Clicking the banner opens the detail of the item that banner points to.
			Assert.Equal("dress_princess_1", AppManager.Instance.buyingShopItem.code);
			Assert.Equal(ShopMenuDetail.DetailMode.BuyShopItem, game.Find("ShopMenuDetail").GetComponent<ShopMenuDetail>().CurDetailMode);

			UnityEngine.Object.Destroy(game.Find("ShopMenuDetail"));
			shop.SetActive(true);
			game.Run("click BtnCharge");
			// The charge screen keeps the shop as its parent, like the detail screen.
			Assert.Same(shop, game.Find("ChargeRuby").GetComponent<ChargeRuby>().parentView);
			UnityEngine.Object.Destroy(game.Find("ChargeRuby"));
			shop.SetActive(true);
			Assert.True(game.Until(() => !AppManager.Instance.IsLoading()));
			// The first item's package is not bought here, so this click only opens the offer
			// popup.
			game.Run("click Grid/0/BtnItem");
			game.Run("key escape");   // closes the popup first
			Assert.True(PopupMsg(game) == null && shop != null);
			game.Run("key escape");
			// A second escape, with no popup left, closes the shop and shows the intro menu.
			Assert.True(shop == null && GameObject.Find("IntroMenu").activeSelf);
		}
	}

	/// <summary>
	/// Unlike OpenShop it does not wait, so callers poll for anything loaded later.
	/// </summary>
	static GameObject OpenProfile(Game game)
	{
		game.Run("click BtnProfile");
		return game.Find("MyProfile");
	}

	[Fact]
	public void ProfileShowsUserEditsNameThroughPhoneAndShowsUploadedPhoto()
	{
		using (var game = Intro())
		{
			var user = AppManager.Instance.userInfo;
			// Marked bought before the profile opens, so the book list holds exactly one entry.
			AppManager.Instance.GetPackageItemToCode("princess").isBuy = 1;
			GameObject profile = OpenProfile(game);
			Assert.Equal(user.nickName, Text(profile, "BtnName/Label"));
			UILabel intro = At(profile, "BtnIntro/Label").GetComponent<UILabel>();
			Assert.Equal(StringText.Get(StringId.Str_ProfileIntroDefault), intro.text);
			// An unset introduction shows the default text in grey.
			Assert.Equal(Color.grey, intro.color);
			Assert.Equal("0", Text(profile, "LblFavor"));
			GameObject book = Items(profile, "PanelMyBookScroll/Grid").Single();
			// The book's thumbnail must be visible and its loading sprite hidden.
			Assert.True(game.Until(() => Shown(book, "TexthumbImage") && !Shown(book, "SprLoading")));
			Assert.Equal(100, Tex(book, "TexthumbImage").width);

			game.Run("click BtnName");
			UIInput input = game.Find("InputText").GetComponent<UIInput>();
			// Editing the name hides the profile view; the input is capped at 20 characters,
			// starts with the current name and shows a delete button while it has text.
			Assert.True(game.Find("ProfileView") == null && input.maxChars == 20 && input.text == user.nickName && game.Find("PanelInput/BtnDelete") != null);
			game.Run("click PanelInput/BtnDelete");
			// The delete button clears the text and hides itself once the input is empty.
			Assert.True(input.text == "" && game.Find("PanelInput/BtnDelete") == null);
			// The call command passes the rest of the line as the typed text.
			game.Run("call InputText OnInput Mina Park");
			game.Run("click BtnSubmit");
			// The device line holds user code, name, comment and photo separated by pipes, with a
			// single space for each field left unchanged.
			Assert.True(game.Logged("device: uploadProfile " + user.userCode + "|Mina Park| | |"));
			// The completion callback's argument 1 means success; only then does the label and the
			// stored nickname change.
			game.Run("call MyProfile ProfileUploadComplete 1");
			Assert.Equal("Mina Park", Text(profile, "BtnName/Label"));
			Assert.Equal("Mina Park", user.nickName);
			game.Run("click BtnName");                              // a cleared name uploads and keeps the name
			game.Run("click PanelInput/BtnDelete");
			game.Run("click BtnSubmit");
			game.Run("call MyProfile ProfileUploadComplete 1");
			Assert.True(Text(profile, "BtnName/Label") == "Mina Park" && user.nickName == "Mina Park");

			game.Run("click BtnIntro");
			// The introduction input allows 40 characters.
			Assert.Equal(40, input.maxChars);
			game.Run("call MyProfile ProfileUploadComplete 0");   // failed: nothing changes
			Assert.True(intro.text == StringText.Get(StringId.Str_ProfileIntroDefault) && user.comment == "");

			game.Run("click BtnProfile");
			Assert.True(game.Logged("device: selectProfilePhoto"));
			Texture2D photo = new Texture2D(60, 80, TextureFormat.RGBA32, false);
			// A 60 by 80 PNG is written where the photo-selected callback looks for the file name.
			File.WriteAllBytes(Globals.basePath + "profile_photo.png", photo.EncodeToPNG());
			game.Run("call MyProfile ProfilePhotoSelected profile_photo.png");
			// Here the name and comment fields are blank and the photo's file name fills the
			// fourth field.
			Assert.True(game.Logged("device: uploadProfilePhoto " + user.userCode + "| | |profile_photo.png|"));
			game.Run("call MyProfile ProfilePhotoUploadComplete 1");
			Assert.True(game.Until(() => game.Find("TexProfile") != null && Tex(profile, "TexProfile") != null));
			// A height of 80 shows that the uploaded picture itself is displayed.
			Assert.Equal(80, Tex(profile, "TexProfile").height);
		}
	}

	[Fact]
	public void FavouritesListFriendsOpenTheirAlbumAndMyAlbumGoesToAlbumScene()
	{
		using (var game = Intro())
		{
			GameObject profile = OpenProfile(game);
			game.Run("click BtnGoFavorAlbum");
			// Three favourites must be listed and loading finished before reading them.
			Assert.True(game.Until(() => Items(profile, "PanelItemScroll/Grid").Length == 3 && !AppManager.Instance.IsLoading()));
			GameObject[] friends = Items(profile, "PanelItemScroll/Grid");
			Assert.Equal(new[] { "Mina", "Jisoo", "Yuna" }, friends.Select(f => Text(f, "LblName")));
			Assert.Equal("I love wedding dresses!", Text(friends[0], "LblComment"));
			Assert.Equal("1", Text(friends[0], "LblFavorCount"));
			// The profile total counts all three favourites, while each row shows that friend's
			// own count.
			Assert.Equal("3", Text(profile, "LblFavorCount"));
			Assert.True(game.Until(() => Shown(friends[2], "TexPhoto")));
			// The empty-list message stays hidden while favourites exist.
			Assert.False(game.Find("FavorView/PanelMyFavor/LblMessage") != null);

			game.Run("click Grid/1/BtnItem");
			var user = AppManager.Instance.userInfo;
			// Opening a favourite's album goes to the device with the user's code and nickname
			// plus a third field.
			Assert.True(game.Logged("device: openFavorAlbum " + user.userCode + "|" + user.nickName + "|2"));

			game.Run("click FavorView/PanelFavorTop/BtnPrev");
			game.Run("click BtnGoMyAlbum");
			Assert.Equal("MyAlbum", Engine.CurrentScene, true);
			// The remembered Intro scene mode lets the album's Prev lead back to the intro.
			Assert.Equal(Globals.SceneMode.Intro, AppManager.Instance.prevSceneMode);
		}
	}

	[Fact]
	public void FavouritesDeleteNeedsAChoiceAndConfirmThenDeletesEachOnServer()
	{
		using (var game = Intro())
		{
			GameObject profile = OpenProfile(game);
			game.Run("click BtnGoFavorAlbum");
			Func<GameObject[]> friends = () => Items(profile, "PanelItemScroll/Grid");
			Assert.True(game.Until(() => friends().Length == 3));
			// The first Delete press only enters delete mode: each row swaps its favour mark for a
			// checkbox and a cancel button appears.
			game.Run("click PanelFavorTop/BtnDelete");
			Assert.True(friends().All(f => Shown(f, "ChbDelete") && !Shown(f, "SprFavor")) && game.Find("PanelFavorTop/BtnCancel") != null);
			game.Run("click PanelFavorTop/BtnDelete");
			// Delete with nothing checked shows the none-selected popup instead of asking.
			Assert.Equal(MsgId.Msg_FavorNoneSelect, PopupMsg(game));
			game.Run("click PanelPopup/BtnOk");
			game.Run("click Grid/0/ChbDelete");
			game.Run("click Grid/2/ChbDelete");
			game.Run("click PanelFavorTop/BtnDelete");
			Assert.Equal(MsgId.Msg_FavorDeleteImage, PopupMsg(game));
			game.Run("click PanelPopup/BtnNo");
			// No in the confirm popup keeps all three.
			Assert.Equal(3, friends().Length);
			game.Run("click PanelFavorTop/BtnDelete");
			game.Run("click PanelPopup/BtnOk");
			// Deleting rows 0 and 2 leaves one, and the profile total drops to 1; delete mode ends
			// afterwards.
			Assert.True(game.Until(() => friends().Length == 1 && !AppManager.Instance.IsLoading()));
			Assert.Equal("Jisoo", Text(friends()[0], "LblName"));
			Assert.Equal("1", Text(profile, "LblFavorCount"));
			Assert.False(Shown(friends()[0], "ChbDelete"));

			game.Run("click PanelFavorTop/BtnPrev");   // the server kept the deletions
			game.Run("click BtnGoFavorAlbum");
			Assert.True(game.Until(() => !AppManager.Instance.IsLoading()));
			Assert.Equal("Jisoo", Text(friends().Single(), "LblName"));

			profile.SendMessage("CMD012CallBackFavorDelete", "{\"CMD012\":{\"result\":0}}");   // refused by the server
			Assert.Equal(MsgId.Msg_FavorDeleteFailed, PopupMsg(game));
			game.Run("click PanelPopup/BtnOk");

			game.Run("click PanelFavorTop/BtnDelete");
			game.Run("click Grid/0/ChbDelete");
			game.Run("click PanelFavorTop/BtnDelete");
			game.Run("click PanelPopup/BtnOk");
			// Deleting the last favourite shows the empty message and disables the delete button.
			Assert.True(game.Until(() => friends().Length == 0 && game.Find("PanelMyFavor/LblMessage") != null));
			Assert.False(At(profile, "PanelFavorTop/BtnDelete").GetComponent<UIImageButton>().isEnabled);
		}
	}

	// PNG files design_<i>.png of (30+10i) pixels square in the gallery folder.
	static void Pictures(int n)
	{
		// Creates the gallery folder first, since the pictures are written before the album opens.
		Directory.CreateDirectory(Globals.galleryPath);
		for (int i = 0; i < n; i++)
			File.WriteAllBytes(Globals.galleryPath + "design_" + i + ".png", new Texture2D(30 + 10 * i, 30 + 10 * i, TextureFormat.RGBA32, false).EncodeToPNG());
	}

	/// <summary>
	/// Reads the first child under Detailed; during a swipe more than one child exists, so callers
	/// wait until one is left.
	/// </summary>
	static Texture Center() { return GameObject.Find("Detailed").transform.GetChild(0).GetComponent<tk2dSpriteFromTexture>().texture; }

	/// <summary>
	/// Inverts the naming of Pictures: design_2.png parses to 2 and gives 30 + 10 × 2 = 50 pixels.
	/// </summary>
	static int SizeOf(string file) { return 30 + 10 * int.Parse(Path.GetFileNameWithoutExtension(file).Split('_')[1]); }

	[Fact]
	public void AlbumFromIntroListsPicturesShowsSwipesSharesAndReturns()
	{
		using (var game = Intro())
		{
			Pictures(3);
			game.Run("click BtnMyAlbum");
			MyAlbum album = game.Find("MyAlbum").GetComponent<MyAlbum>();
			Assert.Equal(3, Items(album.gameObject).Length);
			// The grid holds one entry per picture, and each thumbnail must finish loading.
			Assert.True(game.Until(() => Items(album.gameObject).All(i => Tex(i, "TexImage") != null)));
			game.Run("click Grid/1");
			Assert.True(game.Until(() => game.Find("Detailed/CenterPicture") != null));
			// Compared through galleryFiles[1] and SizeOf, so the check does not depend on the
			// album's file order.
			Assert.Equal(SizeOf(album.galleryFiles[1]), Center().width);
			Assert.True(game.Find("GalleryList") == null && game.Find("GalleryDetail") != null);

			// Drags from x 400 to x 80.
			game.Run("drag 400 400 80 400");   // swipe left: the next picture
			Assert.True(game.Until(() => GameObject.Find("Detailed").transform.childCount == 1));
			Assert.Equal(2, album.selectedDetailIndex);
			Assert.Equal(SizeOf(album.galleryFiles[2]), Center().width);

			game.Run("click BtnShare");
			Assert.True(game.Logged("device: doShare " + album.galleryFiles[2]));
			game.Run("click BtnBoard");
			// Posting to the board sends the file and the server URL to the device and opens no
			// upload screen.
			Assert.True(game.Logged("device: uploadGallery " + album.galleryFiles[2] + " " + Globals.SERVER_URL));
			Assert.Null(game.Find("GalleryUpload"));

			game.Run("click GalleryDetail/PanelDetailTop/BtnPrev");
			Assert.True(game.Find("GalleryList") != null && game.Find("Detailed") == null);
			game.Run("click GalleryList/PanelListTop/BtnPrev");
			Assert.Equal("Intro", Engine.CurrentScene, true);
		}
	}

	[Fact]
	public void AlbumWrapsAroundAndDeletesOnlyCheckedPngsAfterConfirm()
	{
		// No scene and no server: the album scene is loaded directly below.
		using (var game = new Game(null, server: false))
		{
			Pictures(3);
			File.WriteAllText(Globals.galleryPath + "notes.txt", "not a picture");
			game.Load("MyAlbum");
			MyAlbum album = game.Find("MyAlbum").GetComponent<MyAlbum>();
			// The text file is skipped, so only the three PNGs are listed.
			Assert.Equal(3, album.galleryFiles.Count);
			game.Run("click Grid/0");
			Assert.True(game.Until(() => game.Find("Detailed/CenterPicture") != null));
			game.Run("drag 80 400 400 400");   // swipe right from the first: the last
			Assert.True(game.Until(() => GameObject.Find("Detailed").transform.childCount == 1));
			Assert.Equal(2, album.selectedDetailIndex);
			game.Run("drag 400 400 80 400");   // and left from the last: the first
			Assert.True(game.Until(() => GameObject.Find("Detailed").transform.childCount == 1));
			Assert.Equal(0, album.selectedDetailIndex);
			Assert.Equal(SizeOf(album.galleryFiles[0]), Center().width);
			game.Run("key escape");
			// Escape in the detail returns to the list.
			Assert.NotNull(game.Find("GalleryList"));

			game.Run("click PanelListTop/BtnDelete");
			// The first Delete press shows a checkbox on every picture.
			Assert.True(Items(album.gameObject).All(i => Shown(i, "ChbCheck")));
			game.Run("click PanelListTop/BtnDelete");
			Assert.Equal(MsgId.Msg_AlbumNoneSelect, PopupMsg(game));
			game.Run("key escape");
			game.Run("click Grid/0/ChbCheck");
			game.Run("click Grid/2/ChbCheck");
			game.Run("click PanelListTop/BtnDelete");
			game.Run("click PanelPopup/BtnNo");
			// Four files remain: three pictures and the text file.
			Assert.Equal(4, Directory.GetFiles(Globals.galleryPath).Length);
			// Captured before the delete, because galleryFiles changes afterwards.
			string kept = album.galleryFiles[1];
			game.Run("click PanelListTop/BtnDelete");
			Assert.Equal(MsgId.Msg_AlbumDeleteImage, PopupMsg(game));
			game.Run("click PanelPopup/BtnOk");
			// Only the unchecked picture is left, and the text file survives beside it.
			Assert.Equal(new[] { kept }, album.galleryFiles);
			Assert.True(File.Exists(kept) && File.Exists(Globals.galleryPath + "notes.txt"));
			Assert.False(Shown(Items(album.gameObject).Single(), "ChbCheck") || game.Find("PanelListTop/BtnCancel") != null);

			game.Run("click Grid/0");   // one picture: swipes stay on it
			Assert.True(game.Until(() => game.Find("Detailed/CenterPicture") != null));
			game.Run("drag 400 400 80 400");
			Assert.True(album.selectedDetailIndex == 0 && GameObject.Find("Detailed").transform.childCount == 1);
			game.Run("click GalleryDetail/PanelDetailTop/BtnPrev");

			game.Run("click PanelListTop/BtnDelete");
			game.Run("click Grid/0/ChbCheck");
			game.Run("click PanelListTop/BtnDelete");
			game.Run("click PanelPopup/BtnOk");
			// With no pictures the empty message shows and delete is disabled.
			Assert.True(album.galleryFiles.Count == 0 && game.Find("PanelItemScroll/LblMessage") != null);
			Assert.False(At(album.gameObject, "PanelListTop/BtnDelete").GetComponent<UIImageButton>().isEnabled);

			AppManager.Instance.prevSceneMode = Globals.SceneMode.Designer;   // opened from the Designer: back there
			game.Install();
			game.Run("click PanelListTop/BtnPrev");
			Assert.Equal("Designer", Engine.CurrentScene, true);
			// Leaving the album records MyAlbum as the previous scene mode.
			Assert.Equal(Globals.SceneMode.MyAlbum, AppManager.Instance.prevSceneMode);
		}
	}

	static string Page(Game game)
	{
		// The page is named by the texture of the swiper's first child, read after the transition
		// has settled.
		return game.Find("TutoSwiper").transform.GetChild(0).GetComponent<tk2dSpriteFromTexture>().texture.name;
	}

	[Fact]
	public void TutorialPagesWrapWithArrowsAndSwipesAndPrevOpensSettingOverIntro()
	{
		using (var game = new Game("Tutorial"))
		{
			// One child under the swiper means no page transition is running.
			Func<bool> still = () => game.Find("TutoSwiper").transform.childCount == 1;
			Assert.Equal("tuto_1", Page(game));
			game.Run("click BtnRight");
			Assert.True(game.Until(still));
			Assert.Equal("tuto_2", Page(game));
			game.Run("click BtnLeft");
			Assert.True(game.Until(still));
			game.Run("click BtnLeft");
			Assert.True(game.Until(still));
			// Left from page 1 wraps to page 9.
			Assert.Equal("tuto_9", Page(game));
			game.Run("drag 400 400 80 400");
			Assert.True(game.Until(still));
			// A left swipe from page 9 wraps to page 1.
			Assert.Equal("tuto_1", Page(game));

			game.Run("click PanelTopBar/BtnPrev");
			Assert.Equal("Intro", Engine.CurrentScene, true);
			MySetting setting = game.Find("MySetting").GetComponent<MySetting>();
			Assert.Same(GameObject.Find("IntroMenu"), setting.parentView);
			// Prev loads the intro with the setting screen open over the hidden intro menu.
			Assert.False(setting.parentView.activeSelf);
		}
	}

	// ---- buying, charging and settings ----

	static GameObject IntroMenu() { return GameObject.Find("IntroMenu"); }

	[Fact]
	public void APackageBoughtInItsDetailIsInstalledAndUsableAndAnUpdateOnlyDownloads()
	{
		using (var game = Intro())
		{
			var apps = AppManager.Instance;
			int ruby = apps.userInfo.ruby;
			game.Run("click Grid/1/BtnBuy");
			GameObject detail = game.Find("ShopMenuDetail");
			// Row 1 on the intro is the package priced at 300.
			Assert.Equal(new[] { "Princess", "300" }, new[] { Text(detail, "LblName"), Text(detail, "LblRuby") });
			Assert.True(game.Until(() => Tex(detail, "TexPreview") != null));
			game.Run("click ShopMenuDetail/BtnBuy");
			Assert.True(game.Until(() => detail == null && IntroMenu().activeSelf));
			// The package is unpacked: the avatar body image exists and the tip folder holds three
			// files.
			Assert.True(File.Exists(Globals.itemPath + "princess/avatar/body_0.png") && Directory.GetFiles(Globals.itemPath + "princess/tip").Length == 3);
			Assert.Equal(ruby - 300, apps.userInfo.ruby);
			// Once installed the button reads Can Use, and clicking it again opens the designer
			// with this package selected.
			Assert.Equal(StringText.Get(StringId.Str_CanUse), Text(IntroMenu(), "Grid/1/BtnBuy/Label"));
			game.Run("click Grid/1/BtnBuy");
			Assert.True(game.Until(() => game.Find("TexCharacter1") != null));
			Assert.Equal("princess", apps.packageSelected);

			game.Run("click BtnToHome");
			// Marking an update and deleting a file shows whether the update really downloads
			// again.
			apps.packageItems[1].isUpdate = true;
			File.Delete(Globals.itemPath + "princess/avatar/body_0.png");
			game.Run("click Grid/1/BtnBuy");
			game.Run("click PanelPopup/BtnOk");
			// An update shows Free Download instead of the price.
			Assert.Equal(StringText.Get(StringId.Str_FreeDownload), Text(game.Find("ShopMenuDetail"), "LblRuby"));
			game.Run("click ShopMenuDetail/BtnBuy");
			Assert.True(game.Until(() => game.Find("ShopMenuDetail") == null));
			Assert.True(File.Exists(Globals.itemPath + "princess/avatar/body_0.png") && !apps.packageItems[1].isUpdate);
			Assert.Equal(ruby - 300, apps.userInfo.ruby);
			// The ruby total is unchanged, and no CMD102CallBack line is logged for the update.
			Assert.False(game.Logged("CMD102CallBack"));
		}
	}

	[Fact]
	public void NotEnoughRubyOffersChargeWhosePacksAskThePhoneAndPayNothing()
	{
		using (var game = Intro())
		{
			var apps = AppManager.Instance;
			int ruby = apps.userInfo.ruby;
			game.Run("click Grid/2/BtnBuy");
			GameObject detail = game.Find("ShopMenuDetail");
			// 1500 shows as "1,500" with its 20% sale, above what the user holds.
			Assert.Equal(new[] { "1,500", "20%" }, new[] { Text(detail, "LblRuby"), Text(detail, "LblSale") });
			game.Run("click ShopMenuDetail/BtnBuy");
			Assert.True(game.Until(() => PopupMsg(game) == MsgId.Msg_RubyLacked));
			game.Run("click PanelPopup/BtnOk");
			// The charge screen opens with the detail as its parent.
			Assert.Same(detail, game.Find("ChargeRuby").GetComponent<ChargeRuby>().parentView);
			game.Run("click BtnRuby500");
			// A ruby pack only asks the device for payment with its amount and title.
			Assert.True(game.Logged("device: Payment 500 " + StringText.Get(StringId.Str_ChargeRuby)));
			game.Run("click BtnFreeRuby");
			Assert.True(game.Logged("device: showTnkAdOffWall " + apps.userInfo.userCode + " " + StringText.Get(StringId.Str_FreeRuby)));
			game.Run("key escape");
			Assert.True(game.Find("ChargeRuby") == null && detail.activeSelf);
			game.Run("key escape");
			// The second escape closes the detail and returns to the intro.
			Assert.True(detail == null && IntroMenu().activeSelf);
			Assert.Equal("1,500", Text(IntroMenu(), "Grid/2/BtnBuy/Label"));
			Assert.Equal(ruby, apps.userInfo.ruby);
			// Nothing was charged and the package was not installed.
			Assert.False(Directory.Exists(Globals.itemPath + "school"));
		}
	}

	[Fact]
	public void FreeGoodsAreBoughtOnTheServerAndABoughtShopItemIsListedInTheDesignersTab()
	{
		using (var game = Intro())
		{
			int ruby = AppManager.Instance.userInfo.ruby;
			GameObject shop = OpenShop(game);
			// Switches tab and waits for every icon, so the next click lands on a finished list.
			Action<string> tab = name => { game.Run("click " + name); Assert.True(game.Until(() => Items(shop).All(i => Tex(i, "ItemIcon") != null))); };
			// Confirms the open detail, waits for the shop to come back loaded, then returns to
			// the Top tab so row numbers refer to a known list.
			Action buy = () =>
			{
				game.Run("click ShopMenuDetail/BtnBuy");
				Assert.True(game.Until(() => game.Find("ShopMenuDetail") == null && shop.activeSelf && !AppManager.Instance.IsLoading() && Items(shop).Length > 0));
				tab("TabTop");
			};
			game.Run("click Grid/0/BtnItem");   // Lace Veil Dress of the free default package Wedding, not bought yet
			game.Run("click PanelPopup/BtnOk");
			Assert.Equal(StringText.Get(StringId.Str_FreeDownload), Text(game.Find("ShopMenuDetail"), "LblRuby"));
			buy();
			// A free package download marks the package bought.
			Assert.Equal(1, AppManager.Instance.GetPackageItemToCode("wedding").isBuy);
			tab("TabNew");
			game.Run("click Grid/3/BtnItem");   // Flower Crown, free
			buy();
			// Two free purchases leave the ruby total unchanged.
			Assert.Equal(ruby, AppManager.Instance.userInfo.ruby);
			tab("TabBuyList");
			// Only the bought shop item appears in the bought tab; the package bought before it
			// does not.
			Assert.Equal(new[] { "Flower Crown" }, Items(shop).Select(i => Text(i, "ItemName")));
			tab("TabTop");
			game.Run("click Grid/0/BtnItem");   // Lace Veil Dress, 30
			buy();
			Assert.Equal(ruby - 30, AppManager.Instance.userInfo.ruby);
			// Once bought, the item moves to the end of the Top list and shows the bought-end
			// label.
			Assert.True(game.Until(() => Items(shop).Length == 4 && Text(Items(shop)[3], "ItemName") == "Lace Veil Dress"));
			Assert.Equal(StringText.Get(StringId.Str_BuyEnd), Text(Items(shop)[3], "LblRuby"));
			game.Run("key escape");
			game.Run("click Grid/0");
			Assert.True(game.Until(() => game.Find("TexCharacter1") != null));
			game.Run("click TexCharacter1");
			Assert.True(game.Until(() => game.Find("BotMenu1_Dress") != null));
			game.Run("click BotMenu1_Dress");
			game.Run("click DressTab2_Dress");
			Transform grid = game.Find("PanelItemScroll/Grid").transform;
			// The bought item must appear among the designer's dress tab items.
			Assert.Contains("dress_99_suit_0_0_99_25_100_dresswedding1.png", Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<TabMenuScrollItem>().designItem.itemName));
		}
	}

	[Fact]
	public void SettingSavesSoundOffOpensTheTutorialComesBackAndReturnsToTheIntro()
	{
		using (var game = Intro())
		{
			game.Run("click BtnSetting");
			Assert.True(game.Find("ChbSound").GetComponent<UICheckbox>().isChecked);
			game.Run("click ChbSound");
			// Unchecking saves 0 under "sound", whose default is 1, and sets the AppManager flag.
			Assert.True(PlayerPrefs.GetInt("sound", 1) == 0 && AppManager.Instance.isSound == 0);
			game.Run("click BtnTutorial");
			Assert.Equal("Tutorial", Engine.CurrentScene, true);
			game.Run("click PanelTopBar/BtnPrev");
			// Returning from the tutorial reopens the setting screen with the saved unchecked
			// state.
			Assert.False(game.Find("MySetting/ChbSound").GetComponent<UICheckbox>().isChecked);
			game.Run("click MySetting/BtnPrev");
			Assert.True(game.Find("MySetting") == null && IntroMenu().activeSelf && game.Find("Grid/0") != null);
			// With sound off no song plays on the intro.
			Assert.Null(SoundManager.GetCurrentSong());
			game.Run("click BtnSetting");
			game.Run("click ChbSound");
			game.Run("key escape");
			// Turning sound back on and leaving with escape starts the title song.
			Assert.Equal("title", SoundManager.GetCurrentSong().name);
		}
	}

	[Fact]
	public void AnAdRewardIsAddedOnceAndShownWhenTheIntroComesBack()
	{
		using (var game = Intro())
		{
			var user = AppManager.Instance.userInfo;
			int ruby = user.ruby;
			// The test server records a 50-ruby ad reward for this user before the intro comes
			// back.
			game.Server.RewardAd(user.userCode, 50);
			game.Run("click BtnRuby");
			game.Run("key escape");
			Assert.True(game.Logged("device: showTnkAdRewardMessage 50 " + StringText.Get(StringId.Str_TNKReward)));
			// Coming back to the intro adds the reward and shows its message.
			Assert.Equal(ruby + 50, user.ruby);
			game.Run("click BtnRuby");
			game.Run("key escape");
			// A second return finds nothing new: the message is logged only once.
			Assert.Equal(1, game.Log.Count(l => l.StartsWith("device: showTnkAdRewardMessage")));
		}
	}
}
