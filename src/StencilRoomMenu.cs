/*
 * Runs an NGUI menu for choosing stencil patterns and passes the chosen pattern to the StencilRoom
 * component on the scene object named "StencilRoom". Awake finds child widgets by name, points
 * their UIButtonMessage components at handler methods here and swaps in language-specific atlases.
 * Assigning TabMenuSelected destroys the current scroll items and rebuilds them from PNG files on
 * disk. Clicking an item either hands its design to StencilRoom or, if it is locked, opens a
 * purchase popup. Popup replies come back through PopupBtnClicked, which sends CMD102 or CMD105
 * requests; their callbacks update the ruby count, refresh package data through CMD004 or start
 * StencilRoom.MakeMaskedStencil.
 */
using Ionic.Zip;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
public class StencilRoomMenu : MonoBehaviour
{
    /// <summary>
    /// The three tabs the menu can show. Only assignment through TabMenuSelected rebuilds the
    /// bottom area for a tab.
    /// </summary>
    public enum TabMenu
    {
        Pattern,
        MyPattern,
        MakePattern
    }

    private GameObject anchorTop;
    private GameObject topBtnPrev;
    private GameObject topBtnNext;
    private GameObject sprTitleText;
    private GameObject sprBar;
    private GameObject anchorBottom;

    private GameObject panelMenu;
    private GameObject tab1_Pattern;
    private GameObject tab2_MyPattern;
    private GameObject tab3_MakePattern;

    private GameObject panelCamera;
    private GameObject btnCamera;
    private GameObject btnAlbum;

    private GameObject panelHelpAlpha;

    private GameObject panelHelp0Bot;
    private GameObject sprHelp0Bot;

    private GameObject panelHelp0Top;
    private GameObject sprHelp0Top;

    //Bottom Scroll Item
    private GameObject patternScroll;
    /// <summary>
    /// Parent for every instantiated StencilScrollItem. Its UIGrid lays them out again at the end
    /// of InitPatternScrollItem.
    /// </summary>
    private GameObject patternScrollGrid;

    private GameObject makePatternBtns;
    private GameObject btnPatternCamera;
    private GameObject btnGallery;

    private GameObject myPatternView;

    /// <summary>
    /// Backing field for TabMenuSelected. Write through the property, not this field, so the scroll
    /// list is rebuilt.
    /// </summary>
    private TabMenu mTabMenuSelected;

    /// <summary>
    /// Shared scratch builder for folder paths. Each user empties it with Remove(0, Length) first.
    /// The TabMenuSelected setter turns its path into a string before InitPatternScrollItem reuses
    /// the builder, so that reuse does not change the path passed in.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Holds every scroll item instantiated by InitPatternScrollItem, including the "999"
    /// make-pattern entry. ClearTabMenuScrollItem destroys and empties it, and the delete handler
    /// searches it by item name.
    /// </summary>
    private List<GameObject> stencilScrollItemList = new List<GameObject>();

    private GameObject stencilRoomObj;
    private StencilRoom stencilRoom;

    /// <summary>
    /// True when the last pattern applied came from the MyPattern tab. NextButtonClicked reads it
    /// to decide whether a ruby charge through CMD105 is needed before the masked stencil is made.
    /// </summary>
    public bool myPatternUsed = false;

