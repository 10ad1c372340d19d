/*
 * Drives a shop screen that lists downloadable items under three tabs (top, new, bought) and
 * cycles a row of promotional banners above the list. When the screen is enabled it asks the
 * network layer for the banner list and the item list; the two callbacks fill shared lists on
 * AppManager.Instance and local banner lists, and the item callback rebuilds the scroll grid for
 * the current tab. Update rotates banners every five seconds once banner data has arrived, and the
 * first banner that finishes downloading slides the item list down and shows the banner sprite.
 * Tapping a row or banner stores the item in AppManager.Instance.buyingShopItem, deactivates this
 * screen and opens a detail screen that holds this object as its parentView, so its OnEnable runs
 * again and reloads both lists on return.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using Ionic.Zip;

public class ShopMenuMain : MonoBehaviour {

	private enum TabName {
		Top,
		New,
		Free
	}

	/// <summary>
	/// Awake overwrites this with Top, so the first list built after the item data arrives is the
	/// top tab.
	/// </summary>
	private TabName _tabSelected = TabName.New;

	private GameObject panelTopBar;
	private GameObject btnPrev;
	private GameObject btnCharge;
	private GameObject sprTitle;

	private GameObject panelTab;
	private GameObject tabTop;
	private GameObject tabNew;
	private GameObject tabBuyList;
	private GameObject sprBanner;

	private GameObject panelItemScroll;
	private GameObject gridItemScroll;

	private List<GameObject> shopItems = new List<GameObject>();

	/// <summary>
	/// UITexture on the banner sprite; each banner image is assigned to its mainTexture in turn.
	/// </summary>
	private UITexture texBanner;
	private UILabel lblMyRuby;
	
	private UIButtonMessage bntMsg;

	public GameObject parentView;

	/// <summary>
	/// Set once banner data has been parsed; it turns on rotation in Update, shifts the list down
	/// and enlarges the space reserved above it.
	/// </summary>
	private bool isBanner = false;
	/// <summary>
	/// Set by StartBannerList after the first banner image is downloaded, so the slide-in animation
	/// runs only once.
	/// </summary>
	private bool isBannerStart = false;
	/// <summary>
	/// Left at its default until the first rotation, so the first Update after the banner data
	/// arrives sees a very large elapsed time and loads a banner at once.
	/// </summary>
	private DateTime bannerShowTime;
	private double bannerCycle = 0f;
	/// <summary>
	/// Starts at -1 in Awake so the first increment in Update selects index 0.
	/// </summary>
	private int curBannerIndex = 0;
	private List<string> bannerCodes = new List<string>();
	private List<string> bannerUrls = new List<string>();
	/// <summary>
	/// Filled in download order by LoadBannerProcess and used as a cache: a banner whose index is
	/// below the count is shown from this list instead of downloaded again.
	/// </summary>
	private List<Texture> bannerTexs = new List<Texture>();

	/// <summary>
	/// Index into AppManager.Instance.packageItems chosen by ScrollItemClicked and read back in
	/// PopupBtnClicked when the user accepts the package prompt.
	/// </summary>
	private int packageIndex = 0;

	/// <summary>
	/// Drops references, empties the local lists, unloads unused assets and forces a collection,
	/// then hides the ad banner and clears the global flag that InitItemScroll reads for layout.
	/// </summary>
	void OnDestroy() {
		panelTopBar = null;
		btnPrev = null;
		btnCharge = null;
		sprTitle = null;

		panelTab = null;
		tabTop = null;
		tabNew = null;
		tabBuyList = null;
		sprBanner = null;

		panelItemScroll = null;
		gridItemScroll = null;

		texBanner = null;
		lblMyRuby = null;

		if (shopItems != null) {
			shopItems.Clear ();
			shopItems = null;
		}
		
		bntMsg = null;
		
		parentView = null;

		if (bannerCodes != null) {
			bannerCodes.Clear();
			bannerCodes = null;
		}

		if (bannerUrls != null) {
			bannerUrls.Clear();
			bannerUrls = null;
		}

		if (bannerTexs != null) {
			bannerTexs.Clear();
			bannerTexs = null;
		}

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();

		AndroidInterface.Instance.HideADBanner ();
		Globals.isAdBanner = false;
	}

	/// <summary>
	/// Chooses the shop atlas for the current language code, falling back to the default atlas for
	/// any other code, then applies it to every tab, top-bar button and the title. MakePixelPerfect
	/// follows each atlas swap so each sprite is resized to its new image.
	/// </summary>
	private void SetLanguages() {
		string curLang = Utility.GetLanguage ();
		Debug.Log ("Language = " + curLang);
		UIAtlas atlasLang = null;
		if (curLang == "eng") {
			atlasLang = Utility.GetAtlas("AtlasNGUI/AtlasShop_Eng");
		}
		else if (curLang == "chn_gan") {
			atlasLang = Utility.GetAtlas("AtlasNGUI/AtlasShop_Chn_bun");
		}
		else if (curLang == "jpn") {
			atlasLang = Utility.GetAtlas("AtlasNGUI/AtlasShop_Jpn");
		}
		else {
			atlasLang = Utility.GetAtlas("AtlasNGUI/AtlasShop");
		}
		Utility.FindGameObject(tabTop, "Background").GetComponent<UISprite>().atlas = atlasLang;
		Utility.FindGameObject(tabTop, "Background").GetComponent<UISprite>().MakePixelPerfect();
		Utility.FindGameObject(tabTop, "Checkmark").GetComponent<UISprite>().atlas = atlasLang;
		Utility.FindGameObject(tabTop, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();
		Utility.FindGameObject(tabNew, "Background").GetComponent<UISprite>().atlas = atlasLang;
		Utility.FindGameObject(tabNew, "Background").GetComponent<UISprite>().MakePixelPerfect();
		Utility.FindGameObject(tabNew, "Checkmark").GetComponent<UISprite>().atlas = atlasLang;
		Utility.FindGameObject(tabNew, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();
		Utility.FindGameObject(tabBuyList, "Background").GetComponent<UISprite>().atlas = atlasLang;
		Utility.FindGameObject(tabBuyList, "Background").GetComponent<UISprite>().MakePixelPerfect();
		Utility.FindGameObject(tabBuyList, "Checkmark").GetComponent<UISprite>().atlas = atlasLang;
		Utility.FindGameObject(tabBuyList, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();
		
		Utility.FindGameObject (btnPrev, "Background").GetComponent<UISprite> ().atlas = atlasLang;
		Utility.FindGameObject (btnPrev, "Background").GetComponent<UISprite> ().MakePixelPerfect ();
		
		Utility.FindGameObject (btnCharge, "Background").GetComponent<UISprite> ().atlas = atlasLang;
		Utility.FindGameObject (btnCharge, "Background").GetComponent<UISprite> ().MakePixelPerfect ();
		
		sprTitle.GetComponent<UISprite> ().atlas = atlasLang;
		sprTitle.GetComponent<UISprite> ().MakePixelPerfect ();
	}

	/// <summary>
	/// Looks up every widget by name under this object, so the prefab hierarchy names must match
	/// these strings.
	/// </summary>
	void Awake() {
		UIRoot uiroot = gameObject.GetComponent<UIRoot>();
		uiroot.manualHeight = Utility.GetAppFixedManualHeight();
		
		panelTopBar = Utility.FindGameObject (this.gameObject, "PanelTopBar");
		btnPrev = Utility.FindGameObject (panelTopBar, "BtnPrev");
		btnCharge = Utility.FindGameObject (panelTopBar, "BtnCharge");
		sprTitle = Utility.FindGameObject (panelTopBar, "SprTitle");
		
		panelTab = Utility.FindGameObject (this.gameObject, "PanelTab");
		tabTop = Utility.FindGameObject (panelTab, "TabTop");
		tabNew = Utility.FindGameObject (panelTab, "TabNew");
		tabBuyList = Utility.FindGameObject (panelTab, "TabBuyList");
		sprBanner = Utility.FindGameObject (panelTab, "SprBanner");
		texBanner = Utility.FindGameObject (panelTab, "SprBanner").GetComponent<UITexture> ();

		panelItemScroll = Utility.FindGameObject (this.gameObject, "PanelItemScroll");
		gridItemScroll = Utility.FindGameObject (panelItemScroll, "Grid");

		// NGUI's UIButtonMessage calls the named method on the target by name, so each handler
		// below must keep the name given here.
		bntMsg = btnPrev.GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TopPrevBtnClicked";
		
		bntMsg = btnCharge.GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TopChargeBtnClicked";
		
		bntMsg = tabTop.GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TabTopBtnClicked";

		bntMsg = tabNew.GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TabNewBtnClicked";

		bntMsg = tabBuyList.GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TabBuyListBtnClicked";

		bntMsg = Utility.FindGameObject(panelTab, "SprBanner").GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "BannerClicked";
		
		_tabSelected = TabName.Top;
		isBanner = false;
		isBannerStart = false;
		curBannerIndex = -1;
		// The banner sprite stays hidden until ShowBanner runs at the end of the slide-in tween.
		sprBanner.SetActive (false);

		SetLanguages ();
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		// Back key: ignored while loading or progressing, closes an open popup first, otherwise
		// acts like the top-left back button.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing()) {
				return;
			}
			
			if(AppManager.Instance.IsPopup()) {
				AppManager.Instance.RemovePopup();
				return;
			}
			
			this.TopPrevBtnClicked();
		} else {
			if(isBanner) {
				// Rotation: after more than 5 seconds the index advances and wraps, e.g. with
				// three URLs it goes 0, 1, 2, 0.
				bannerCycle = (DateTime.Now - bannerShowTime).TotalSeconds;
				if(bannerCycle > 5) {
					if(bannerUrls.Count > 0) {
						bannerShowTime = DateTime.Now;
						curBannerIndex ++;
						if(curBannerIndex >= bannerUrls.Count) {
							curBannerIndex = 0;
						}
						StartCoroutine(LoadBannerProcess(curBannerIndex, bannerUrls[curBannerIndex]));
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the banner at index from the cache if it is there; otherwise downloads it, appends the
	/// texture to the cache and shows it. After the first download it also starts the list slide-in
	/// through StartBannerList.
	/// </summary>
	IEnumerator LoadBannerProcess(int index, string url) {
		if(bannerTexs.Count > index) {
			texBanner.mainTexture = bannerTexs[index];
		} else {
			WWW www = new WWW(url);
			yield return www;
			bannerTexs.Add(www.texture);
			texBanner.mainTexture = www.texture;
			// The texture was read before Dispose, so the downloaded image is kept while the
			// request is released.
			www.Dispose();
			if(!isBannerStart) {
				this.StartBannerList();
			}
		}
	}
	
	void OnDisable() {}

	/// <summary>
	/// Callback for the item list request. "-1" and "0" are treated as network failure and unknown
	/// error and shown as alerts; anything else is parsed as JSON whose "CMD005" array holds one
	/// object per item.
	/// </summary>
	void CMD005CallBackItemList(string strJSON) {
		if(strJSON == "-1") {
			Debug.Log("CMD005CallBack : strJSON = -1");
			AppManager.Instance.HideLoading ();
			Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected , MsgType.Alert);
		} else if(strJSON == "0") {
			Debug.Log("CMD005CallBack : strJSON = 0");
			AppManager.Instance.HideLoading ();
			Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError , MsgType.Alert);
		} else {
			JsonData jData = JsonMapper.ToObject(strJSON);
			// This re-parsed copy is used only for its element count; the fields are read from
			// jData directly.
			JsonData CMD005Data = JsonMapper.ToObject(jData["CMD005"].ToJson());
			// All three shared lists are emptied before refilling, so each response replaces the
			// previous data rather than adding to it.
			AppManager.Instance.shopTopItems.Clear();
			AppManager.Instance.shopNewItems.Clear();
			AppManager.Instance.shopBuyedItems.Clear();


			for(int i=0; i<CMD005Data.Count; i++) {
				ShopItem item = new ShopItem();
				
				item.code = jData["CMD005"][i]["code"].ToString();
				item.name = jData["CMD005"][i]["name"].ToString();
				item.type = jData["CMD005"][i]["type"].ToString();
				item.type2 = jData["CMD005"][i]["type2"].ToString();
				// Numeric fields go through int.Parse, so a non-numeric value throws and leaves
				// the lists partly filled.
				item.isState = int.Parse(jData["CMD005"][i]["status"].ToString());
				item.isBuy = int.Parse(jData["CMD005"][i]["is_buy"].ToString());
				item.rubyPrice = int.Parse(jData["CMD005"][i]["ruby"].ToString());
				item.cashPrice = int.Parse(jData["CMD005"][i]["price"].ToString());
				item.sale = int.Parse(jData["CMD005"][i]["sale"].ToString());
				item.iconUrl = jData["CMD005"][i]["icon_url"].ToString();
				item.previewUrl = jData["CMD005"][i]["sshot_url"].ToString();
				item.zipUrl = jData["CMD005"][i]["item_url"].ToString();
				item.zipCompSize = int.Parse(jData["CMD005"][i]["zip_size"].ToString());
				item.zipDeCompSize = int.Parse(jData["CMD005"][i]["uncompress_size"].ToString());


				// Type "1" items go to the top list, and also to the new list when type2 is "2";
				// type "2" is the mirror case. Items of any other type appear only in the bought
				// list, and only if is_buy is 1.
				if(item.type == "1") {
					AppManager.Instance.shopTopItems.Add(item);
					if(item.type2 == "2") {
						AppManager.Instance.shopNewItems.Add(item);
					}
				} else if(item.type == "2") {
					AppManager.Instance.shopNewItems.Add(item);
					if(item.type2 == "1") {
						AppManager.Instance.shopTopItems.Add(item);
					}
				}

				if(item.isBuy == 1) {
					AppManager.Instance.shopBuyedItems.Add(item);
				}
			}

			AppManager.Instance.HideLoading ();
			
			// Assigning the property to its own value runs the setter again, which rebuilds the
			// scroll list for the current tab with the fresh data.
			this.TabSelected = TabSelected;
		}
	}

	/// <summary>
	/// Callback for the banner list; on success it replaces banner codes and URLs, clears the
	/// texture cache and turns rotation on. It does not hide the loading indicator, which the item
	/// callback handles.
	/// </summary>
	void CMD007CallBackBannerList(string strJSON) {
		Debug.Log ("---007---" + strJSON);
		if(strJSON == "-1") {
			Debug.Log("CMD007CallBackBannerList : strJSON = -1");
			Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected , MsgType.Alert);
		} else if(strJSON == "0") {
			Debug.Log("CMD007CallBackBannerList : strJSON = 0");
			Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError , MsgType.Alert);
		} else {
			JsonData jData = JsonMapper.ToObject(strJSON);
			JsonData CMD007Data = JsonMapper.ToObject(jData["CMD007"].ToJson());
			bannerCodes.Clear ();
			bannerUrls.Clear();
			bannerTexs.Clear();
			
			
			for(int i=0; i<CMD007Data.Count; i++) {
				// bannerCodes and bannerUrls are filled in step, so index i refers to the same
				// banner in both; BannerClicked relies on that.
				bannerCodes.Add(jData["CMD007"][i]["item_code"].ToString());
				bannerUrls.Add(jData["CMD007"][i]["banner_url"].ToString());
			}
			
			isBanner = true;
		}
	}
	
	/// <summary>
	/// Runs on first activation and again whenever a child screen reactivates this object, so both
	/// lists are requested again each time the screen returns.
	/// </summary>
	void OnEnable() {
		AndroidInterface.Instance.ShowADBanner ();
		Globals.isAdBanner = true;
		AppManager.Instance.ShowLoading ();
		NetworkManager.Request("CMD007", string.Empty , false, this.gameObject, "CMD007CallBackBannerList");
		NetworkManager.Request("CMD005", string.Empty , false, this.gameObject, "CMD005CallBackItemList");
	}

	/// <summary>
	/// Resets the rotation timer so the first banner stays up a full cycle, then starts the
	/// slide-in.
	/// </summary>
	void StartBannerList() {
		Debug.Log ("StartBannerList");
		bannerShowTime = DateTime.Now;
		isBannerStart = true;
		this.StarBannerAnimation ();
	}

	/// <summary>
	/// Tweens the item scroll panel from its current position to y = -24, the same offset
	/// InitItemScroll uses when banners exist, and calls ShowBanner when the tween finishes.
	/// </summary>
	void StarBannerAnimation() {
		Debug.Log ("StarBannerAnimation");
		TweenPosition tweenPos = panelItemScroll.GetComponent<TweenPosition> ();
		tweenPos.from = panelItemScroll.transform.localPosition;
		tweenPos.to = new Vector3 (panelItemScroll.transform.localPosition.x, -24 , panelItemScroll.transform.localPosition.z);
		tweenPos.enabled = true;
		tweenPos.Reset ();
		tweenPos.eventReceiver = this.gameObject;
		tweenPos.callWhenFinished = "ShowBanner";
	}

	void ShowBanner() {
		Debug.Log ("ShowBanner");
		sprBanner.SetActive (true);
	}

	/// <summary>
	/// The setter always rebuilds the list, even for the tab already selected; the tab click
	/// handlers return early to avoid needless rebuilds.
	/// </summary>
	TabName TabSelected {
		get { return _tabSelected; }
		set {
			_tabSelected = value;
			
			switch(_tabSelected) {
			case TabName.Top:
				this.InitItemScroll(_tabSelected);
				break;
			case TabName.New:
				this.InitItemScroll(_tabSelected);
				break;
			case TabName.Free:
				this.InitItemScroll(_tabSelected);
				break;
			}
		}
	}

	/// <summary>
	/// Orders items with isBuy 0 before isBuy 1, then by type as a string, so unbought items come
	/// first and type "1" comes before type "2".
	/// </summary>
	public void ShopTopItemsSort() {
		if (AppManager.Instance.shopTopItems.Count > 1) {
			AppManager.Instance.shopTopItems.Sort(delegate(ShopItem item1, ShopItem item2) {
				int result = item1.isBuy.CompareTo(item2.isBuy);
				if (result != 0) 
					return result;
				
				result = item1.type.CompareTo(item2.type);
				
				return result;
			});
		}
	}

	public void ShopNewItemsSort() {
		if (AppManager.Instance.shopNewItems.Count > 1) {
			AppManager.Instance.shopNewItems.Sort(delegate(ShopItem item1, ShopItem item2) {
				int result = item1.isBuy.CompareTo(item2.isBuy);
				if (result != 0) 
					return result;
				
				result = item1.type.CompareTo(item2.type);
				
				return result;
			});
		}
	}

	/// <summary>
	/// Rebuilds the scroll grid for a tab: destroys old rows, sorts and picks the matching shared
	/// list, creates one row per item named by its index, then sets the clip area and starts icon
	/// downloads. Row names are later parsed back to indices by ScrollItemClicked, so rows must
	/// stay in the list order.
	/// </summary>
	private void InitItemScroll(TabName _tapName) {
		this.ClearItemScroll ();
		
		List <ShopItem> curItems = null;

		if (_tapName == TabName.Top) {
			ShopTopItemsSort();
			curItems = AppManager.Instance.shopTopItems;
		}
		else if (_tapName == TabName.New) {
			ShopNewItemsSort();
			curItems = AppManager.Instance.shopNewItems;
		}
		else if (_tapName == TabName.Free) {
			// The Free tab shows the bought list and is not sorted.
			curItems = AppManager.Instance.shopBuyedItems;
		}

		if(curItems != null ) {
			GameObject item;
			for(int i=0; i<curItems.Count; i++) {
				item = Instantiate (Utility.GetPrefab("ShopMainScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
				item.transform.parent = gridItemScroll.transform;
				item.transform.localScale = Vector3.one;
				item.name = Convert.ToString(i);
				
				bntMsg = Utility.FindGameObject(item, "BtnItem").GetComponent<UIButtonMessage>();
				bntMsg.target = this.gameObject;
				bntMsg.functionName = "ScrollItemClicked";

				UILabel nameLbl = Utility.FindGameObject(item, "ItemName").GetComponent<UILabel>();
				nameLbl.text = curItems[i].name;

				// Price label precedence: bought items show the bought text with no ruby icon,
				// status 3 shows the free text, any other item shows its formatted ruby price.
				if(curItems[i].isBuy == 1) {
					Utility.FindGameObject(item, "SprRubyIcon").SetActive(false);
					Utility.FindGameObject(item, "LblRuby").SetActive(true);
					UILabel buyLbl = Utility.FindGameObject(item, "LblRuby").GetComponent<UILabel>();
					buyLbl.text = StringText.Get(StringId.Str_BuyEnd);
				} else if(curItems[i].isState == 3) {
					Utility.FindGameObject(item, "SprRubyIcon").SetActive(true);
					Utility.FindGameObject(item, "LblRuby").SetActive(true);
					UILabel buyLbl = Utility.FindGameObject(item, "LblRuby").GetComponent<UILabel>();
					buyLbl.text = StringText.Get(StringId.Str_Free);
				} else {
					Utility.FindGameObject(item, "SprRubyIcon").SetActive(true);
					Utility.FindGameObject(item, "LblRuby").SetActive(true);
					UILabel buyLbl = Utility.FindGameObject(item, "LblRuby").GetComponent<UILabel>();
					buyLbl.text = Utility.GetMoneyFormatString(curItems[i].rubyPrice);
				}

				if(curItems[i].type == "2") {
					Utility.FindGameObject(item, "SprNew").SetActive(true);
				} else {
					Utility.FindGameObject(item, "SprNew").SetActive(false);
				}

				if(curItems[i].sale == 0) {
					Utility.FindGameObject(item, "SprSaleBg").SetActive(false);
					Utility.FindGameObject(item, "SprSaleFont").SetActive(false);
					Utility.FindGameObject(item, "LblSale").SetActive(false);
				} else {
					// The sale badge shows only for items with a nonzero sale that are not bought,
					// e.g. sale 20 on an unbought item shows "20%".
					if(curItems[i].isBuy == 1) {
						Utility.FindGameObject(item, "SprSaleBg").SetActive(false);
						Utility.FindGameObject(item, "SprSaleFont").SetActive(false);
						Utility.FindGameObject(item, "LblSale").SetActive(false);
					} else {
						Utility.FindGameObject(item, "SprSaleBg").SetActive(true);
						Utility.FindGameObject(item, "SprSaleFont").SetActive(true);
						Utility.FindGameObject(item, "LblSale").SetActive(true);
						Utility.FindGameObject(item, "LblSale").GetComponent<UILabel>().text = curItems[i].sale + "%";
					}
				}

				shopItems.Add(item);
			}

			if(isBanner) {
				panelItemScroll.transform.localPosition = new Vector3 (0, -24, 0);
			} else {
				panelItemScroll.transform.localPosition = new Vector3 (0, 0, 0);
			}

			// Space taken by the banner (104) and the ad banner (80), removed from the visible
			// list height.
			float bannerHeight = 0;
			if(isBanner) {
				bannerHeight = 104;
			}
			if(Globals.isAdBanner) {
				bannerHeight += 80;
			}

			float yValue = 110;
			// Layout is in a 480-wide, 800-high design space: result is the screen height that
			// would match 480x800 at the current width, and bottom converts the difference to
			// design units. For 720x1280, result is 1200 and bottom is about -53.3, so the list
			// gets about 53 units taller than on a 480x800 screen.
			float result = (Screen.width / 480f) * 800f;
			
			float bottom = (result - Screen.height) * 480f / Screen.width;
			// Example on 480x800 with both banners: bottom 0, bannerHeight 184, height
			// 800-110-0-5-184 = 501 and centerY 110+250.5+95 = 455.5.
			float manualHeight = 800 - yValue - bottom - 5 - bannerHeight;
			float centerY = (yValue + (manualHeight / 2)) + 90 + 5;

			Vector4 clipRange = panelItemScroll.GetComponent<UIPanel>().clipRange;
			clipRange.x = 0;
			clipRange.y = -centerY;
			clipRange.z = 480;
			clipRange.w = manualHeight;
			panelItemScroll.GetComponent<UIPanel>().clipRange = clipRange;

			gridItemScroll.GetComponent<UIGrid>().Reposition();
			panelItemScroll.GetComponent<UIPanel>().Refresh();
			
			// Both the stop and the start use the string form, since Unity only stops coroutines
			// by name when they were started by name; this halts icon loading for the previous
			// rows before loading the new ones.
			StopCoroutine("LoadItemIcon");
			StartCoroutine("LoadItemIcon", curItems);
		}
	}

	/// <summary>
	/// DestroyImmediate removes the rows at once so the grid Reposition in the same frame does not
	/// count them.
	/// </summary>
	private void ClearItemScroll() {
		foreach(GameObject li in shopItems) {
			DestroyImmediate(li);
		}
		shopItems.Clear ();
	}

	/// <summary>
	/// Downloads icons one at a time in row order and assigns each to its row's ItemIcon texture,
	/// waiting one frame before releasing the request. Rows past the end of itemList are skipped.
	/// </summary>
	IEnumerator LoadItemIcon(List<ShopItem> itemList) {
		for(int i=0; i<shopItems.Count; i++) {
			if(i < itemList.Count) {
				WWW www = new WWW(itemList[i].iconUrl);
				yield return www;
				
				Utility.FindGameObject(shopItems[i].gameObject, "ItemIcon").GetComponent<UITexture>().mainTexture = www.texture;
				yield return null;
				
				www.Dispose();
			}
		}
	}

	// ----------------------------------------------------
	#region Left Top Button Event
	void TopPrevBtnClicked() {

		// Hides the ad, destroys this screen and reactivates the screen that opened it, if one was
		// set.
		AndroidInterface.Instance.HideADBanner ();
		Globals.isAdBanner = false;
		Destroy (this.gameObject);
		if (parentView != null) {
			parentView.SetActive (true);
		}
	}
	
	void TopChargeBtnClicked() {
		// Deactivating first and passing this object as parentView lets the charge screen return
		// here, which reruns OnEnable and reloads the lists.
		this.gameObject.SetActive (false);
		GameObject chargeRuby = Instantiate(Utility.GetPrefab("ChargeRuby"), Vector3.zero, Quaternion.identity) as GameObject;
		chargeRuby.name = "ChargeRuby";
		chargeRuby.GetComponent<ChargeRuby>().parentView = this.gameObject;
	}
	#endregion

	void TabTopBtnClicked() {
		if (TabSelected == TabName.Top) return;
		
		TabSelected = TabName.Top;
	}

	void TabNewBtnClicked() {
		if (TabSelected == TabName.New) return;
		
		TabSelected = TabName.New;
	}
	
	void TabBuyListBtnClicked() {
		if (TabSelected == TabName.Free) return;
		
		TabSelected = TabName.Free;
	}

	/// <summary>
	/// Finds the item whose code matches the banner now shown, searching the top list first and
	/// then the new list; if neither has it, nothing happens.
	/// </summary>
	void BannerClicked() {
		if (!isBanner)
			return;

		AppManager.Instance.buyingShopItem = null;
		
		foreach(ShopItem item in AppManager.Instance.shopTopItems) {
			if(item.code == bannerCodes[curBannerIndex]) {
				AppManager.Instance.buyingShopItem = item;
				break;
			}
		}
		
		if(AppManager.Instance.buyingShopItem == null) {
			foreach(ShopItem item in AppManager.Instance.shopNewItems) {
				if(item.code == bannerCodes[curBannerIndex]) {
					AppManager.Instance.buyingShopItem = item;
					break;
				}
			}
		}
		
		if(AppManager.Instance.buyingShopItem != null) {
			AndroidInterface.Instance.HideADBanner ();
			Globals.isAdBanner = false;
			this.gameObject.SetActive (false);
			GameObject shopMenuDetail = Instantiate(Utility.GetPrefab("ShopMenuDetail"), Vector3.zero, Quaternion.identity) as GameObject;
			shopMenuDetail.name = "ShopMenuDetail";
			shopMenuDetail.GetComponent<ShopMenuDetail>().parentView = this.gameObject;
			shopMenuDetail.GetComponent<ShopMenuDetail>().CurDetailMode = ShopMenuDetail.DetailMode.BuyShopItem;
		}
	}

	/// <summary>
	/// The clicked button's parent name is the row index set in InitItemScroll, and it indexes the
	/// list of the selected tab, so the tab lists must not change order between building and
	/// clicking.
	/// </summary>
	void ScrollItemClicked(GameObject sender) {
		int curItem = int.Parse (sender.transform.parent.name);
		AppManager.Instance.buyingShopItem = null;
		
		if (TabSelected == TabName.Top) {
			AppManager.Instance.buyingShopItem = AppManager.Instance.shopTopItems[curItem];
		} else if (TabSelected == TabName.New) {
			AppManager.Instance.buyingShopItem = AppManager.Instance.shopNewItems[curItem];
		} else if (TabSelected == TabName.Free) {
			AppManager.Instance.buyingShopItem = AppManager.Instance.shopBuyedItems[curItem];
		}

		if (AppManager.Instance.buyingShopItem != null) {
			// The item code must contain '_' since its second segment is read; it is compared with
			// the first segment of each package code, e.g. item code "a_b" matches a package whose
			// code starts "b_".
			string[] curItemParseCode = AppManager.Instance.buyingShopItem.code.Split('_');
			bool bBuyPackageItem = false;
			int packCnt = AppManager.Instance.packageItems.Count;
			string pName = string.Empty;
			
			for(int i=0; i<packCnt; i++) {
				// An unbought matching package always triggers the prompt; a bought one does so
				// only when its folder under Globals.itemPath is missing.
				if(AppManager.Instance.packageItems[i].isBuy == 0) {
					string[] packParseCode = AppManager.Instance.packageItems[i].code.Split('_');
					if(curItemParseCode[1] == packParseCode[0]) {
						pName = AppManager.Instance.packageItems[i].name;
						bBuyPackageItem = true;
						packageIndex = i;
						break;
					}
				} else {
					string[] packParseCode = AppManager.Instance.packageItems[i].code.Split('_');
					if(curItemParseCode[1] == packParseCode[0] && !Directory.Exists(Globals.itemPath + AppManager.Instance.packageItems[i].code)) {
						pName = AppManager.Instance.packageItems[i].name;
						bBuyPackageItem = true;
						packageIndex = i;
						break;
					}
				}
			}
			
			// On a match the user is asked about the package, and the choice comes back through
			// PopupBtnClicked; otherwise the detail screen opens straight away for the single
			// item.
			if(bBuyPackageItem) {
				string[] popParam = { pName };
				Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_ItemToPackageBuyYudo , MsgType.Select, popParam);
			} else {
				AndroidInterface.Instance.HideADBanner ();
				Globals.isAdBanner = false;
				this.gameObject.SetActive (false);
				GameObject shopMenuDetail = Instantiate(Utility.GetPrefab("ShopMenuDetail"), Vector3.zero, Quaternion.identity) as GameObject;
				shopMenuDetail.name = "ShopMenuDetail";
				shopMenuDetail.GetComponent<ShopMenuDetail>().parentView = this.gameObject;
				shopMenuDetail.GetComponent<ShopMenuDetail>().CurDetailMode = ShopMenuDetail.DetailMode.BuyShopItem;
			}
		}
	}
	
	/// <summary>
	/// Handles buttons on popups raised here; the popup owns the button's parent. The two network
	/// alerts only close; for the package prompt, a button tagged "0" opens the detail screen in
	/// package mode for the package found in ScrollItemClicked.
	/// </summary>
	void PopupBtnClicked(GameObject sender) {
		GameObject pObj = sender.transform.parent.gameObject;
		PopupManager pMgr = pObj.GetComponent<PopupManager>();
		
		if (pMgr.msgId == MsgId.Msg_NetworkDisconnected) {
		} else if (pMgr.msgId == MsgId.Msg_NetworkUnKnownError) {
		} else if (pMgr.msgId == MsgId.Msg_ItemToPackageBuyYudo) {
			if (sender.tag == "0") {
				AndroidInterface.Instance.HideADBanner ();
				Globals.isAdBanner = false;
				AppManager.Instance.buyingPackageItem = AppManager.Instance.packageItems[packageIndex];
				this.gameObject.SetActive (false);
				GameObject shopMenuDetail = Instantiate(Utility.GetPrefab("ShopMenuDetail"), Vector3.zero, Quaternion.identity) as GameObject;
				shopMenuDetail.name = "ShopMenuDetail";
				shopMenuDetail.GetComponent<ShopMenuDetail>().parentView = this.gameObject;
				shopMenuDetail.GetComponent<ShopMenuDetail>().CurDetailMode = ShopMenuDetail.DetailMode.BuyPackage;
			}
		}
		
		// Runs for every message type, so the popup closes whichever button was pressed.
		Destroy(pMgr.uiRoot);
	}
}
