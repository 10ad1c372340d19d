/*
 * Runs the app's first screen as three views: a title and loading screen, a scrolling package list
 * and an avatar picker. Assigning the CurDisplay property switches between them and starts each
 * view's work. A fresh launch sends CMD001; its callback either downloads and extracts the default
 * package or requests the package list with CMD004, which fills AppManager.Instance.packageItems
 * and builds the list. A watchdog in LateUpdate raises a network error if start-up stalls, and
 * every callback and progress handler resets it. Clicking a character loads eye-animation frames,
 * Update plays them, and the designer scene is loaded; popup buttons come back through
 * PopupBtnClicked.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class IntroMenu : MonoBehaviour
{
	/// <summary>
	/// Set only when the start-up watchdog in LateUpdate fires; PopupBtnClicked then quits the
	/// application on the error popups instead of calling AppExistProcess.
	/// </summary>
	private bool isStartError;
	/// <summary>
	/// Seconds counted by LateUpdate while Globals.isStartLoading is false. Network callbacks and
	/// download and extract progress set it back to zero, so only a stall with no activity reaches
	/// the limit.
	/// </summary>
	private float startTime;
	/// <summary>
	/// Watchdog limit in seconds: 20 seconds with no reset of startTime shows the network error
	/// popup once.
	/// </summary>
	private float START_TIME_LIMIT = 20f;
	
	//-- title
	private GameObject title;
	private GameObject panelTitle;
	private GameObject sprTitle;
	private UILabel lblLoading;
	private UILabel lblText;
	private GameObject progressLoading;
	
	//-- package
	private GameObject package;
	private GameObject panelPackage;
	private GameObject sprPackageTitle;
	private GameObject btnGallery;
	private GameObject btnShop;
	private GameObject btnProfile;
	private GameObject btnSetting;
	private GameObject btnMyAlbum;
	private GameObject btnRuby;
	private GameObject panelPackageScroll;
	private GameObject gridPackageScroll;
	/// <summary>
	/// When true, DownloadDefaultPackage ignores the server URL and reads a base zip bundled in the
	/// app. Its extraction then goes through ExtractInsetDefaultPackageProgress, which adds a
	/// language zip on top.
	/// </summary>
	private bool IS_INSET_DEFAULT_PACKAGE = true;
	
	//-- avatar
	private GameObject avatar;
	private GameObject panelAvatar;
	private GameObject texBg;
	private GameObject texLogo;
	private GameObject texCharacter1;
	private GameObject texCharacter2;
	private GameObject panelToHome;
	private GameObject btnToHome;
	private GameObject sprTouch1;
	private GameObject sprTouch2;
	private GameObject sprAvatarSelectAni;
	private GameObject texEyeAni;
	/// <summary>
	/// Eye-animation frames for the selected character, in the order AvatarSFXEnded loaded them;
	/// index i pairs with avatarAniPosList[i].
	/// </summary>
	private List<Texture2D> avatarAniList = new List<Texture2D>();
	/// <summary>
	/// Offset of each frame from the character texture's top-left corner, read from the last two
	/// underscore tokens of the frame's file name.
	/// </summary>
	private List<Vector2> avatarAniPosList = new List<Vector2>();
	/// <summary>
	/// True while Update is playing the eye frames; TopPrevBtnClicked ignores the back button while
	/// it is set.
	/// </summary>
	private bool isEyeAnimation;
	/// <summary>
	/// Current frame, running from 0 up to the last frame and back down; the animation ends when it
	/// drops below zero.
	/// </summary>
	private int eyeAnimationIndex;
	/// <summary>
	/// Direction of the eye animation: 0 counts up, 1 counts down.
	/// </summary>
	private int eyeAnimationPingPong;
	/// <summary>
	/// Gift amount from CMD001; InitPackageList shows it in a popup once and then sets it to zero.
	/// </summary>
	private int giftRuby;
	/// <summary>
	/// Attendance reward from CMD001; CMD004CallBack shows it once and then sets it to zero.
	/// </summary>
	private int attend_reward = 0;
	
    //-- common
    private DisplayState _curDisplay;
    /// <summary>
    /// Shared timer: the eye animation uses it for 0.1-second frame steps and the touch hints use
    /// it for a 5-second timeout. Setting CurDisplay to Avatar and calling StartEyeAnimation reset
    /// it.
    /// </summary>
    private float animationTime;
    /// <summary>
    /// Scratch reference reused while wiring each button's target and handler name.
    /// </summary>
    private UIButtonMessage btnMsg;
    /// <summary>
    /// Index of the row last clicked, kept so the confirm button of the Msg_PackageUpdate popup can
    /// open the same package.
    /// </summary>
    private int packageIndex;
    /// <summary>
    /// Reused builder for percentage labels, paths and the gallery argument; each use clears it
    /// first.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
    
    /// <summary>
    /// Rows built by InitPackageList, in the same order as AppManager.Instance.packageItems;
    /// UpdatePackageBuyState relies on that match index by index.
    /// </summary>
    private List<GameObject> packageList = new List<GameObject>();
    
    // Invite
    private GameObject panelInvite;
    private GameObject btnInvite;
    
	//-- Init
    void SetLanguages()
    {
        // Picks the package atlas by language code, using the default atlas for any code not
        // listed. It assigns the atlas to the title sprites and every menu button image.
        // MakePixelPerfect after each swap resizes the sprite to its size in the new atlas. Awake
        // calls this last, after every referenced object has been found.
        string language = Utility.GetLanguage();
        Debug.Log ("Language = " + language);
        UIAtlas uiAtlasPackage = null;
        if (language == "eng")		uiAtlasPackage = Utility.GetAtlas("AtlasNGUI/AtlasPackage_Eng");
        else if (language == "chn_gan")	uiAtlasPackage = Utility.GetAtlas("AtlasNGUI/AtlasPackage_Chn_bun");
        else if (language == "jpn")	uiAtlasPackage = Utility.GetAtlas("AtlasNGUI/AtlasPackage_Jpn");
        else                        uiAtlasPackage = Utility.GetAtlas("AtlasNGUI/AtlasPackage");
        
        sprPackageTitle.GetComponent<UISprite>().atlas = uiAtlasPackage;
        sprPackageTitle.GetComponent<UISprite>().MakePixelPerfect();
        
        Utility.FindGameObject(btnGallery, "Background").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnGallery, "Background").GetComponent<UISprite>().MakePixelPerfect();
        
        Utility.FindGameObject(btnShop, "Background").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnShop, "Background").GetComponent<UISprite>().MakePixelPerfect();
        
        Utility.FindGameObject(btnProfile, "Background").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnProfile, "Background").GetComponent<UISprite>().MakePixelPerfect();
        
        Utility.FindGameObject(btnSetting, "Background").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnSetting, "Background").GetComponent<UISprite>().MakePixelPerfect();
        
        Utility.FindGameObject(btnMyAlbum, "Background").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnMyAlbum, "Background").GetComponent<UISprite>().MakePixelPerfect();
        
        Utility.FindGameObject(btnRuby, "Background").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnRuby, "Background").GetComponent<UISprite>().MakePixelPerfect();
        
        Utility.FindGameObject(btnToHome, "Background").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnToHome, "Background").GetComponent<UISprite>().MakePixelPerfect();
        
        // The invite button's image child is named "Sprite", not "Background" as on the other
        // buttons.
        Utility.FindGameObject(btnInvite, "Sprite").GetComponent<UISprite>().atlas = uiAtlasPackage;
        Utility.FindGameObject(btnInvite, "Sprite").GetComponent<UISprite>().MakePixelPerfect();
        
        sprTitle.GetComponent<UISprite>().atlas = uiAtlasPackage;
        sprTitle.GetComponent<UISprite>().MakePixelPerfect();
    }
    
    void Awake()
    {  
    	// Maps the device language to the two-letter code kept in Globals.LANGUAGE. Both Chinese
    	// variants become "ZN" and any other code becomes "KO". CMD001CallBack uses "KO" to decide
    	// whether to create the plugin objects.
    	if(Utility.GetLanguage() == "eng")				Globals.LANGUAGE = "EN";	    	
		else if ( Utility.GetLanguage() == "chn_bun" )	Globals.LANGUAGE = "ZN";
		else if ( Utility.GetLanguage() == "chn_gan" )	Globals.LANGUAGE = "ZN";
		else if ( Utility.GetLanguage() == "jpn" )		Globals.LANGUAGE = "JP";
        else											Globals.LANGUAGE = "KO";
    
    	// The UI root height comes from Utility, so layout positions below are in that fixed
    	// virtual height.
    	UIRoot uiRoot = gameObject.GetComponent<UIRoot>();
    	uiRoot.manualHeight = Utility.GetAppFixedManualHeight();
    	
        title = Utility.FindGameObject(gameObject, "Title");
        panelTitle = Utility.FindGameObject(title, "PanelTitle");
        sprTitle = Utility.FindGameObject(panelTitle, "SprTitle");
        progressLoading = Utility.FindGameObject(panelTitle, "ProgressLoading");
        lblLoading = Utility.FindGameObject(panelTitle, "LblLoading").GetComponent<UILabel>();
        lblText = Utility.FindGameObject(panelTitle, "LblText").GetComponent<UILabel>();

        package = Utility.FindGameObject(gameObject, "Package");
        panelPackage = Utility.FindGameObject(package, "PanelPackage");
        btnGallery = Utility.FindGameObject(panelPackage, "BtnGallery");
        btnShop = Utility.FindGameObject(panelPackage, "BtnShop");
        btnProfile = Utility.FindGameObject(panelPackage, "BtnProfile");
        btnSetting = Utility.FindGameObject(panelPackage, "BtnSetting");
        btnMyAlbum = Utility.FindGameObject(panelPackage, "BtnMyAlbum");
        btnRuby = Utility.FindGameObject(panelPackage, "BtnRuby");
        sprPackageTitle = Utility.FindGameObject(panelPackage, "SprTitle");
        panelPackageScroll = Utility.FindGameObject(package, "PanelPackageScroll");
        gridPackageScroll = Utility.FindGameObject(panelPackageScroll, "Grid");

        // UIButtonMessage calls functionName on target by name, so each string here must match a
        // handler method below exactly.
        btnMsg = btnGallery.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "GalleryBtnClicked";
        btnMsg = btnShop.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "ShopBtnClicked";
        btnMsg = btnProfile.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "ProfileBtnClicked";
        btnMsg = btnSetting.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "SettingBtnClicked";
        btnMsg = btnMyAlbum.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "MyAlbumBtnClicked";
        btnMsg = btnRuby.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "RubyBtnClicked";

        avatar = Utility.FindGameObject(gameObject, "Avatar");
        panelAvatar = Utility.FindGameObject(avatar, "PanelAvatar");
        texBg = Utility.FindGameObject(panelAvatar, "TexBg");
        texLogo = Utility.FindGameObject(panelAvatar, "TexLogo");
        texCharacter1 = Utility.FindGameObject(panelAvatar, "TexCharacter1");
        texCharacter2 = Utility.FindGameObject(panelAvatar, "TexCharacter2");
        sprTouch1 = Utility.FindGameObject(panelAvatar, "SprTouch1");
        sprTouch2 = Utility.FindGameObject(panelAvatar, "SprTouch2");
        sprAvatarSelectAni = Utility.FindGameObject(panelAvatar, "SprAni");
        texEyeAni = Utility.FindGameObject(panelAvatar, "TexEyeAni");
        // Both characters share one handler; the sender's tag ("0" or "1") tells AvatarSFXEnded
        // which character was picked.
        btnMsg = texCharacter1.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "AvatarClicked";
        btnMsg = texCharacter2.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "AvatarClicked";

        panelToHome = Utility.FindGameObject(avatar, "PanelToHome");
        btnToHome = Utility.FindGameObject(panelToHome, "BtnToHome");
        btnMsg = btnToHome.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "TopPrevBtnClicked";
        
        // Invite
        panelInvite = Utility.FindGameObject(gameObject, "PanelInvite");
        btnInvite = Utility.FindGameObject(panelInvite, "BtnInvite");
        btnMsg = btnInvite.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "InviteBtnClicked";
        
        // The progress bar and both animation objects start hidden; download progress and the eye
        // animation turn them on when needed.
        progressLoading.SetActive(false);
        sprAvatarSelectAni.SetActive(false);
        texEyeAni.SetActive(false);
        
        SetLanguages();
        
        // The watchdog starts counting from zero when the scene loads.
        startTime = 0f;
    }
    
    void Start()
    {    		
    	// Loads the saved sound setting, then starts or stops the title music to match it.
    	AppManager.Instance.isSound = AppManager.Instance.GetSoundState();
    	SetSoundState(AppManager.Instance.isSound);   	
    	// Keeps the screen awake during the long download and extraction steps.
    	Screen.sleepTimeout = SleepTimeout.NeverSleep;    	
    	
    	// Coming back from the tutorial skips StartIntroMenu. It clears prevSceneMode, shows the
    	// package view with the current packageItems and opens the settings menu at once.
    	if (AppManager.Instance.prevSceneMode == Globals.SceneMode.Tutorial) {
    		AppManager.Instance.prevSceneMode = Globals.SceneMode.None;
    		
    		CurDisplay = DisplayState.Package;
    		SettingBtnClicked();
    	} else if (Application.isEditor) { //-- unity editor
            StartIntroMenu();
		} else { //-- android emulator or device
			// Registers for push, passing this object and the name "StartIntroMenu" as its
			// callback; StartIntroMenu is also called directly on the next line.
			AppManager.Instance.StartGCMPush(gameObject, "StartIntroMenu");
			StartIntroMenu();
		}
		
		// Starts the tracking plugin only when Globals.USE_PARTY_TRACK is set.
		if( Globals.USE_PARTY_TRACK == true ){
			Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
		}
    }
    
    /// <summary>
    /// Chooses the first view from prevSceneMode. None is a fresh launch: it initializes
    /// AppManager, marks the mode as Intro and shows the Intro view, which sends CMD001. Designer
    /// means the user came back from editing, so the avatar prologue of packageSelected is
    /// reloaded. Any other mode shows the package list built from the existing packageItems.
    /// </summary>
    public void StartIntroMenu()
    {		    	
    	// Marking the mode as Intro here means a later call takes the last branch and shows the
    	// package list without a new CMD001.
    	if(AppManager.Instance.prevSceneMode == Globals.SceneMode.None) {
    	
    		AppManager.Instance.Init();
    		AppManager.Instance.prevSceneMode = Globals.SceneMode.Intro;
    		CurDisplay = DisplayState.Intro;
		} else if (AppManager.Instance.prevSceneMode == Globals.SceneMode.Designer) {
		
			// Returning from the designer resets AppManager and reopens the avatar view of the
			// package that was being edited.
			AppManager.Instance.Reset();
            StartCoroutine(LoadPackageAvatarPrologue());
		} else {
		
			AppManager.Instance.Reset();
			CurDisplay = DisplayState.Package;
        }
    }
    
	void Update()
	{
		// Escape is the back key on Android.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Back is ignored while a loading overlay or progress dialog is shown.
			if (AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing()) return;

			// With a popup open, the messages that block further use quit the application; any
			// other popup is just closed.
			if (AppManager.Instance.IsPopup()) {
				PopupManager popupManager = Utility.FindGameObject(AppManager.Instance.GetPopup(), "PanelPopup").GetComponent<PopupManager>();
				
				if (popupManager.msgId == MsgId.Msg_ExistUpdateVersion) {
					Application.Quit();
					return;
				} else if (popupManager.msgId == MsgId.Msg_NetworkError2) {
					Application.Quit();
					return;
				} else if (popupManager.msgId == MsgId.Msg_NetworkUnKnownError) {
					Application.Quit();
					return;
				} else if (popupManager.msgId == MsgId.Msg_NetworkDisconnected) {
					Application.Quit();			
					return;
				} else if (popupManager.msgId == MsgId.Msg_ExtractingFailed) {
					Application.Quit();
					return;
				} else if (popupManager.msgId == MsgId.Msg_AppQuit) {
					Application.Quit();
					return;
				}    

				AppManager.Instance.RemovePopup();
				return;
			}

            // Back from the avatar view returns to the list. Back from the list asks to quit. In
            // the Intro view back does nothing.
            if (CurDisplay == DisplayState.Avatar) {
			    CurDisplay = DisplayState.Package;
			} else if (CurDisplay == DisplayState.Package) {
                Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_AppQuit, MsgType.Select);
			}
			return;
		}
		
		// Only the avatar view has per-frame work.
		switch (CurDisplay) {
		case DisplayState.Avatar: {
			// Every 0.1 seconds one frame is shown and the index steps. With three frames the
			// order is 0, 1, 2, 2, 1, 0; the top frame shows twice because the index is pulled
			// back to the last frame before the direction flips. After frame 0 the index becomes
			// -1 and the animation stops.
			if (isEyeAnimation) {
				// Time.deltaTime keeps the frame rate independent of the device's frame rate.
				animationTime += 1 * Time.deltaTime;
				if (animationTime > 0.1f) {

					if (AppManager.Instance.avatarSelected == "0") {

						// Finds the character's top-left corner from its centre: minus half the
						// width and plus half the height, since y grows upward. Example: centre
						// (0, 100) with a 200x300 texture gives (-100, 250); a frame offset of
						// (40, 60) then puts the eye at (-60, 190).
						Vector2 leftTopPos = new Vector2(texCharacter1.transform.localPosition.x-(texCharacter1.GetComponent<UITexture>().mainTexture.width/2), texCharacter1.transform.localPosition.y+(texCharacter1.GetComponent<UITexture>().mainTexture.height/2));
						
						// The x offset is added and the y offset subtracted because file offsets
						// count downward from the top-left corner.
						texEyeAni.transform.localPosition = new Vector3(leftTopPos.x+avatarAniPosList[eyeAnimationIndex].x, leftTopPos.y-avatarAniPosList[eyeAnimationIndex].y, texEyeAni.transform.localPosition.z);
						texEyeAni.GetComponent<UITexture>().mainTexture = avatarAniList[eyeAnimationIndex];
                    	texEyeAni.GetComponent<UITexture>().MakePixelPerfect();

					} else if (AppManager.Instance.avatarSelected == "1") {

						Vector2 leftTopPos = new Vector2(texCharacter2.transform.localPosition.x-(texCharacter2.GetComponent<UITexture>().mainTexture.width/2), texCharacter2.transform.localPosition.y+(texCharacter2.GetComponent<UITexture>().mainTexture.height/2));
						
						texEyeAni.transform.localPosition = new Vector3(leftTopPos.x+avatarAniPosList[eyeAnimationIndex].x, leftTopPos.y-avatarAniPosList[eyeAnimationIndex].y, texEyeAni.transform.localPosition.z);
						texEyeAni.GetComponent<UITexture>().mainTexture = avatarAniList[eyeAnimationIndex];
                    	texEyeAni.GetComponent<UITexture>().MakePixelPerfect();
					}

					// The eye overlay is shown only after its first frame has been placed, so it
					// never appears at a stale position.
					if (!texEyeAni.activeSelf) {
						texEyeAni.SetActive(true);
					}

					// The selection sprite is placed and restarted only once, at (-90, -47) from
					// the first eye frame. AvatarSFXEnded waits for it to finish before leaving
					// the scene.
					if (!sprAvatarSelectAni.activeSelf) {
                        sprAvatarSelectAni.transform.localPosition = new Vector3(texEyeAni.transform.localPosition.x-90, texEyeAni.transform.localPosition.y-47, sprAvatarSelectAni.transform.localPosition.z);                 
						sprAvatarSelectAni.SetActive(true);
						sprAvatarSelectAni.GetComponent<UISpriteAnimation>().Reset();
					}

					// Restarting the timer makes each frame last at least 0.1 seconds, measured
					// from this step.
					animationTime = 0;
					if (eyeAnimationPingPong == 0) {
						eyeAnimationIndex++;

						// Going past the end pulls the index back to the last frame and reverses
						// direction.
						if (eyeAnimationIndex >= avatarAniList.Count) {
							eyeAnimationIndex--;
							eyeAnimationPingPong = 1;
						}
					} else if (eyeAnimationPingPong == 1) {
						eyeAnimationIndex--;
						if (eyeAnimationIndex < 0) {
							isEyeAnimation = false;
						}
					}
				}
			} else {
				//-- Touch Animation
				if (sprTouch1.activeSelf) {
					// The touch hints turn off 5 seconds after the avatar view opens; CurDisplay
					// reset the timer on entry.
					animationTime += 1 * Time.deltaTime;
					if (animationTime > 5.0f) {
						sprTouch1.SetActive(false);
						sprTouch2.SetActive(false);
					}
				}
			}
			break;
		}
		}
	}
	
	void LateUpdate()
	{
		// Start-up watchdog. It runs until Globals.isStartLoading is set, which a successful
		// CMD004 does. Globals is a static class, so the flag stays set when this scene is loaded
		// again.
		if (!Globals.isStartLoading) {
			startTime += Time.deltaTime;
			// Clamping startTime and setting the shared flag makes the error popup appear once.
			// isStartError makes that popup's confirm quit the app.
			if (startTime >= START_TIME_LIMIT) {
				startTime = START_TIME_LIMIT;
				Globals.isStartLoading = true;
				isStartError = true;
				Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkError2, MsgType.Alert);
			}
		}
	}

    void OnDestroy()
    {
    	// Drops every cached scene reference and empties the lists so that the textures loaded for
    	// the prologue and animation are no longer held by this object.
    	title = null;
    	package = null;
    	avatar = null;
    	
		panelTitle = null;
		sprTitle = null;
		panelAvatar = null;
		lblLoading = null;
		lblText = null;
		progressLoading = null;
    	
		panelPackage = null;
		sprPackageTitle = null;
		btnGallery = null;
		btnShop = null;
		btnProfile = null;
		btnSetting = null;
		btnMyAlbum = null;
		btnRuby = null;
		panelPackageScroll = null;
		gridPackageScroll = null;
    	
		panelAvatar = null;
		texBg = null;
		texLogo = null;
		texCharacter1 = null;
		texCharacter2 = null;
		panelToHome = null;
		btnToHome = null;
		sprTouch1 = null;
		sprTouch2 = null;
		sprAvatarSelectAni = null;
		texEyeAni = null;

        if (avatarAniList != null)
        {
			avatarAniList.Clear();
            avatarAniList = null;
        }
        
        if (avatarAniPosList != null)
        {
			avatarAniPosList.Clear();
            avatarAniPosList = null;
        }

        if (sb != null)
        {
            sb.Remove(0, sb.Length);
            sb = null;
        }

        panelInvite = null;
        btnInvite = null;
        
    	// Unloading unused assets and forcing a garbage collection frees those textures when the
    	// scene ends.
    	Resources.UnloadUnusedAssets(); 
    	GC.Collect();
	}
	
	void OnEnable()
	{
		// OnEnable runs on the first activation and each time the object is activated again. The
		// menu buttons deactivate it while another menu is open. Before CurDisplay is first set,
		// its value is Intro, so this refresh returns at once.
		UpdatePackageBuyState();
		// Asks the server for an ad reward each time the menu becomes active;
		// CMD014CallBackAdReward handles the answer.
		NetworkManager.Request("CMD014", string.Empty, false, gameObject, "CMD014CallBackAdReward");
	}

	//-- Network
    void CMD001CallBack(string strJSON)
    {
    	//-- init starting check t count
    	startTime = 0f;
    	// NetworkManager reports "-1" for no connection and "0" for an unknown error; every
    	// callback here checks both before parsing JSON.
    	Debug.Log("CMD001CallBack : reset t count");

        Debug.Log("strJSON : " + strJSON);

        if (strJSON == "-1")
        {
            Debug.Log("CMD001CallBack : strJSON = -1");
            Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD001CallBack : strJSON = 0");
            Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
        	Debug.Log("CMD001CallBack : in");
            // Every field is read from the "CMD001" object. int.Parse and bool.Parse throw if the
            // server sends a value that is not a number or boolean.
            JsonData jsonObject = JsonMapper.ToObject(strJSON);

            //-- Check version
            AppManager.Instance.userInfo.userCode = int.Parse(jsonObject["CMD001"]["user_code"].ToString());
            AppManager.Instance.userInfo.nickName = jsonObject["CMD001"]["nick_name"].ToString();
            AppManager.Instance.userInfo.ruby = int.Parse(jsonObject["CMD001"]["ruby"].ToString());
            AppManager.Instance.userInfo.comment = jsonObject["CMD001"]["comment"].ToString();
            AppManager.Instance.userInfo.favor = int.Parse(jsonObject["CMD001"]["friendly"].ToString());
            AppManager.Instance.userInfo.profilePhotoUrl = jsonObject["CMD001"]["face_url"].ToString();
            giftRuby = int.Parse(jsonObject["CMD001"]["gift"].ToString());
            attend_reward = int.Parse(jsonObject["CMD001"]["attend_reward"].ToString());
			// If an update is required the menu stops here: the update popup's confirm opens the
			// store, and back quits the app.
			bool isUpdate = bool.Parse(jsonObject["CMD001"]["is_update"].ToString());
            string url = jsonObject["CMD001"]["package_url"].ToString();
            
            // The default package counts as installed when its folder exists: "wedding" for
            // Korean, "wedding_<language>" otherwise, for example "wedding_jpn". If it is
            // installed, the list is requested at once (through CMD102 in default mode); if not,
            // the zip at the server's package_url is downloaded.
            if (!isUpdate)
            {
            	//-- Check if Package Directory exist or not.
            	if (Directory.Exists(Globals.itemPath)) {
            		lblLoading.text = StringText.Get(StringId.Str_Loading);
                	lblText.text = string.Empty;
                	string defaultpackname = Globals.itemPath + "wedding";
                	if( Utility.GetLanguage() != "kor" )	defaultpackname = Globals.itemPath + "wedding_" + Utility.GetLanguage();
                	if (Directory.Exists(defaultpackname)) {
                	
                		if (Globals.DEFAULT_MODE) {
                			JSONObject sendData = new JSONObject();
            				sendData.AddField("code", "wedding");
            				NetworkManager.Request("CMD102", sendData.ToString(), false, gameObject, "CMD102CallBack");
                		} else {
                        	NetworkManager.Request("CMD004", string.Empty, false, gameObject, "CMD004CallBack");
                        }
                	} else {
                		StartCoroutine(DownloadDefaultPackage(url));
                	}
            	} else {
					StartCoroutine(DownloadDefaultPackage(url));
                }
            } else {
                Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_ExistUpdateVersion, MsgType.Alert);
            }
        }
        
        // For languages other than Korean, and only after a real response, two plugin objects are
        // created from Resources. Each gets a fixed name, which the Find calls check first so a
        // second visit does not make duplicates.
        if (Globals.LANGUAGE != "KO") {
	        // These checks repeat the error cases because this block runs after the branches
	        // above, whatever they did.
	        if (strJSON == "-1") return;
	        if (strJSON == "0") return;
	        
	        if (GameObject.Find("TapjoyPluginPrefab") == null) {
	            GameObject loadPrefab = Resources.Load("Tapjoy/TapjoyPluginPrefab", typeof(GameObject)) as GameObject;
	            GameObject TapjoyPluginPrefab = Instantiate(loadPrefab, Vector3.zero, Quaternion.identity) as GameObject;
	            TapjoyPluginPrefab.name = "TapjoyPluginPrefab";
	        }
	        if (GameObject.Find("TapjoyObj") == null) {
	            GameObject loadPrefab = Resources.Load("Tapjoy/TapjoyObj", typeof(GameObject)) as GameObject;
	            GameObject TapjoyObj = Instantiate(loadPrefab, Vector3.zero, Quaternion.identity) as GameObject;
	            TapjoyObj.name = "TapjoyObj";
	        }
        }
    }

    void CMD004CallBack(string strJSON)
    {
    	//-- init starting check t count
    	startTime = 0f;
    	Debug.Log("CMD004CallBack : reset t count");

        if (strJSON == "-1")
        {
            Debug.Log("CMD004CallBack : strJSON = -1");
            Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD004CallBack : strJSON = 0");
            Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
			// A valid package list ends start-up: the watchdog stops and startTime is clamped to
			// the limit.
			Debug.Log("CMD004CallBack : starting check ok");
			startTime = START_TIME_LIMIT;
			Globals.isStartLoading = true;
        
        	JsonData jsonObject = JsonMapper.ToObject(strJSON);
        	// The array is parsed again on its own so that its Count can bound the loop.
        	JsonData packagesObject = JsonMapper.ToObject(jsonObject["CMD004"].ToJson());

			// The list is rebuilt from scratch on every CMD004 reply.
			AppManager.Instance.packageItems.Clear();
			
			// Items of type "3" are collected here and added after all the others, so they are
			// always at the end of the list.
			List<PackageItem> packageItemSpecials = new List<PackageItem>();
			
			//-- Check buying Items
        	for (int i = 0; i < packagesObject.Count; i++) {
        		// Each item is read from the original parse by index i; int.Parse throws on a
        		// field that is not numeric.
        		PackageItem packageItem = new PackageItem();
        		packageItem.code = jsonObject["CMD004"][i]["code"].ToString();
        		packageItem.name = jsonObject["CMD004"][i]["name"].ToString();
        		packageItem.type = jsonObject["CMD004"][i]["type"].ToString();
        		packageItem.isState = int.Parse(jsonObject["CMD004"][i]["status"].ToString());
        		packageItem.isBuy = int.Parse(jsonObject["CMD004"][i]["is_buy"].ToString());
        		packageItem.rubyPrice = int.Parse(jsonObject["CMD004"][i]["ruby"].ToString());
        		packageItem.cashPrice = int.Parse(jsonObject["CMD004"][i]["price"].ToString());
        		packageItem.sale = int.Parse(jsonObject["CMD004"][i]["sale"].ToString());
	            packageItem.iconUrl = jsonObject["CMD004"][i]["icon_url"].ToString();
                packageItem.thumbUrl = jsonObject["CMD004"][i]["thumb_url"].ToString();
                packageItem.previewUrl = jsonObject["CMD004"][i]["sshot_url"].ToString();
                packageItem.zipUrl = jsonObject["CMD004"][i]["package_url"].ToString();
                packageItem.zipCompSize = int.Parse(jsonObject["CMD004"][i]["zip_size"].ToString());
                packageItem.zipDeCompSize = int.Parse(jsonObject["CMD004"][i]["uncompress_size"].ToString());                
                packageItem.isUpdate = false;

                // The first time a package code is seen, its zip size is saved to PlayerPrefs.
                // Later, a different size from the server marks the item for update. The saved
                // value is not changed here, so the mark stays until that key is rewritten.
                int _sizebuf = PlayerPrefs.GetInt(packageItem.code + "_zipsize", -1);
                if( _sizebuf == -1 )	PlayerPrefs.SetInt(packageItem.code + "_zipsize", packageItem.zipCompSize );
                else
                {
                	if( _sizebuf != packageItem.zipCompSize )	packageItem.isUpdate = true;
                }                

                // Ordering rule: installed, unbought items whose status is not 3 are inserted at
                // the front, so later ones come first; all others are appended in server order.
                // Example: A (installed, unbought, status 1), B (type 3), C (not installed), D
                // (installed, unbought, status 2) gives D, A, C, B.
                if (packageItem.type == "3") {
                	packageItemSpecials.Add(packageItem);
                } else {
                    if (Directory.Exists(Globals.itemPath + packageItem.code)) {
                        if (packageItem.isBuy == 0) {
                            if (packageItem.isState != 3) {	//-- State != Life
                                AppManager.Instance.packageItems.Insert(0, packageItem);
                            } else {	//-- State == Life
                                AppManager.Instance.packageItems.Add(packageItem);
                            }
                        } else {	//-- Bought
                            AppManager.Instance.packageItems.Add(packageItem);
                        }
                    } else {
                        AppManager.Instance.packageItems.Add(packageItem);
                    }
                }
        	}
        	
        	foreach(PackageItem pitem in packageItemSpecials) {
        		AppManager.Instance.packageItems.Add(pitem);
        	}
        	packageItemSpecials.Clear();
        	packageItemSpecials = null;

            // Setting the package view rebuilds the rows through InitPackageList.
            CurDisplay = DisplayState.Package;
            
            // The attendance reward popup is shown once, after the list is on screen.
            if (attend_reward > 0) {
			    string[] _value = new string[1];
				_value[0] = Utility.GetMoneyFormatString(attend_reward);
				attend_reward = 0;
				Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_AttendReward, MsgType.Alert, _value);
            }
		}
    }
    
    void CMD102CallBack(string strJSON)
    {
		// This callback acts only in default mode, where CMD102 claims the "wedding" package
		// before the list is fetched.
		if (Globals.DEFAULT_MODE) {
			if (strJSON == "-1") {
				Debug.Log("CMD102CallBack : strJSON = -1");
				Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
			} else if (strJSON == "0") {
				Debug.Log("CMD102CallBack : strJSON = 0");
				Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
			} else {
	            JsonData jsonObject = JsonMapper.ToObject(strJSON);
	            // The ruby balance is updated from the reply before the result is checked, so it
	            // is right even when the purchase fails.
	            AppManager.Instance.userInfo.ruby = int.Parse(jsonObject["CMD102"]["ruby"].ToString());
	            int buyResult = int.Parse(jsonObject["CMD102"]["result"].ToString());
	            
	            // On success the list is requested as usual; otherwise the ruby-shortage popup
	            // offers the ruby charge menu.
	            if (buyResult == 1) {
	                NetworkManager.Request("CMD004", string.Empty, false, gameObject, "CMD004CallBack");
	            } else {
	                Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_RubyLacked, MsgType.Select);
	            }
			}
        }
    }
    
	void CMD014CallBackAdReward(string strJSON)
    {
    	//-- init starting check t count
    	startTime = 0f;
    	Debug.Log("CMD014CallBack : reset t count");

        if (strJSON == "-1")
        {
            Debug.Log("CMD014CallBack : strJSON = -1");
            Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
        }
        else if (strJSON == "0")
        {
            Debug.Log("CMD014CallBack : strJSON = 0");
            Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
        }
        else
        {
            JsonData jsonObject = JsonMapper.ToObject(strJSON);
            // result 1 means the reward call succeeded; reward is the amount to report to the
            // user.
            int result = int.Parse(jsonObject["CMD014"]["result"].ToString());
            int reward = int.Parse(jsonObject["CMD014"]["reward"].ToString());
            
            Debug.Log ("CMD014CallBackAdReward - reward : " + reward);
            
            // The ruby total is replaced from the server only on success.
            if(result == 1)
            {
		        AppManager.Instance.userInfo.ruby = int.Parse(jsonObject["CMD014"]["total_ruby"].ToString());

            	// A native message is shown only when a positive reward came back.
            	if( reward > 0 ){	
			        AndroidInterface.Instance.ShowTnkAdRewardMessage(Convert.ToString(reward), StringText.Get(StringId.Str_TNKReward));
            	} 
            }
        }
    }
    
    //-- Default Package Download
    IEnumerator DownloadDefaultPackage(string url)
    {
    	//-- init starting check t count
    	startTime = 0f;
    	
    	// Download coroutine for the default package. Progress updates reset the watchdog each
    	// frame. On an error, a popup is shown and an exception ends the coroutine.
    	lblLoading.text = StringText.Get(StringId.Str_Downloading);
        lblText.text = string.Empty;

		// In this branch the url parameter is replaced by the path of a zip packed inside the
		// application's Android assets.
		if(IS_INSET_DEFAULT_PACKAGE == true) //-- 인셋을 하는 경우  wedding_package_base
		{
			url = "jar:file://" + Application.dataPath + "!/assets/wedding_package_base.zip";		
			string filename = "wedding_package_base";
			
            // Each frame while loading, the progress bar and percentage are updated and the
            // watchdog is reset.
            using (WWW www = new WWW(url)) {
                while (!www.isDone) {
                    DownloadDefaultPackageProgress(www.progress);
                    yield return null;
                }
            
                // After the error popup is shown, the exception stops the coroutine, so nothing is
                // written or extracted.
                if (www.error != null) {
                	Debug.Log(url + " : error = " + www.error);
                	DownloadDefaultPackageError(www.error);
                    throw new Exception("WWW download:" + www.error);
                }

                // CreateDirectory does nothing for folders that already exist, so running this
                // again is harmless.
                Directory.CreateDirectory(Globals.basePath);
		        Directory.CreateDirectory(Globals.zipPath);
		        Directory.CreateDirectory(Globals.thumbPath);

                // Yielding between steps spreads the directory work, the file write and the
                // cleanup over separate frames.
                yield return null;

				byte[] bytes = www.bytes;
				// The bundled zip is saved under a file name without extension; ZipExtract
				// receives this same path.
				File.WriteAllBytes(Globals.zipPath + filename, bytes);
				bytes = null;
				
				yield return null;
				
				// The request is disposed explicitly before extraction starts; the using block
				// would also dispose it.
				www.Dispose();

				lblLoading.text = StringText.Get(StringId.Str_Downloading);
		        lblText.text = "100%";
	            // ZipExtract reports back by calling the named method on this object. The bundled
	            // base zip goes to ExtractInsetDefaultPackageProgress, which then adds the
	            // language pack.
	            AppManager.Instance.ZipExtract(Globals.zipPath + filename, Globals.basePath, gameObject, "ExtractInsetDefaultPackageProgress");
            }		
		}
		else
		{
	        using (WWW www = new WWW(url)) {
	            while (!www.isDone) {
	                DownloadDefaultPackageProgress(www.progress);
	                yield return null;
	            }
            
                if (www.error != null) {
                	Debug.Log(url + " : error = " + www.error);
                	DownloadDefaultPackageError(www.error);
                    throw new Exception("WWW download:" + www.error);
                }

                Directory.CreateDirectory(Globals.basePath);
		        Directory.CreateDirectory(Globals.zipPath);
		        Directory.CreateDirectory(Globals.thumbPath);

                yield return null;

				// The saved file name is the last path segment of the URL; for example
				// ".../pkg/wedding.zip" gives "wedding.zip".
				string[] slushToken = url.Split(new Char[] { '/' });
                string filename = slushToken[slushToken.Length-1];
 				byte[] bytes = www.bytes;
				File.WriteAllBytes(Globals.zipPath + filename, bytes);
				bytes = null;
				
				yield return null;
				
				www.Dispose();

				lblLoading.text = StringText.Get(StringId.Str_Downloading);
		        lblText.text = "100%";
	            // A zip downloaded from the server goes straight to ExtractDefaultPackageProgress,
	            // which requests the package list when it finishes.
	            AppManager.Instance.ZipExtract(Globals.zipPath + filename, Globals.basePath, gameObject, "ExtractDefaultPackageProgress");
	        }	
		}
    }

	void DownloadDefaultPackageProgress(float progress)
    {
        //-- init starting check t count
    	startTime = 0f;
    	
        // The bar turns on with the first progress report and stays on afterwards.
        progressLoading.SetActive(true);
        progressLoading.GetComponent<UISlider>().sliderValue = progress;
        // The percentage is cut down, not rounded: 0.456 shows as "45%".
        sb.Remove(0, sb.Length);
        sb.Append((int)(progress * 100));
        sb.Append("%");
        lblText.text = sb.ToString();
    }
    
    void DownloadDefaultPackageError(string error)
    {
        // Shows the failure text and an error popup; the caller then throws to stop its download.
        Debug.Log ("DownloadDefaultPackageError : error = " + error);
        lblLoading.text = StringText.Get(StringId.Str_DownloadingFail);
        lblText.text = string.Empty;
        Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkError2, MsgType.Alert);
    }
    
    IEnumerator ExtractInsetDefaultPackageProgress(string progress)
    {
        //-- init starting check t count
    	startTime = 0f;
    	
    	// ZipExtract sends "T" when done, "F" on failure and anything else while working. When the
    	// base pack is done, its extracted items/wedding_base folder is renamed to the folder name
    	// CMD001CallBack checks for this language. The bundled language zip is then loaded and
    	// extracted the same way.
    	if (progress == "T")
    	{
    		lblLoading.text = StringText.Get(StringId.Str_Loading);
        	lblText.text = string.Empty;
            
			string url = string.Empty;
			string filename = string.Empty;

			string base_pack_name = string.Empty;
			string change_pack_name = string.Empty;
            // Korean uses the bare "wedding" folder. Any language other than kor, eng and jpn gets
            // the chn_gan folder and zip. Directory.Move throws if the target folder already
            // exists.
            if (Utility.GetLanguage() == "kor") {
            	Debug.Log ("-----kor---");
				base_pack_name = Globals.basePath + "items/wedding_base";
				change_pack_name = Globals.basePath + "items/wedding";			
				Directory.Move(base_pack_name,change_pack_name);	

				url = "jar:file://" + Application.dataPath + "!/assets/wedding_package_kor.zip";		
				filename = "wedding_package_kor";		
            } else if (Utility.GetLanguage() == "eng") {
            	Debug.Log ("-----eng---");
				base_pack_name = Globals.basePath + "items/wedding_base";
				change_pack_name = Globals.basePath + "items/wedding_eng";	
				Directory.Move(base_pack_name,change_pack_name);
							
				url = "jar:file://" + Application.dataPath + "!/assets/wedding_package_eng.zip";		
				filename = "wedding_package_eng";	
            } else if (Utility.GetLanguage() == "jpn") {
            	Debug.Log ("-----jpn---");
				base_pack_name = Globals.basePath + "items/wedding_base";
				change_pack_name = Globals.basePath + "items/wedding_jpn";
				Directory.Move(base_pack_name,change_pack_name);

				url = "jar:file://" + Application.dataPath + "!/assets/wedding_package_jpn.zip";		
				filename = "wedding_package_jpn";		
            } else {
            	Debug.Log ("-----chn---");
				base_pack_name = Globals.basePath + "items/wedding_base";
				change_pack_name = Globals.basePath + "items/wedding_chn_gan";	
				Directory.Move(base_pack_name,change_pack_name);	
					
				url = "jar:file://" + Application.dataPath + "!/assets/wedding_package_chn_gan.zip";		
				filename = "wedding_package_chn_gan";		
            }
			
            // Same load, write and extract steps as DownloadDefaultPackage. This time extraction
            // goes to ExtractDefaultPackageProgress, which ends the chain.
            using (WWW www = new WWW(url)) {
                while (!www.isDone) {
                    DownloadDefaultPackageProgress(www.progress);
                    yield return null;
                }
            
                if (www.error != null) {
                	Debug.Log(url + " : error = " + www.error);
                	DownloadDefaultPackageError(www.error);
                    throw new Exception("WWW download:" + www.error);
                }

                Directory.CreateDirectory(Globals.basePath);
		        Directory.CreateDirectory(Globals.zipPath);
		        Directory.CreateDirectory(Globals.thumbPath);

                yield return null;

				byte[] bytes = www.bytes;
				File.WriteAllBytes(Globals.zipPath + filename, bytes);
				bytes = null;
				
				yield return null;
				
				www.Dispose();
				
				lblLoading.text = StringText.Get(StringId.Str_Downloading);
		        lblText.text = "100%";
		        
	            AppManager.Instance.ZipExtract(Globals.zipPath + filename, Globals.basePath, gameObject, "ExtractDefaultPackageProgress");
            }	
    	} else if (progress == "F") {
        	// A failed extraction deletes basePath and everything under it, then shows a popup
        	// whose confirm leaves or quits the app.
        	lblLoading.text = StringText.Get(StringId.Str_ExtractingFail);
        	lblText.text = string.Empty;
        	Directory.Delete(Globals.basePath, true);
        	Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_ExtractingFailed, MsgType.Alert);
    	} else {
    		lblText.text = StringText.Get(StringId.Str_Extracting);
    	}
    }
    
    void ExtractDefaultPackageProgress(string progress)
    {
        //-- init starting check t count
    	startTime = 0f;

    	// After extraction the flow matches CMD001CallBack's installed case: CMD102 in default
    	// mode, otherwise CMD004.
    	if (progress == "T") {
    		lblLoading.text = StringText.Get(StringId.Str_Loading);
        	lblText.text = string.Empty;

            // In default mode the "wedding" package is claimed with CMD102, whose callback then
            // requests CMD004.
            if (Globals.DEFAULT_MODE) {
                JSONObject sendData = new JSONObject();
                sendData.AddField("code", "wedding");
                NetworkManager.Request("CMD102", sendData.ToString(), false, gameObject, "CMD102CallBack");
            } else {
                NetworkManager.Request("CMD004", string.Empty, false, gameObject, "CMD004CallBack");
            }
    	} else if (progress == "F") {
        	// Same failure handling as the base-pack extraction: basePath is deleted and the
        	// extraction-failed popup is shown.
        	lblLoading.text = StringText.Get(StringId.Str_ExtractingFail);
        	lblText.text = string.Empty;
        	Directory.Delete(Globals.basePath, true);
        	Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_ExtractingFailed, MsgType.Alert);
    	} else {
    		lblText.text = StringText.Get(StringId.Str_Extracting);
    	}
    }
	
	//-- Properties
    DisplayState CurDisplay {
    	// The setter has side effects on every assignment, even when the value does not change.
    	// Intro sends CMD001. Package rebuilds every row. Avatar resets the shared animation
    	// timer.
    	get { return _curDisplay; }
    	set {
            _curDisplay = value;
    		// Each view shows only its own root object and hides the other two.
    		switch (_curDisplay) {
    		case DisplayState.Intro: {
				title.SetActive(true);
				package.SetActive(false);
				avatar.SetActive(false);

                // The Intro view sends CMD001 with the push id and the hashed account;
                // CMD001CallBack takes it from there.
                lblLoading.text = StringText.Get(StringId.Str_Searching);
                lblText.text = string.Empty;
                JSONObject sendData = new JSONObject();
                sendData.AddField("reg_id", AppManager.Instance.GetPushId() );
                sendData.AddField("account", AppManager.Instance.userInfo.hashedEmail );                
                NetworkManager.Request("CMD001", sendData.ToString(), false, gameObject, "CMD001CallBack");
				break;
			}
    		case DisplayState.Package: {
				title.SetActive(false);
				package.SetActive(true);
				avatar.SetActive(false);

                // Entering the package view always rebuilds the rows from the current
                // packageItems.
                InitPackageList();
                break;
			}
			case DisplayState.Avatar: {
				title.SetActive(false);
				package.SetActive(false);
				avatar.SetActive(true);

                // The avatar view starts with a zero timer, so the touch hints stay for a full 5
                // seconds.
                animationTime = 0;
				break;
			}
			}
    	}
    }

	/// <summary>
	/// Fills the avatar view from the prologue folder of packageSelected, then switches to it.
	/// </summary>
	IEnumerator LoadPackageAvatarPrologue()
    {
    	// The loading overlay is shown and one frame is yielded so it is drawn before the file
    	// scan.
    	AppManager.Instance.ShowLoading();
    	
    	yield return null;
    	
		// Folder is itemPath + packageSelected + "/" + strPrologue + "/".
		sb.Remove(0, sb.Length);
        sb.Append(Globals.itemPath);
        sb.Append(AppManager.Instance.packageSelected);
        sb.Append("/");
        sb.Append(Globals.strPrologue);
        sb.Append("/");
        
		// Only PNG files named as three underscore-separated parts are used: a role (bg, logo,
		// character1 or character2) and an x and y offset, for example "logo_10_20.png". Any other
		// file is skipped.
		string[] itemFiles = Directory.GetFiles(sb.ToString());
		foreach (string itemFile in itemFiles) {
			string[] slushToken = itemFile.Split(new Char[] { '/' });
			string itemFileName = slushToken[slushToken.Length-1];
			string[] dotToken = itemFileName.Split(new Char[] { '.' });
			
            if (dotToken[1] == "png") {
                string[] underbarToken = dotToken[0].Split(new Char[] { '_' });
                
                if (underbarToken.Length == 3) {
                    float posX = float.Parse(underbarToken[1]);
                    float posY = float.Parse(underbarToken[2]);
                    
                    WWW www = new WWW("file://" + itemFile);
                    yield return www;

                    if (underbarToken[0] == "bg") {
                        // The screen's top-left corner is taken as (-240, 400), and the texture's
                        // centre is placed so that its own top-left corner starts there, then the
                        // offset is applied. Example: a 100x50 texture with offset (10, 20) is
                        // centred at (-180, 355).
                        Vector2 leftTopPos  = new Vector2(-240+www.texture.width / 2, 400-www.texture.height / 2);
                        texBg.transform.localPosition = new Vector3(leftTopPos.x+posX, leftTopPos.y-posY, texBg.transform.localPosition.z);
                        texBg.GetComponent<UITexture>().mainTexture = www.texture;
                        texBg.GetComponent<UITexture>().MakePixelPerfect();
                    } else if (underbarToken[0] == "logo") {
                        Vector2 leftTopPos  = new Vector2(-240+www.texture.width / 2, 400-www.texture.height / 2);
                        texLogo.transform.localPosition = new Vector3(leftTopPos.x+posX, leftTopPos.y-posY, texLogo.transform.localPosition.z);                                                
                        texLogo.GetComponent<UITexture>().mainTexture = www.texture;
                        texLogo.GetComponent<UITexture>().MakePixelPerfect();
                    } else if (underbarToken[0] == "character1") {
                        Vector2 leftTopPos  = new Vector2(-240+www.texture.width / 2, 400-www.texture.height / 2);
                        texCharacter1.transform.localPosition = new Vector3(leftTopPos.x+posX, leftTopPos.y-posY, texCharacter1.transform.localPosition.z);                        
                        texCharacter1.GetComponent<UITexture>().mainTexture = www.texture;
                        texCharacter1.GetComponent<UITexture>().MakePixelPerfect();
                        
                        // Each character's touch hint is placed at the character's centre and
                        // shown; Update hides it after 5 seconds.
                        sprTouch1.transform.localPosition = texCharacter1.transform.localPosition;
                        sprTouch1.SetActive(true);
                    } else if (underbarToken[0] == "character2") {
                        Vector2 leftTopPos  = new Vector2(-240+www.texture.width / 2, 400-www.texture.height / 2);
                        texCharacter2.transform.localPosition = new Vector3(leftTopPos.x+posX, leftTopPos.y-posY, texCharacter2.transform.localPosition.z);
                        texCharacter2.GetComponent<UITexture>().mainTexture = www.texture;
                        texCharacter2.GetComponent<UITexture>().MakePixelPerfect();
                        
                        sprTouch2.transform.localPosition = texCharacter2.transform.localPosition;
                        sprTouch2.SetActive(true);
                    }
                    
                    yield return null;

                    www.Dispose();
                }
            }
        }
		
        // After every file has been handled, the overlay is hidden and the avatar view is shown.
        AppManager.Instance.HideLoading();
        
        //-- Load Avatar
        CurDisplay = DisplayState.Avatar;
    }
    
    void InitPackageList()
    {
		// Old rows are destroyed before new ones are made, so the rows always match packageItems
		// one for one.
		ClearPackageList();

		for (int i = 0; i < AppManager.Instance.packageItems.Count; i++) {
		
    		// Each row is a PackageScrollItem prefab parented under the grid, with its scale reset
    		// to one after parenting.
    		GameObject itemPackage = Instantiate(Utility.GetPrefab("PackageScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
			itemPackage.transform.parent = gridPackageScroll.transform;
			itemPackage.transform.localScale = Vector3.one;
			// The row's name is its index in packageItems; PackageClicked and PackageBuyClicked
			// parse it back to find the item.
			itemPackage.name = Convert.ToString(i);

            // Clicking the row and clicking its buy button go to different handlers; the buy
            // button finds its row through its parent.
            btnMsg = itemPackage.GetComponent<UIButtonMessage>();
            btnMsg.target = gameObject;
            btnMsg.functionName = "PackageClicked";

			GameObject btnBuy = Utility.FindGameObject(itemPackage, "BtnBuy");
            btnMsg = btnBuy.GetComponent<UIButtonMessage>();
            btnMsg.target = gameObject;
            btnMsg.functionName = "PackageBuyClicked";
			
			// A loading spinner shows until LoadPackageThumb has set the thumbnail.
			Utility.FindGameObject(itemPackage, "SprLoading").SetActive(true);
			SetPackageThumb(itemPackage, AppManager.Instance.packageItems[i].thumbUrl);
            
            UILabel lblPackName = Utility.FindGameObject(itemPackage, "LblPackName").GetComponent<UILabel>();
            lblPackName.text = AppManager.Instance.packageItems[i].name;

            // Button state table: type "3" shows "not for sale yet" in grey. If installed: update
            // pending shows Update; bought or status 3 shows usable; otherwise the item is locked
            // and shows the life-package label. If not installed: bought shows re-download; status
            // 3 shows free download; otherwise the ruby price with its icon. Only the
            // installed-otherwise case sets isLock to true.
            if (AppManager.Instance.packageItems[i].type == "3") {
                AppManager.Instance.packageItems[i].isLock = false;
                Utility.FindGameObject(btnBuy, "Icon").SetActive(false);                
                Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_SellReady);
                Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.grey;
                btnBuy.GetComponent<UIImageButton>().isEnabled = true;
            } else if (Directory.Exists(Globals.itemPath + AppManager.Instance.packageItems[i].code)) {
            	if (AppManager.Instance.packageItems[i].isUpdate) {
                    AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_Update);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else if (AppManager.Instance.packageItems[i].isBuy == 1) {
            		AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_CanUse);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else if (AppManager.Instance.packageItems[i].isState == 3) {
                    AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_CanUse);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else {
					AppManager.Instance.packageItems[i].isLock = true;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_LifePackage);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                }
            } else {
            	if (AppManager.Instance.packageItems[i].isBuy == 1) {
					AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text =  StringText.Get(StringId.Str_ReDownload);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else if (AppManager.Instance.packageItems[i].isState == 3) {
					AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_FreeDownload);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else {
					AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(true);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text =  Utility.GetMoneyFormatString(AppManager.Instance.packageItems[i].rubyPrice);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                }
            }
            
            // With no sale, a "new" badge is shown only for type "2" and the sale badges are
            // hidden. With a sale, the "new" badge is hidden and the percentage is shown, for
            // example 30 shows "30%".
            if (AppManager.Instance.packageItems[i].sale == 0) {
            	if (AppManager.Instance.packageItems[i].type == "2") {
                    Utility.FindGameObject(itemPackage, "SprNew").SetActive(true);
                } else {
                    Utility.FindGameObject(itemPackage, "SprNew").SetActive(false);
                }
                Utility.FindGameObject(itemPackage, "SprSaleBg").SetActive(false);
                Utility.FindGameObject(itemPackage, "SprSaleFont").SetActive(false);
                Utility.FindGameObject(itemPackage, "LblSale").SetActive(false);
            } else {
                Utility.FindGameObject(itemPackage, "SprNew").SetActive(false);
                Utility.FindGameObject(itemPackage, "SprSaleBg").SetActive(true);
                Utility.FindGameObject(itemPackage, "SprSaleFont").SetActive(true);
                Utility.FindGameObject(itemPackage, "LblSale").SetActive(true);
                Utility.FindGameObject(itemPackage, "LblSale").GetComponent<UILabel>().text = AppManager.Instance.packageItems[i].sale + "%";
            }

			// Rows are added to packageList in the same order as packageItems, so index i refers
			// to the same package in both.
			packageList.Add(itemPackage);
    	}

		// The grid is laid out again after all rows have been added, then the scroll panel is
		// refreshed to show them.
		gridPackageScroll.GetComponent<UIGrid>().Reposition();
		panelPackageScroll.GetComponent<UIPanel>().Refresh();
        
        // The gift popup appears on the first build after CMD001 and not again, because giftRuby
        // is set to zero.
        if( giftRuby > 0 ){		
            string[] _value = new string[1];
			_value[0] = Utility.GetMoneyFormatString(giftRuby);
			giftRuby = 0;
			Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_RubyGift, MsgType.Alert, _value);			
        }        
    }
    
    /// <summary>
    /// Recomputes each row's buy button with the same table as InitPackageList without rebuilding
    /// the rows. For example, a package installed while the shop was open now shows as usable. It
    /// acts only in the package view and needs packageList to line up with packageItems.
    /// </summary>
    public void UpdatePackageBuyState()
    {
    	if (CurDisplay != DisplayState.Package) return;
    	
    	for (int i = 0; i < AppManager.Instance.packageItems.Count; i++) {
    		// The row for item i is taken by position, relying on the order InitPackageList used.
    		GameObject itemPackage = packageList[i];
    		GameObject btnBuy = Utility.FindGameObject(itemPackage, "BtnBuy");

            if (AppManager.Instance.packageItems[i].type == "3") {
                AppManager.Instance.packageItems[i].isLock = false;
                Utility.FindGameObject(btnBuy, "Icon").SetActive(false);                
                Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_SellReady);
                Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.grey;
                btnBuy.GetComponent<UIImageButton>().isEnabled = true;
            } else if (Directory.Exists(Globals.itemPath + AppManager.Instance.packageItems[i].code)) {
                if (AppManager.Instance.packageItems[i].isUpdate) {
                    AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_Update);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else if (AppManager.Instance.packageItems[i].isBuy == 1) {
            		AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_CanUse);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else if (AppManager.Instance.packageItems[i].isState == 3) {
                    AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_CanUse);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else {
					AppManager.Instance.packageItems[i].isLock = true;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text =  StringText.Get(StringId.Str_LifePackage);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                }
            } else {
            	if (AppManager.Instance.packageItems[i].isBuy == 1) {
					AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_ReDownload);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else if (AppManager.Instance.packageItems[i].isState == 3) {
					AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(false);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = StringText.Get(StringId.Str_FreeDownload);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                } else {
					AppManager.Instance.packageItems[i].isLock = false;
                    Utility.FindGameObject(btnBuy, "Icon").SetActive(true);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().text = Utility.GetMoneyFormatString(AppManager.Instance.packageItems[i].rubyPrice);
                    Utility.FindGameObject(btnBuy, "Label").GetComponent<UILabel>().color = Color.white;
                    btnBuy.GetComponent<UIImageButton>().isEnabled = true;
                }
            }
        }
    }

    void ClearPackageList() {
        // DestroyImmediate removes the rows at once, so the Reposition call later in the same
        // frame does not lay out rows that are about to disappear.
        foreach (GameObject itemPackage in packageList) {
            DestroyImmediate(itemPackage);
        }
        packageList.Clear();
    }

    //-- UI Update
    void SetPackageThumb(GameObject item, string _url)
    {
        // The thumbnail is loaded in its own coroutine, so building the list does not wait for
        // network images.
        StartCoroutine(LoadPackageThumb(item, _url));
    }
    
    IEnumerator LoadPackageThumb(GameObject item, string _url)
    {
        // The thumbnail URL comes from packageItems; the texture is set when the request finishes,
        // even if it failed.
        WWW www = new WWW(_url);
        yield return www;
        
        // The row's thumbnail texture is looked up by the child name "TexthumbImage".
        Utility.FindGameObject(item, "TexthumbImage").GetComponent<UITexture>().mainTexture = www.texture;
        
        yield return null;

        www.Dispose();
        // The spinner is hidden only after the texture is set and the request disposed.
        Utility.FindGameObject(item, "SprLoading").SetActive(false);
    }

    void SetSoundState(int on)
    {
        // With sound on, the title music is loaded once into AppManager and started looping only
        // if no song is playing, so it is not restarted on every visit. With sound off, music
        // stops.
        if (on == (int)Globals.Toggle.On) {
	        if (AppManager.Instance.scIntroBgm == null) {
	            AppManager.Instance.scIntroBgm = null;
	            AppManager.Instance.scIntroBgm = Resources.Load("sound/BGM/title") as AudioClip;
	        }
	        // Checking the current song avoids restarting the title music when it is already
	        // playing.
	        AudioClip bgm = SoundManager.GetCurrentSong();        	        
	        if (bgm == null) {
	        	SoundManager.Play(AppManager.Instance.scIntroBgm, true);
	        	SoundManager.SetIgnoreLevelLoad(true);
	        }
        } else {
            SoundManager.StopMusic();
        }
    }

    #region Button Method
    void TopPrevBtnClicked()
    {
    	// Back to the list is blocked while the eye animation plays, because AvatarSFXEnded is
    	// then about to load the designer.
    	if (!isEyeAnimation) CurDisplay = DisplayState.Package;
    }

    void GalleryBtnClicked()
    {
    	// The gallery gets "userCode|nickName", for example "1234|name". prevSceneMode is set to
    	// Intro first.
    	sb.Remove(0, sb.Length);
    	sb.Append(AppManager.Instance.userInfo.userCode);
    	sb.Append("|");
    	sb.Append(AppManager.Instance.userInfo.nickName);    	
    	AppManager.Instance.prevSceneMode = Globals.SceneMode.Intro;
		AndroidInterface.Instance.OpenGallery(sb.ToString());
    }
    
    void ShopBtnClicked()
    {
    	// The shop, profile, settings and ruby menus share one pattern: this menu is deactivated
    	// and the new menu gets a reference to it as parentView. OnEnable runs again when the menu
    	// is reactivated.
    	gameObject.SetActive(false);
        
        GameObject shop = (GameObject)Instantiate(Utility.GetPrefab("ShopMenuMain"), Vector3.zero, Quaternion.identity);
        shop.name = "ShopMenuMain";
        shop.GetComponent<ShopMenuMain>().parentView = gameObject;
    }
    
    void ProfileBtnClicked()
    {
    	gameObject.SetActive(false);

        GameObject profile = (GameObject)Instantiate(Utility.GetPrefab("MyProfile"), Vector3.zero, Quaternion.identity);
        profile.name = "MyProfile";
        profile.GetComponent<MyProfile>().parentView = gameObject;
    }
    
    void SettingBtnClicked()
    {
    	gameObject.SetActive(false);

        GameObject setting = (GameObject)Instantiate(Utility.GetPrefab("MySetting"), Vector3.zero, Quaternion.identity);
        setting.name = "MySetting";
        setting.GetComponent<MySetting>().parentView = gameObject;
    }
    
    void MyAlbumBtnClicked()
    {
    	// The album is a separate scene; prevSceneMode tells the next StartIntroMenu to show the
    	// list directly.
    	AppManager.Instance.prevSceneMode = Globals.SceneMode.Intro;
        Application.LoadLevel("MyAlbum");
    }
    
    void RubyBtnClicked()
    {
    	gameObject.SetActive(false);

        GameObject chargeRuby = (GameObject)Instantiate(Utility.GetPrefab("ChargeRuby"), Vector3.zero, Quaternion.identity);
        chargeRuby.name = "ChargeRuby";
        chargeRuby.GetComponent<ChargeRuby>().parentView = gameObject;
    }
    
    void InviteBtnClicked()
    {
    	// Only shows the recommend popup; its confirm in PopupBtnClicked sends the share link.
    	Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_AppRecommand, MsgType.Alert);
    }
    
    void AvatarClicked(GameObject sender)
    {
    	// Started as a coroutine because the frames load over several frames and the scene change
    	// waits for an animation.
    	StartCoroutine(AvatarSFXEnded(sender));
    	
    }
    
    IEnumerator AvatarSFXEnded(GameObject sender)
    {
        // The clicked character's tag ("0" or "1") becomes avatarSelected, which Update uses to
        // place the eye frames.
        AppManager.Instance.avatarSelected = sender.tag;
        
        SoundManager.StopMusic();
        
        // Frames from an earlier pick are cleared so the two lists start empty and stay aligned.
        avatarAniList.Clear();
		avatarAniPosList.Clear();

		// The frame folder is character<tag + 1>_ani under the prologue folder; tag "1" reads
		// character2_ani. Frames play in the order Directory.GetFiles returns them.
		string[] aniFiles = Directory.GetFiles(Globals.itemPath + AppManager.Instance.packageSelected + "/" + Globals.strPrologue + "/" + "character" + (int.Parse(sender.tag) + 1) + "_ani/");
		foreach (string anifile in aniFiles) {
			WWW www = new WWW("file://" + anifile);
			yield return www;
			
			// Only files that load as a texture and have a .png extension are kept. The last two
			// underscore tokens give the offset: "eye_03_40_12.png" gives (40, 12).
			if (www.texture != null) {
				string[] slushToken = anifile.Split(new Char[] { '/' });
				string filename = slushToken[slushToken.Length-1];
				string[] dotToken = filename.Split(new Char[] { '.' });
				if (dotToken[1] == "png") {
					string[] nameToken = dotToken[0].Split(new Char[] { '_' });
					Vector2 aniPos = new Vector2(float.Parse(nameToken[nameToken.Length-2]), float.Parse(nameToken[nameToken.Length-1]));
					avatarAniPosList.Add(aniPos);
					avatarAniList.Add(www.texture);
				}
			}
			www.Dispose();
		}
		// Starting the animation here lets Update begin drawing frames while this coroutine goes
		// on.
		StartEyeAnimation();

		//-- play avatar sfx
		if( AppManager.Instance.isSound == (int)Globals.Toggle.On ) {
			SoundManager.PlaySFX( SoundManager.Load( "avatar_select" ) );
		}
		
		// Before loading the designer the music setting is changed from the true set in
		// SetSoundState.
		SoundManager.SetIgnoreLevelLoad(false);

		// Waits for the selection sprite animation, which Update restarts on the first eye frame,
		// before loading the designer.
		while (sprAvatarSelectAni.GetComponent<UISpriteAnimation>().isPlaying) {
			yield return null;
		}
		sprAvatarSelectAni.SetActive(false);
		
    	AppManager.Instance.prevSceneMode = Globals.SceneMode.Intro;   	
		// prevSceneMode stays Intro here; the designer scene's code decides what StartIntroMenu
		// sees on return.
		Application.LoadLevel("designer");
    }
    
    void StartEyeAnimation() {
	 	// The touch hints are hidden as soon as a character is picked.
	 	sprTouch1.SetActive(false);
	 	sprTouch2.SetActive(false);
	 	 	
        isEyeAnimation = true;
        eyeAnimationIndex = 0;
        eyeAnimationPingPong = 0;
        animationTime = 0;
    }
    
    void PackageClicked(GameObject sender)
    {
    	// The row's name is its index in packageItems, as InitPackageList set it.
    	packageIndex = int.Parse(sender.name);
    	
        // Type "3" packages are not open yet; the user only gets a message.
        if (AppManager.Instance.packageItems[packageIndex].type == "3")
        {
        	Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NotAvailablePackage, MsgType.Alert);
		    return;
        }
        
        // An installed package opens its avatar view. One that is not installed opens the shop
        // detail in buy mode, with this menu deactivated.
        if (Directory.Exists(Globals.itemPath + AppManager.Instance.packageItems[packageIndex].code)) {
            AppManager.Instance.packageSelected = AppManager.Instance.packageItems[packageIndex].code;
            StartCoroutine(LoadPackageAvatarPrologue());
        } else {
        	// The item is stored in AppManager for the detail menu before that menu is created.
        	AppManager.Instance.buyingPackageItem = AppManager.Instance.packageItems[packageIndex];
        	gameObject.SetActive(false);

            GameObject shopMenuDetail = (GameObject)Instantiate(Utility.GetPrefab("ShopMenuDetail"), Vector3.zero, Quaternion.identity);
            shopMenuDetail.name = "ShopMenuDetail";
            shopMenuDetail.GetComponent<ShopMenuDetail>().parentView = gameObject;
            shopMenuDetail.GetComponent<ShopMenuDetail>().CurDetailMode = ShopMenuDetail.DetailMode.BuyPackage;
        }
    }
    
    void PackageBuyClicked(GameObject sender)
    {
    	Debug.Log ("PackageBuyClicked : " + sender.transform.parent.name);
    	// The buy button is a child of its row, so the row's name gives the item's index.
    	packageIndex = int.Parse(sender.transform.parent.name);
    	
        if (AppManager.Instance.packageItems[packageIndex].type == "3")
        {
        	Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NotAvailablePackage, MsgType.Alert);
		    return;
        }
        
        // Unlike a row click, the buy button first checks for a pending update, whose popup
        // confirm opens the detail view using packageIndex.
        if (AppManager.Instance.packageItems[packageIndex].isUpdate) {
        	Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_PackageUpdate, MsgType.Select);
		    return;
        }
        
        if (Directory.Exists(Globals.itemPath + AppManager.Instance.packageItems[packageIndex].code)) {
            AppManager.Instance.packageSelected = AppManager.Instance.packageItems[packageIndex].code;
            StartCoroutine(LoadPackageAvatarPrologue());
        } else {
        	AppManager.Instance.buyingPackageItem = AppManager.Instance.packageItems[packageIndex];
        	gameObject.SetActive(false);

            GameObject shopMenuDetail = (GameObject)Instantiate(Utility.GetPrefab("ShopMenuDetail"), Vector3.zero, Quaternion.identity);
            shopMenuDetail.name = "ShopMenuDetail";
            shopMenuDetail.GetComponent<ShopMenuDetail>().parentView = gameObject;
            shopMenuDetail.GetComponent<ShopMenuDetail>().CurDetailMode = ShopMenuDetail.DetailMode.BuyPackage;
        }
    }
    
    void PopupBtnClicked(GameObject sender)
	{
		// The pressed button is a child of the popup panel, which holds the message id; the button
		// tagged "0" is the one acted on below.
		GameObject parent = sender.transform.parent.gameObject;
		PopupManager myPopup = parent.GetComponent<PopupManager>();
		
		//-- Network
		if (myPopup.msgId == MsgId.Msg_NetworkError2) {
			// The error popups share one rule: if the start watchdog fired, the app quits;
			// otherwise AppExistProcess is called.
			if(sender.tag == "0") {
				if( isStartError == false )
				{
					AppManager.Instance.AppExistProcess();
				}
				else
				{
					Application.Quit();
				}
			}
		} else if (myPopup.msgId == MsgId.Msg_NetworkUnKnownError) {
			if(sender.tag == "0") {
				if( isStartError == false )
				{
					AppManager.Instance.AppExistProcess();
				}
				else
				{
					Application.Quit();
				}
			}
		} else if (myPopup.msgId == MsgId.Msg_NetworkDisconnected) {
			if(sender.tag == "0") {
				if( isStartError == false )
				{
					AppManager.Instance.AppExistProcess();
				}
				else
				{
					Application.Quit();
				}
			}
		//-- App Use
		} else if (myPopup.msgId == MsgId.Msg_ExistUpdateVersion) {
			if(sender.tag == "0") {
				// The store URL depends on Globals.MARKET.
				if (Globals.MARKET == "GO") {
				    Application.OpenURL(Globals.MARKET_ANDROID_URL);
				} else {
				    Application.OpenURL(Globals.MARKET_TSTORE_URL);
				}
				// This return skips the Destroy below, so the update popup stays open after
				// opening the store.
				return;
			}
		} else if (myPopup.msgId == MsgId.Msg_ExtractingFailed) {
			if(sender.tag == "0") {
				if( isStartError == false )
				{
					AppManager.Instance.AppExistProcess();
				}
				else
				{
					Application.Quit();
				}
			}
		} else if (myPopup.msgId == MsgId.Msg_RubyLacked) {
			if(sender.tag == "0") {
				// A ruby shortage opens the ruby charge menu in the same way RubyBtnClicked does.
				gameObject.SetActive(false);

		        GameObject chargeRuby = (GameObject)Instantiate(Utility.GetPrefab("ChargeRuby"), Vector3.zero, Quaternion.identity);
		        chargeRuby.name = "ChargeRuby";
		        chargeRuby.GetComponent<ChargeRuby>().parentView = gameObject;
			}
		} else if (myPopup.msgId == MsgId.Msg_PackageUpdate) {
			if(sender.tag == "0") {
				// packageIndex still holds the row from PackageBuyClicked, so the update opens the
				// same package in the shop detail.
				AppManager.Instance.buyingPackageItem = AppManager.Instance.packageItems[packageIndex];
	        	gameObject.SetActive(false);
	
	            GameObject shopMenuDetail = (GameObject)Instantiate(Utility.GetPrefab("ShopMenuDetail"), Vector3.zero, Quaternion.identity);
	            shopMenuDetail.name = "ShopMenuDetail";
	            shopMenuDetail.GetComponent<ShopMenuDetail>().parentView = gameObject;
	            shopMenuDetail.GetComponent<ShopMenuDetail>().CurDetailMode = ShopMenuDetail.DetailMode.BuyPackage;
			}
		} else if (myPopup.msgId == MsgId.Msg_AppQuit) {
			if(sender.tag == "0") {
				if( isStartError == false )
				{
					AppManager.Instance.AppExistProcess();
				}
				else
				{
					Application.Quit();
				}
			}
		} else if (myPopup.msgId == MsgId.Msg_AppRecommand) {
			if(sender.tag == "0") {
				// The recommend confirm sends a share link with the app name, push message text
				// and link image URL through the native interface.
				AndroidInterface.Instance.OnKakaoRealLink(StringText.Get(StringId.Str_AppName),StringText.Get(StringId.Str_PushMsg),Globals.KAKAO_LINKIMG_URL);
			}
		}

		// The whole popup is closed through its UI root after any button except the update
		// confirm.
		Destroy(myPopup.uiRoot);
	}
    #endregion
    
    #region Enum
    
    /// <summary>
    /// Intro is the first member, so it is the value _curDisplay has before CurDisplay is ever set.
    /// </summary>
    enum DisplayState
    {
        Intro,
        Package,
        Avatar,
    }
    #endregion
}