    /// <summary>
    /// Drops every cached reference and empties the item list without destroying its objects. It
    /// then asks Unity to unload unused assets and forces a garbage collection.
    /// </summary>
    private void OnDestroy()
    {
        this.anchorTop = null;
        this.topBtnPrev = null;
        this.topBtnNext = null;
        this.sprTitleText = null;
        this.sprBar = null;
        this.anchorBottom = null;

        this.panelMenu = null;
        this.tab1_Pattern = null;
        this.tab2_MyPattern = null;
        this.tab3_MakePattern = null;

        this.panelCamera = null;
        this.btnCamera = null;
        this.btnAlbum = null;

        this.panelHelpAlpha = null;

        this.panelHelp0Bot = null;
        this.sprHelp0Bot = null;

        this.panelHelp0Top = null;
        this.sprHelp0Top = null;

        //Bottom Scroll Item
        this.patternScroll = null;
        this.patternScrollGrid = null;

        this.makePatternBtns = null;
        this.btnPatternCamera = null;
        this.btnGallery = null;

        this.myPatternView = null;

        if (this.stencilScrollItemList != null)
        {
            this.stencilScrollItemList.Clear();
            this.stencilScrollItemList = null;
        }

        this.stencilRoomObj = null;
        this.stencilRoom = null;

        if (this.sb != null)
        {
            this.sb.Remove(0, this.sb.Length);
            this.sb = null;
        }

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Chooses atlases by the language code from Utility.GetLanguage. "eng", "chn_gan" and "jpn"
    /// each get their own atlas, and any other code falls back to the default one. The method reads
    /// fields that Awake assigns, which is why Awake calls it last.
    /// </summary>
    private void SetLanguages()
    {
        string strLanguage = Utility.GetLanguage();

        UIAtlas resAtlas = null;
        if (strLanguage == "eng")
        {
            resAtlas = Utility.GetAtlas("AtlasNGUI/AtlasStencilRoomMenu_Eng");
        }
        else if (strLanguage == "chn_gan")
        {
            resAtlas = Utility.GetAtlas("AtlasNGUI/AtlasStencilRoomMenu_Chn_bun");
        }
        else if (strLanguage == "jpn")
        {
            resAtlas = Utility.GetAtlas("AtlasNGUI/AtlasStencilRoomMenu_Jpn");
        }
        else
        {
            resAtlas = Utility.GetAtlas("AtlasNGUI/AtlasStencilRoomMenu");
        }

        // MakePixelPerfect follows each atlas swap so the sprite is resized to its sprite's native
        // size in the new atlas. The sprite size can differ between language atlases.
        Utility.FindGameObject(this.btnPatternCamera, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.btnPatternCamera, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.btnGallery, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.btnGallery, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.tab1_Pattern, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.tab1_Pattern, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.tab1_Pattern, "Checkmark").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.tab1_Pattern, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.tab2_MyPattern, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.tab2_MyPattern, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.tab2_MyPattern, "Checkmark").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.tab2_MyPattern, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.tab3_MakePattern, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.tab3_MakePattern, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.tab3_MakePattern, "Checkmark").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.tab3_MakePattern, "Checkmark").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnCamera, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.btnCamera, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(this.btnAlbum, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.btnAlbum, "Background").GetComponent<UISprite>().MakePixelPerfect();

        //Top Bar
        Utility.FindGameObject(this.topBtnPrev, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.topBtnPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();
        Utility.FindGameObject(this.topBtnNext, "Background").GetComponent<UISprite>().atlas = resAtlas;
        Utility.FindGameObject(this.topBtnNext, "Background").GetComponent<UISprite>().MakePixelPerfect();

        this.sprTitleText.GetComponent<UISprite>().atlas = resAtlas;
        this.sprTitleText.GetComponent<UISprite>().MakePixelPerfect();
        this.sprBar.GetComponent<UISprite>().atlas = resAtlas;
        this.sprBar.GetComponent<UISprite>().MakePixelPerfect();

        // The help overlay sprites use a separate atlas family, picked with the same language
        // mapping as above.
        UIAtlas helpAtlas = null;
        if (strLanguage == "eng")
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Eng");
        }
        else if (strLanguage == "chn_gan")
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Chn_bun");
        }
        else if (strLanguage == "jpn")
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Jpn");
        }
        else
        {
            helpAtlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp");
        }

        this.sprHelp0Bot.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp0Bot.GetComponent<UISprite>().MakePixelPerfect();

        this.sprHelp0Top.GetComponent<UISprite>().atlas = helpAtlas;
        this.sprHelp0Top.GetComponent<UISprite>().MakePixelPerfect();
    }

    /// <summary>
    /// Sets the UI root height, then finds every widget by its name in the hierarchy, so renaming a
    /// child in the prefab breaks the lookup. It also needs a scene object named "StencilRoom" that
    /// carries a StencilRoom component.
    /// </summary>
    private void Awake()
    {
        UIRoot comUIRoot = this.gameObject.GetComponent<UIRoot>();
        comUIRoot.manualHeight = Utility.GetAppFixedManualHeight();

        this.anchorTop = Utility.FindGameObject(this.gameObject, "AnchorTop");

        GameObject panelTopBar = Utility.FindGameObject(this.anchorTop, "PanelTopBar");

        this.topBtnPrev = Utility.FindGameObject(panelTopBar, "TopBtnPrev");
        this.topBtnNext = Utility.FindGameObject(panelTopBar, "TopBtnNext");

        this.sprTitleText = Utility.FindGameObject(panelTopBar, "SprTitleText");
        this.sprBar = Utility.FindGameObject(panelTopBar, "SprBar");

        this.anchorBottom = Utility.FindGameObject(this.gameObject, "AnchorBottom");

        this.panelMenu = Utility.FindGameObject(this.gameObject, "PanelMenu");
        this.tab1_Pattern = Utility.FindGameObject(panelMenu, "Tab1_Pattern");
        this.tab2_MyPattern = Utility.FindGameObject(panelMenu, "Tab2_MyPattern");
        this.tab3_MakePattern = Utility.FindGameObject(panelMenu, "Tab3_MakePattern");

        this.panelCamera = Utility.FindGameObject(this.gameObject, "PanelCamera");
        this.btnCamera = Utility.FindGameObject(panelCamera, "BtnCamera");
        this.btnAlbum = Utility.FindGameObject(panelCamera, "BtnAlbum");

        this.myPatternView = Utility.FindGameObject(this.gameObject, "MyPatternView");

        this.panelHelpAlpha = Utility.FindGameObject(this.gameObject, "PanelHelpAlpha");
        this.panelHelp0Bot = Utility.FindGameObject(this.gameObject, "PanelHelp0Bot");
        this.sprHelp0Bot = Utility.FindGameObject(this.panelHelp0Bot, "SprHelp0");
        this.panelHelp0Top = Utility.FindGameObject(this.gameObject, "PanelHelp0Top");
        this.sprHelp0Top = Utility.FindGameObject(this.panelHelp0Top, "SprHelp0");

        this.patternScroll = Utility.FindGameObject(this.anchorBottom, "PanelPatternScroll");
        this.patternScrollGrid = Utility.FindGameObject(this.patternScroll, "Grid");

        this.makePatternBtns = Utility.FindGameObject(this.anchorBottom, "MakePatternBtns");
        // This "BtnCamera" sits under MakePatternBtns and is a different object from the BtnCamera
        // under PanelCamera. Both are wired to the same camera and album handlers below.
        this.btnPatternCamera = Utility.FindGameObject(this.makePatternBtns, "BtnCamera");
        this.btnGallery = Utility.FindGameObject(this.makePatternBtns, "BtnGallery");

        this.stencilRoomObj = GameObject.Find("StencilRoom");
        this.stencilRoom = stencilRoomObj.GetComponent<StencilRoom>();

        // UIButtonMessage calls functionName on target by name, so each string below must match a
        // method name in this class. Renaming a handler without changing its string breaks that
        // button.
        UIButtonMessage buttonMessage = Utility.FindGameObject(panelHelpAlpha, "Texture").GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "HelpClicked";

        // header
        buttonMessage = this.topBtnPrev.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "PrevButtonClicked";

        buttonMessage = this.topBtnNext.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "NextButtonClicked";

        //Bottom
        buttonMessage = this.btnPatternCamera.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "CameraCameraClicked";

        buttonMessage = this.btnGallery.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "CameraAlbumClicked";

        buttonMessage = this.tab1_Pattern.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "PatternTabClicked";

        buttonMessage = this.tab2_MyPattern.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "MyPatternTabClicked";

        buttonMessage = this.tab3_MakePattern.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "MakePatternTabClicked";

        buttonMessage = Utility.FindGameObject(this.panelCamera, "BtnClose").GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "CameraCloseClicked";

        buttonMessage = this.btnCamera.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "CameraCameraClicked";

        buttonMessage = this.btnAlbum.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "CameraAlbumClicked";

        // This is a second "Tab3_MakePattern" under AnchorBottom, and it is hidden. The
        // tab3_MakePattern field refers to the one under PanelMenu.
        Utility.FindGameObject(this.anchorBottom, "Tab3_MakePattern").SetActive(false);

        // Every optional panel starts hidden. Start then picks the first tab and decides whether
        // the help overlay appears.
        this.makePatternBtns.SetActive(false);

        this.myPatternView.SetActive(false);

        this.panelCamera.SetActive(false);

        this.panelHelpAlpha.SetActive(false);
        this.panelHelp0Bot.SetActive(false);
        this.panelHelp0Top.SetActive(false);

        this.SetLanguages();
    }

    /// <summary>
    /// Selecting the Pattern tab here builds the first scroll list from the selected package's
    /// pattern folder. The help flag is written as 1 before ShowHelp0 runs, so the overlay appears
    /// only on the first visit.
    /// </summary>
    private void Start()
    {
        Utility.FindGameObject(this.myPatternView, "LblText").GetComponent<UILabel>().text = StringText.Get(StringId.Str_NoMyPattern);

        this.TabMenuSelected = TabMenu.Pattern;

        int isHelpShoewn = PlayerPrefs.GetInt("stencil_help_0", 0);
        if (isHelpShoewn == 0)
        {
            PlayerPrefs.SetInt("stencil_help_0", 1);
            this.ShowHelp0();
        }
    }

    /// <summary>
    /// Escape is handled in a set order. It is ignored while loading or progressing; otherwise it
    /// closes an open popup first, then an open camera panel, and only then leaves the screen as
    /// the back button does.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing())
            {
                return;
            }

            if (AppManager.Instance.IsPopup())
            {
                AppManager.Instance.RemovePopup();
                return;
            }

            if (this.panelCamera.activeSelf)
            {
                CameraCloseClicked();
            }
            else
            {
                this.PrevButtonClicked();
            }
        }
    }

    /// <summary>
    /// Handles the CMD102 reply. The strings "-1" and "0" mean disconnected and unknown error;
    /// anything else is parsed as JSON with CMD102.ruby and CMD102.result. The ruby count is stored
    /// whatever the result is.
    /// </summary>
    private void CMD102CallBackBuyLifePackage(string strJSON)
    {
        if (strJSON == "-1")
        {
            Debug.Log("CMD102CallBack : strJSON = -1");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD102CallBack : strJSON = 0");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
            JsonData jsonResp = JsonMapper.ToObject(strJSON);
            AppManager.Instance.userInfo.ruby = int.Parse(jsonResp["CMD102"]["ruby"].ToString());

            int result = int.Parse(jsonResp["CMD102"]["result"].ToString());

            // On result 1 the loading indicator stays up while CMD004 runs, and
            // CMD004CallBackRefreshPackage hides it. Any other result hides it here and offers the
            // ruby-charge popup.
            if (result == 1)
            {
                NetworkManager.Request("CMD004", string.Empty, false, this.gameObject, "CMD004CallBackRefreshPackage");

                if (Globals.USE_PARTY_TRACK)
                {
                    Partytrack.sendEvent(Globals.PT_TRK_EVENT_BUYPACKAGE);
                }
            }
            else
            {
                AppManager.Instance.HideLoading();

                Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_RubyLacked, MsgType.Select);
            }
        }
    }

    /// <summary>
    /// Handles the CMD004 reply. It copies server fields onto the local PackageItem with the same
    /// code and then recomputes each package's lock flag.
    /// </summary>
    private void CMD004CallBackRefreshPackage(string strJSON)
    {
        if (strJSON == "-1")
        {
            Debug.Log("CMD004CallBack : strJSON = -1");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD004CallBack : strJSON = 0");
            AppManager.Instance.HideLoading();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
            JsonData jsonResp = JsonMapper.ToObject(strJSON);
            // This re-parsed copy is used only for its Count, and the fields are read from
            // jsonResp. Entries whose code matches no local item are skipped, and the inner break
            // stops at the first item with a matching code.
            JsonData jsonRespCMD004 = JsonMapper.ToObject(jsonResp["CMD004"].ToJson());

            for (int i = 0; i < jsonRespCMD004.Count; i++)
            {
                foreach (PackageItem item in AppManager.Instance.packageItems)
                {
                    if (item.code == jsonResp["CMD004"][i]["code"].ToString())
                    {
                        item.name = jsonResp["CMD004"][i]["name"].ToString();
                        item.type = jsonResp["CMD004"][i]["type"].ToString();

                        item.isState = int.Parse(jsonResp["CMD004"][i]["status"].ToString());
                        item.isBuy = int.Parse(jsonResp["CMD004"][i]["is_buy"].ToString());

                        item.rubyPrice = int.Parse(jsonResp["CMD004"][i]["ruby"].ToString());
                        item.cashPrice = int.Parse(jsonResp["CMD004"][i]["price"].ToString());
                        item.sale = int.Parse(jsonResp["CMD004"][i]["sale"].ToString());

                        item.iconUrl = jsonResp["CMD004"][i]["icon_url"].ToString();
                        item.thumbUrl = jsonResp["CMD004"][i]["thumb_url"].ToString();
                        item.previewUrl = jsonResp["CMD004"][i]["sshot_url"].ToString();
                        item.zipUrl = jsonResp["CMD004"][i]["package_url"].ToString();
                        item.zipCompSize = int.Parse(jsonResp["CMD004"][i]["zip_size"].ToString());
                        item.zipDeCompSize = int.Parse(jsonResp["CMD004"][i]["uncompress_size"].ToString());

                        break;
                    }
                }
            }

            // Both branches of the Directory.Exists test apply the same rule: a package is
            // unlocked when isBuy is 1 or isState is 3, and locked otherwise. For example, isBuy 0
            // with isState 2 gives isLock true.
            for (int i = 0; i < AppManager.Instance.packageItems.Count; i++)
            {
                if (Directory.Exists(Globals.itemPath + AppManager.Instance.packageItems[i].code))
                {
                    if (AppManager.Instance.packageItems[i].isBuy == 1)
                    {
                        AppManager.Instance.packageItems[i].isLock = false;
                    }
                    else
                    {
                        if (AppManager.Instance.packageItems[i].isState == 3)
                        {
                            AppManager.Instance.packageItems[i].isLock = false;
                        }
                        else
                        {
                            AppManager.Instance.packageItems[i].isLock = true;
                        }
                    }
                }
                else
                {
                    if (AppManager.Instance.packageItems[i].isBuy == 1)
                    {
                        AppManager.Instance.packageItems[i].isLock = false;
                    }
                    else
                    {
                        if (AppManager.Instance.packageItems[i].isState == 3)
                        {
                            AppManager.Instance.packageItems[i].isLock = false;
                        }
                        else
                        {
                            AppManager.Instance.packageItems[i].isLock = true;
                        }
                    }
                }
            }

            AppManager.Instance.HideLoading();

            // The success message takes the selected package's name as its replacement text.
            // Confirming it is handled in PopupBtnClicked, which rebuilds the current tab with the
            // new lock state.
            string[] replaceStrings = new string[1];
            PackageItem selectedPackageItem = AppManager.Instance.GetPackageItemToCode(AppManager.Instance.packageSelected);
            replaceStrings[0] = selectedPackageItem.name;

            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_BuyedLifePackage, MsgType.Alert, replaceStrings);
        }
    }

    /// <summary>
    /// Handles the CMD105 reply with the same "-1" and "0" sentinels. It pairs with ShowProgressing
    /// in PopupBtnClicked, so failures hide the progress indicator rather than the loading one. On
    /// success this method starts MakeMaskedStencil and does not hide the progress indicator
    /// itself.
    /// </summary>
    private void CMD105CallBackBuyMyPatternUsed(string strJSON)
    {
        if (strJSON == "-1")
        {
            Debug.Log("CMD105CallBack : strJSON = -1");
            AppManager.Instance.HideProgressing();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD105CallBack : strJSON = 0");
            AppManager.Instance.HideProgressing();
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
            JsonData jsonResp = JsonMapper.ToObject(strJSON);
            AppManager.Instance.userInfo.ruby = int.Parse(jsonResp["CMD105"]["ruby"].ToString());

            int result = int.Parse(jsonResp["CMD105"]["result"].ToString());

            if (result == 1)
            {
                StartCoroutine(stencilRoom.MakeMaskedStencil());

                if (Globals.USE_PARTY_TRACK)
                {
                    Partytrack.sendEvent(Globals.PT_TRK_EVENT_MAKEPATTERN);
                }
            }
            else
            {
                AppManager.Instance.HideProgressing();

                Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_RubyLacked, MsgType.Select);
            }
        }
    }

    /// <summary>
    /// Every assignment, including the same value again, clears the scroll items and rebuilds them.
    /// The tab click handlers skip same-value assignments, while PopupBtnClicked and
    /// DeletingMyPattern reassign on purpose to refresh the list.
    /// </summary>
    public TabMenu TabMenuSelected
    {
        get
        {
            return this.mTabMenuSelected;
        }
        set
        {
            this.mTabMenuSelected = value;

            this.ClearTabMenuScrollItem();

            switch (mTabMenuSelected)
            {
                case TabMenu.Pattern:
                    this.makePatternBtns.SetActive(false);
                    this.myPatternView.SetActive(false);

                    // For a package code P the folder is itemPath + P + "/" + strPattern + "/".
                    // InitPatternScrollItem decides whether the empty-list view shows.
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Globals.itemPath);
                    this.sb.Append(AppManager.Instance.packageSelected);
                    this.sb.Append("/");
                    this.sb.Append(Globals.strPattern);
                    this.sb.Append("/");
                    this.InitPatternScrollItem(this.sb.ToString());
                    break;
                case TabMenu.MyPattern:
                    this.makePatternBtns.SetActive(false);

                    this.sb.Remove(0, this.sb.Length);
                    // MyPattern lists the patternPath + strMyPattern folder. InitPatternScrollItem
                    // also adds its make-pattern entry for this tab.
                    this.sb.Append(Globals.patternPath);
                    this.sb.Append(Globals.strMyPattern);
                    this.sb.Append("/");
                    this.InitPatternScrollItem(this.sb.ToString());
                    break;
                // MakePattern only shows the camera and gallery buttons. Its scroll list stays
                // empty after the clear above, and myPatternView keeps whatever state it had.
                case TabMenu.MakePattern:
                    this.makePatternBtns.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the scroll items for one folder. Directory.GetFiles throws when itemFilePath does not
    /// exist, so the folder must be present. Lock state comes from the selected package, and isLock
    /// is consulted only when isBuy is 0.
    /// </summary>
    private void InitPatternScrollItem(string itemFilePath)
    {
        PackageItem packageItem = AppManager.Instance.GetPackageItemToCode(AppManager.Instance.packageSelected);

        bool isLocked = false;
        if (packageItem.isBuy == 0)
        {
            isLocked = packageItem.isLock;
        }

        // MakePattern
        if (this.TabMenuSelected == TabMenu.MyPattern)
        {
            GameObject scrollItemObj = (GameObject)UnityEngine.Object.Instantiate(
                                                                        Utility.GetPrefab("StencilScrollItem"),
                                                                        new Vector3(0f, 0f, 0f),
                                                                        Quaternion.identity);

            scrollItemObj.transform.parent = this.patternScrollGrid.transform;
            scrollItemObj.transform.localScale = Vector3.one;
            scrollItemObj.name = Convert.ToString(999);
            scrollItemObj.GetComponent<StencilScrollItem>().targetObject = this.gameObject;
            if (Utility.GetLanguage() == "eng")
            {
                scrollItemObj.GetComponent<StencilScrollItem>().SetStencilItem("pettern_make_1_eng");
            }
            else if (Utility.GetLanguage() == "chn_gan")
            {
                scrollItemObj.GetComponent<StencilScrollItem>().SetStencilItem("pettern_make_1_chn_bun");
            }
            else if (Utility.GetLanguage() == "jpn")
            {
                scrollItemObj.GetComponent<StencilScrollItem>().SetStencilItem("pettern_make_1_jpn");
            }
            else
            {
                scrollItemObj.GetComponent<StencilScrollItem>().SetStencilItem("pettern_make_1");
            }
            scrollItemObj.GetComponent<StencilScrollItem>().Locked = false;
            scrollItemObj.GetComponent<StencilScrollItem>().NewFeatured = false;
            scrollItemObj.GetComponent<StencilScrollItem>().Deleted = false;

            this.stencilScrollItemList.Add(scrollItemObj);
        }

        string[] tempPatFiles = null;

        string[] resultPatFiles = Directory.GetFiles(itemFilePath);
        string[] myPatFiles = null;

        // Files from the patternPath + strPattern folder, when that folder exists, are appended
        // after those of itemFilePath. Both sets then go through the same sorting and filtering.
        this.sb.Remove(0, this.sb.Length);
        this.sb.Append(Globals.patternPath);
        this.sb.Append(Globals.strPattern);
        this.sb.Append("/");
        if (Directory.Exists(this.sb.ToString()))
        {
            myPatFiles = Directory.GetFiles(this.sb.ToString());
        }

        if (myPatFiles != null)
        {
            tempPatFiles = new string[resultPatFiles.Length + myPatFiles.Length];

            int k = 0;
            for (int j = 0; j < resultPatFiles.Length; j++)
            {
                tempPatFiles[k++] = resultPatFiles[j];
            }
            for (int j = 0; j < myPatFiles.Length; j++)
            {
                tempPatFiles[k++] = myPatFiles[j];
            }
        }
        else
        {
            tempPatFiles = Directory.GetFiles(itemFilePath);
        }

        string[] scrollPatFiles = tempPatFiles;

        if (scrollPatFiles != null && scrollPatFiles.Length > 0)
        {
            // SortedList orders entries by key, and the key here is the full path. The stored
            // write times do not affect the order, and the loop walks the list from the last key
            // to the first.
            Hashtable hashT = new Hashtable();

            foreach (string fileItem in scrollPatFiles)
            {
                hashT.Add(fileItem, Directory.GetLastWriteTime(fileItem));
            }
            SortedList list = new SortedList(hashT);

            int index = 0;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                string[] splitTemp = list.GetKey(i).ToString().Split('/');
                string filename = splitTemp[splitTemp.Length - 1];

                // Only names whose second dot-separated part is "png" become items. For example,
                // "a.png" and "a.png.bak" qualify, but "a.b.png" gives "b" and is skipped. Skipped
                // files do not advance index.
                splitTemp = filename.Split('.');

                if (splitTemp.Length > 1 && splitTemp[1] == "png")
                {
                    GameObject scrollItemObj = (GameObject)UnityEngine.Object.Instantiate(
                                                                        Utility.GetPrefab("StencilScrollItem"),
                                                                        new Vector3(0f, 0f, 0f),
                                                                        Quaternion.identity);

                    scrollItemObj.transform.parent = this.patternScrollGrid.transform;
                    scrollItemObj.transform.localScale = Vector3.one;
                    // The item is named by its display index, as a string. The click and delete
                    // handlers parse this name back to an int, and it is unique within one
                    // rebuild.
                    scrollItemObj.name = Convert.ToString(index);
                    scrollItemObj.GetComponent<StencilScrollItem>().targetObject = this.gameObject;

                    DItem designItem = DItem.CreateItem(list.GetKey(i).ToString());
                    scrollItemObj.GetComponent<StencilScrollItem>().SetStencilPattern(designItem);

                    // For a locked package, the first four displayed patterns (index 0 to 3) stay
                    // free and index 4 onward is locked. For example, six PNGs give two locked
                    // items.
                    if (isLocked)
                    {
                        if (index > 3)
                        {
                            scrollItemObj.GetComponent<StencilScrollItem>().Locked = true;
                        }
                        else
                        {
                            scrollItemObj.GetComponent<StencilScrollItem>().Locked = false;
                        }
                    }
                    else
                    {
                        scrollItemObj.GetComponent<StencilScrollItem>().Locked = false;
                    }

                    scrollItemObj.GetComponent<StencilScrollItem>().NewFeatured = false;

                    // Only MyPattern items are marked Deleted = true.
                    // StencilPatternScrollItemDeleteClicked is the handler that removes their
                    // files.
                    if (this.TabMenuSelected == TabMenu.MyPattern)
                    {
                        scrollItemObj.GetComponent<StencilScrollItem>().Deleted = true;
                    }
                    else
                    {
                        scrollItemObj.GetComponent<StencilScrollItem>().Deleted = false;
                    }
                    this.stencilScrollItemList.Add(scrollItemObj);

                    index++;
                }
            }

            // The empty-list view shows when no PNG produced an item. The "999" entry is not
            // counted in index, so MyPattern with no saved files still shows it.
            if (index > 0)
            {
                this.myPatternView.SetActive(false);
            }
            else
            {
                this.myPatternView.SetActive(true);
            }
        }
        else
        {
            this.myPatternView.SetActive(true);
        }

        //scroll reset
        patternScrollGrid.GetComponent<UIGrid>().Reposition();
        this.patternScroll.GetComponent<UIPanel>().Refresh();
    }

    /// <summary>
    /// DestroyImmediate removes old items from the grid at once. With a deferred Destroy they would
    /// still be children when Reposition runs in the same frame.
    /// </summary>
    private void ClearTabMenuScrollItem()
    {
        foreach (GameObject item in this.stencilScrollItemList)
        {
            UnityEngine.Object.DestroyImmediate(item);
        }
        this.stencilScrollItemList.Clear();
    }

    /// <summary>
    /// A saved stencil pattern that is still selected is copied into savedDesignItem before the
    /// Designer scene loads, and prevSceneMode is reset to None.
    /// </summary>
    private void PrevButtonClicked()
    {
        if (AppManager.Instance.stencilSelectedItem != null)
        {
            if (AppManager.Instance.stencilSelectedItem.isSavedStencilPattern == true)
            {
                AppManager.Instance.savedDesignItem.Add(DItem.CreateItem(AppManager.Instance.stencilSelectedItem));
            }
        }

        AppManager.Instance.prevSceneMode = Globals.SceneMode.None;

        Application.LoadLevel("Designer");
    }

    /// <summary>
    /// Nothing happens until StencilRoom reports a pattern update. A pattern taken from MyPattern
    /// costs rubies: fewer than 5 (for example 4) shows Msg_MyPatternUsed, whose confirm opens
    /// ChargeRuby, and 5 or more shows Msg_MyPatternUsedSelect, whose confirm sends CMD105.
    /// </summary>
    private void NextButtonClicked()
    {
        if (this.stencilRoom.patternUpdated == true)
        {
            if (this.myPatternUsed == true)
            {
                if (AppManager.Instance.userInfo.ruby < 5)
                {
                    Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_MyPatternUsed, MsgType.Select);
                }
                else
                {
                    Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_MyPatternUsedSelect, MsgType.Select);
                }
            }
            else
            {
                StartCoroutine(stencilRoom.MakeMaskedStencil());
            }
        }
        else
        {
            Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_PatternNotSelected, MsgType.Alert);
        }
    }

    /// <summary>
    /// Opened from the "999" scroll entry. The camera panel appears with a short punch-scale
    /// animation.
    /// </summary>
    private void MyPatternMakeClicked()
    {
        this.panelCamera.SetActive(true);
        iTween.PunchScale(this.panelCamera, new Vector3(-0.2f, -0.2f, -0.2f), 0.5f);
    }

    private void CameraCloseClicked()
    {
        this.panelCamera.SetActive(false);
    }

    /// <summary>
    /// Closes the panel and frees unused assets and memory before handing control to
    /// AndroidInterface.OnTakePattern.
    /// </summary>
    private void CameraCameraClicked()
    {
        CameraCloseClicked();

        Resources.UnloadUnusedAssets();
        GC.Collect();

        AndroidInterface.Instance.OnTakePattern();
    }

    /// <summary>
    /// Follows the same order as the camera path, but calls AndroidInterface.OnSelectPattern.
    /// </summary>
    private void CameraAlbumClicked()
    {
        CameraCloseClicked();

        Resources.UnloadUnusedAssets();
        GC.Collect();

        AndroidInterface.Instance.OnSelectPattern();
    }

    /// <summary>
    /// This check and the ones in the next two handlers keep a second click on the current tab from
    /// destroying and rebuilding its items.
    /// </summary>
    private void PatternTabClicked()
    {
        if (this.TabMenuSelected != TabMenu.Pattern)
        {
            this.TabMenuSelected = TabMenu.Pattern;
        }
    }

    private void MyPatternTabClicked()
    {
        if (this.TabMenuSelected != TabMenu.MyPattern)
        {
            this.TabMenuSelected = TabMenu.MyPattern;
        }
    }

    private void MakePatternTabClicked()
    {
        if (this.TabMenuSelected != TabMenu.MakePattern)
        {
            this.TabMenuSelected = TabMenu.MakePattern;
        }
    }

    /// <summary>
    /// The sender's name holds its display index, or "999" for the make-pattern entry. A locked
    /// item opens a purchase popup filled with the package name and its formatted ruby price. An
    /// unlocked item passes its design to StencilRoom and records whether it came from MyPattern.
    /// </summary>
    private void StencilPatternScrollItemClicked(GameObject sender)
    {
        int clickedItemIdx = Int32.Parse(sender.name);

        if (clickedItemIdx == 999)
        {
            // click MakePattern
            MyPatternMakeClicked();
        }
        else
        {
            if (sender.GetComponent<StencilScrollItem>().Locked == true)
            {
                string[] replaceStrings = new string[2];
                PackageItem selectedPackageItem = AppManager.Instance.GetPackageItemToCode(AppManager.Instance.packageSelected);
                replaceStrings[0] = selectedPackageItem.name;
                replaceStrings[1] = Utility.GetMoneyFormatString(selectedPackageItem.rubyPrice);

                Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_BuyLifePackage, MsgType.Select, replaceStrings);
            }
            else
            {
                this.stencilRoomObj.GetComponent<StencilRoom>().AddPatternTexture(sender.GetComponent<StencilScrollItem>().designItem);
                if (this.TabMenuSelected == TabMenu.MyPattern)
                {
                    this.myPatternUsed = true;
                }
                else
                {
                    this.myPatternUsed = false;
                }
            }
        }
    }

    /// <summary>
    /// Looks up the first listed item whose name parses to the same index as the sender. It then
    /// deletes that item's file, built as itemPath + itemName, in a coroutine.
    /// </summary>
    private void StencilPatternScrollItemDeleteClicked(GameObject sender)
    {
        int clickedItemIdx = Int32.Parse(sender.name);

        if (clickedItemIdx != 999)
        {
            foreach (GameObject item in this.stencilScrollItemList)
            {
                if (clickedItemIdx == Int32.Parse(item.name))
                {
                    DItem clickedDesignItem = item.GetComponent<StencilScrollItem>().designItem;
                    StartCoroutine(DeletingMyPattern(clickedDesignItem.itemPath + clickedDesignItem.itemName));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// When the file is missing, nothing is deleted and the list rebuilds immediately. Otherwise
    /// the rebuild waits one frame after File.Delete. Reassigning MyPattern rebuilds the list
    /// either way.
    /// </summary>
    IEnumerator DeletingMyPattern(string _filepath)
    {
        if (File.Exists(_filepath))
        {
            // if file exist remove it
            File.Delete(_filepath);
            yield return null;
        }

        this.TabMenuSelected = TabMenu.MyPattern;
    }

    /// <summary>
    /// The dimming layer and both help panels are shown together. HelpClicked, wired to the dimming
    /// layer's texture, hides them again.
    /// </summary>
    public void ShowHelp0()
    {
        this.panelHelpAlpha.SetActive(true);

        this.panelHelp0Bot.SetActive(true);
        this.panelHelp0Top.SetActive(true);
    }

    public void HideHelp()
    {
        this.panelHelpAlpha.SetActive(false);

        this.panelHelp0Bot.SetActive(false);
        this.panelHelp0Top.SetActive(false);
    }

    public void HelpClicked()
    {
        this.HideHelp();
    }

    /// <summary>
    /// Each popup button's parent carries the PopupManager whose msgId says which popup answered.
    /// Tag "0" is treated as the confirm button, and any other tag only closes the popup. The
    /// popup's UI root is destroyed after every reply, including unhandled message ids.
    /// </summary>
    private void PopupBtnClicked(GameObject sender)
    {
        GameObject sendParent = sender.transform.parent.gameObject;
        PopupManager popupManager = sendParent.GetComponent<PopupManager>();

        switch (popupManager.msgId)
        {
            case MsgId.Msg_BuyLifePackage:
                if (sender.tag == "0")
                {
                    AppManager.Instance.ShowLoading();
                    JSONObject jsonReq = new JSONObject();

                    jsonReq.AddField("code", AppManager.Instance.packageSelected);

                    NetworkManager.Request("CMD102", jsonReq.ToString(), false, this.gameObject, "CMD102CallBackBuyLifePackage");
                }
                break;
            case MsgId.Msg_RubyLacked:
                if (sender.tag == "0")
                {
                    // This menu is hidden and ChargeRuby receives it as parentView.
                    // Msg_MyPatternUsed below follows the same path.
                    this.gameObject.SetActive(false);

                    GameObject chargeRubyObj = (GameObject)UnityEngine.Object.Instantiate(
                                                                            Utility.GetPrefab("ChargeRuby"),
                                                                            new Vector3(0f, 0f, 0f),
                                                                            Quaternion.identity);

                    chargeRubyObj.name = "ChargeRuby";
                    chargeRubyObj.GetComponent<ChargeRuby>().parentView = this.gameObject;
                }
                break;
            case MsgId.Msg_BuyedLifePackage:
                if (sender.tag == "0")
                {
                    // Assigning the current tab to itself runs the setter, rebuilding the items
                    // with the lock flags that CMD004 updated.
                    this.TabMenuSelected = this.TabMenuSelected;
                }
                break;
            case MsgId.Msg_MyPatternUsed:
                if (sender.tag == "0")
                {
                    this.gameObject.SetActive(false);

                    GameObject chargeRubyObj = (GameObject)UnityEngine.Object.Instantiate(
                                                                            Utility.GetPrefab("ChargeRuby"),
                                                                            new Vector3(0f, 0f, 0f),
                                                                            Quaternion.identity);

                    chargeRubyObj.name = "ChargeRuby";
                    chargeRubyObj.GetComponent<ChargeRuby>().parentView = this.gameObject;
                }
                break;
            case MsgId.Msg_MyPatternUsedSelect:
                if (sender.tag == "0")
                {
                    // The progress indicator raised here is hidden by
                    // CMD105CallBackBuyMyPatternUsed on failure. The request sends type "1".
                    AppManager.Instance.ShowProgressing();
                    JSONObject jsonReq = new JSONObject();

                    jsonReq.AddField("type", "1");

                    NetworkManager.Request("CMD105", jsonReq.ToString(), false, this.gameObject, "CMD105CallBackBuyMyPatternUsed");
                }
                break;

            default:
                break;
        }

        UnityEngine.Object.Destroy(popupManager.uiRoot);
    }
}
