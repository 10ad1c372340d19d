/*
 * Runs a photo album screen with two views: a scrolling list of PNG thumbnails read from
 * Globals.galleryPath, and a detail view for one chosen image. Awake finds the scene objects,
 * wires each button to a method of this class by name and applies the language atlas. Start makes
 * sure the folder exists, shows the list view and builds the items. Item objects and their file
 * paths sit in two parallel lists at the same index, and each item is named with that index.
 * Clicking, deleting, uploading and sharing all find their file through that index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using Ionic.Zip;

public class MyAlbum : MonoBehaviour
{
    #region [Ref object]
    Camera nguiCamera;
    GameObject rootGalleryList;
    GameObject rootGalleryDetail;
    /// <summary>
    /// Holds the Detailed object found in Awake; views switch it on and off later, so this stored
    /// reference is how it is reached once inactive.
    /// </summary>
    GameObject rootDetailed;
    // GalleryList
    GameObject panelListTop;
    GameObject btnListTopPrev;
    GameObject sprListTopTitle;
    GameObject panelItemScroll;
    GameObject gridItemScroll;
    GameObject btnDelete;
    GameObject btnCancel;
    GameObject lblMessage;
    //GalleryDetail
    GameObject panelShare;
    GameObject btnBoard;
    GameObject btnShare;
    GameObject panelDetailTop;
    GameObject btnPhoneDesign;
    GameObject btnDetailPrev;
    GameObject sprDetailTitle;
    #endregion

    /// <summary>
    /// Scratch reference reused while wiring each button; it keeps no meaning between uses.
    /// </summary>
    UIButtonMessage btnMsg;
	StringBuilder sb = new StringBuilder();

    //Private variable
    enum ViewMode
    {
        GalleryList,
        GalleryDetail
    }
    ViewMode _curViewMode;
    Detailed detailed;

    //Public variable
    public int selectedDetailIndex;
    /// <summary>
    /// Thumbnail objects parallel to galleryFiles: entry i of both lists belongs to the same image,
    /// and the item's name is the string of i.
    /// </summary>
    List<GameObject> galleryList = new List<GameObject>();
    public List<string> galleryFiles = new List<string>();

    /// <summary>
    /// Drops scene references, clears both lists and the builder, then unloads unused assets and
    /// forces a collection. It also hides the ad banner so the shared flag in Globals stays false
    /// once this screen is gone.
    /// </summary>
    void OnDestroy()
    {
        nguiCamera = null;
        rootGalleryList = null;
        rootGalleryDetail = null;
        rootDetailed = null;
        // GalleryList
        panelListTop = null;
        btnListTopPrev = null;
        sprListTopTitle = null;
        panelItemScroll = null;
        gridItemScroll = null;
        btnDelete = null;
        btnCancel = null;
        lblMessage = null;
        //GalleryDetail
        panelShare = null;
        btnBoard = null;
        btnShare = null;
        panelDetailTop = null;
        btnPhoneDesign = null;
        btnDetailPrev = null;
        sprDetailTitle = null;

        if (galleryList != null)
        {
            galleryList.Clear();
            galleryList = null;
        }
        if (galleryFiles != null)
        {
            galleryFiles.Clear();
            galleryFiles = null;
        }
        
        btnMsg = null;
		if(sb != null)
		{
			sb.Remove(0, sb.Length);
			sb = null;
		}
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		AndroidInterface.Instance.HideADBanner();
		Globals.isAdBanner = false;
    }
    
    /// <summary>
    /// Picks one language atlas and puts it on the button backgrounds and titles, resizing each
    /// sprite to its new image. Any language code not matched here falls back to the default atlas.
    /// It relies on the references found earlier in Awake, so it must run after them.
    /// </summary>
    void SetLanguages()
    {
        string curLanguage = Utility.GetLanguage();
        UIAtlas atlasLanguage = null;
        
        if(curLanguage == "eng")
        {
            atlasLanguage = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile_Eng");
        }
        else if(curLanguage == "chn_gan")
        {
	        atlasLanguage = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile_Chn_bun");
        }
        else if (curLanguage == "jpn")
        {
            atlasLanguage = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile_Jpn");
        }
        else
        {
            atlasLanguage = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile");
        }
        
        Utility.FindGameObject(btnBoard, "Background").GetComponent<UISprite>().atlas = atlasLanguage;
        Utility.FindGameObject(btnBoard, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(btnShare, "Background").GetComponent<UISprite>().atlas = atlasLanguage;
        Utility.FindGameObject(btnShare, "Background").GetComponent<UISprite>().MakePixelPerfect();

		//next icon
		if(Utility.GetLanguage() == "kor" && Globals.MARKET == "GO")
		{
			Utility.FindGameObject(btnPhoneDesign, "Background").GetComponent<UISprite>().atlas = atlasLanguage;
	        Utility.FindGameObject(btnPhoneDesign, "Background").GetComponent<UISprite>().MakePixelPerfect();
		}

        Utility.FindGameObject(btnDetailPrev, "Background").GetComponent<UISprite>().atlas = atlasLanguage;
        Utility.FindGameObject(btnDetailPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();

        sprDetailTitle.GetComponent<UISprite>().atlas = atlasLanguage;
        sprDetailTitle.GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(btnListTopPrev, "Background").GetComponent<UISprite>().atlas = atlasLanguage;
        Utility.FindGameObject(btnListTopPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();

        sprListTopTitle.GetComponent<UISprite>().atlas = atlasLanguage;
        sprListTopTitle.GetComponent<UISprite>().MakePixelPerfect();
    }
    
    void Awake()
    {
        // Sets the UI root height from the app's fixed value before the child objects are looked
        // up.
        UIRoot uiRoot = gameObject.GetComponent<UIRoot>();
        uiRoot.manualHeight = Utility.GetAppFixedManualHeight();
        nguiCamera = Utility.FindGameObject(gameObject, "Camera").camera;
        rootGalleryList = Utility.FindGameObject(gameObject, "GalleryList");
        rootGalleryDetail = Utility.FindGameObject(gameObject, "GalleryDetail");
        // GameObject.Find only finds active objects, so Detailed must be active when Awake runs.
        // Start's switch to the list view deactivates it, so it cannot be found again afterwards.
        rootDetailed = GameObject.Find("Detailed");

        detailed = rootDetailed.GetComponent<Detailed>();

        panelListTop = Utility.FindGameObject(rootGalleryList, "PanelListTop");
        btnListTopPrev = Utility.FindGameObject(panelListTop, "BtnPrev");
        sprListTopTitle = Utility.FindGameObject(panelListTop, "SprTitle");
        panelItemScroll = Utility.FindGameObject(rootGalleryList, "PanelItemScroll");
        gridItemScroll = Utility.FindGameObject(panelItemScroll, "Grid");
        btnDelete = Utility.FindGameObject(panelListTop, "BtnDelete");
        btnCancel = Utility.FindGameObject(panelListTop, "BtnCancel");
        lblMessage = Utility.FindGameObject(panelItemScroll, "LblMessage");

        // UIButtonMessage calls the method named in functionName on the target object. Renaming a
        // click handler means changing the matching string here too, or clicks are silently lost.
        btnMsg = btnListTopPrev.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "ListPrevBtnClicked";

        btnMsg = Utility.FindGameObject(panelListTop, "BtnDelete").GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "ListDeleteBtnClicked";

        btnMsg = btnCancel.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "ListCancelBtnClicked";

        panelShare = Utility.FindGameObject(rootGalleryDetail, "PanelShare");
        btnBoard = Utility.FindGameObject(panelShare, "BtnBoard");
        btnShare = Utility.FindGameObject(panelShare, "BtnShare");
        panelDetailTop = Utility.FindGameObject(rootGalleryDetail, "PanelDetailTop");

        btnPhoneDesign = Utility.FindGameObject(panelDetailTop, "BtnPhoneDesign");
        btnDetailPrev = Utility.FindGameObject(panelDetailTop, "BtnPrev");
        sprDetailTitle = Utility.FindGameObject(panelDetailTop, "SprTitle");

        btnMsg = btnDetailPrev.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "DetailPrevBtnClicked";

		// The phone design button is wired and shown only for this language and market pair, and
		// hidden otherwise.
		if(Utility.GetLanguage() == "kor" && Globals.MARKET == "GO")
		{
	        btnMsg = btnPhoneDesign.GetComponent<UIButtonMessage>();
	        btnMsg.target = gameObject;
	        btnMsg.functionName = "PhoneDesignBtnClicked";
			btnPhoneDesign.SetActive(true);
		}
		else
		{
			btnPhoneDesign.SetActive(false);
		}

        btnMsg = btnBoard.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "DetailBoardBtnClicked";

        btnMsg = btnShare.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "DetailShareBtnClicked";

        lblMessage.SetActive(false);
        SetLanguages();
    }

    void Start()
    {
		lblMessage.GetComponent<UILabel>().text = StringText.Get (StringId.Str_NoGalleryItem);
		
        // Directory.GetFiles throws if the folder is missing, so it is created first; a new folder
        // gives an empty list and the "no items" label.
        if (!Directory.Exists(Globals.galleryPath))
        {
            Directory.CreateDirectory(Globals.galleryPath);
        }

        CurViewMode = ViewMode.GalleryList;
        InitGalleryItems();
    }

    void Update()
    {
        // Escape is handled in priority order. It is ignored while loading or in progress;
        // otherwise it closes an open popup first, then returns from detail to list, and finally
        // leaves the album from the list view.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing())
            {
                return;
            }
            else if (AppManager.Instance.IsPopup())
            {
                AppManager.Instance.RemovePopup();
            }
            else if (CurViewMode == ViewMode.GalleryDetail)
            {
                DetailPrevBtnClicked();
            }
            else if (CurViewMode == ViewMode.GalleryList)
            {
                ListPrevBtnClicked();
            }
        }
    }
    
    void OnEnable()
    {
        
    }

    void OnDisable()
    {
        AndroidInterface.Instance.HideADBanner();
        Globals.isAdBanner = false;
    }
    
    #region [My Albam]
    /// <summary>
    /// Setting the mode does more than store it. It activates the matching roots, sets how the
    /// camera clears, and shows or hides the ad banner while keeping Globals.isAdBanner in step.
    /// </summary>
    ViewMode CurViewMode
    {
        get
        {
            return _curViewMode;
        }
        set
        {
            _curViewMode = value;

            switch (_curViewMode)
            {
                case ViewMode.GalleryList:
                    nguiCamera.clearFlags = CameraClearFlags.SolidColor;
                    // #f0f0f0 = 240/16 = 15 = f / 255 = 0.9411765
                    nguiCamera.backgroundColor = new Color(0.9411765f, 0.9411765f, 0.9411765f, 1.0f);
                    rootGalleryList.SetActive(true);
                    rootGalleryDetail.SetActive(false);
                    rootDetailed.SetActive(false);
					AndroidInterface.Instance.ShowADBanner();
					Globals.isAdBanner = true;
                    break;
                case ViewMode.GalleryDetail:
                    // The camera stops clearing in the detail view and the Detailed object is
                    // switched on, then told to set up its center texture.
                    nguiCamera.clearFlags = CameraClearFlags.Nothing;
                    rootGalleryList.SetActive(false);
                    rootGalleryDetail.SetActive(true);
                    rootDetailed.SetActive(true);
                    detailed.SetGalleryCenterTexture();
					AndroidInterface.Instance.HideADBanner();
					Globals.isAdBanner = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from disk and leaves delete selection mode by hiding Cancel. Only files
    /// whose text after the first dot is exactly "png" become items. For example, with a.png, b.txt
    /// and c.png, the items are "0" and "1", and c.png is galleryFiles[1]. idx counts only added
    /// items, so names always match list positions.
    /// </summary>
    void InitGalleryItems()
    {
        ClearGalleryItems();
        btnCancel.SetActive(false);

        string[] files = Directory.GetFiles(Globals.galleryPath);

        if (files.Length > 0)
        {
            int idx = 0;
            foreach (string f in files)
            {
                string[] arPath = f.Split('/');
                string fileName = arPath[arPath.Length-1];
                string[] arFileName = fileName.Split('.');

                // A name with no dot gives a one-element array here.
                if (arFileName[1] == "png")
                {
                    GameObject item = Instantiate(Utility.GetPrefab("MyAlbumScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
                    item.transform.parent = gridItemScroll.transform;
                    item.transform.localScale = Vector3.one;
                    item.name = Convert.ToString(idx);

                    btnMsg = item.GetComponent<UIButtonMessage>();
                    btnMsg.target = gameObject;
                    btnMsg.functionName = "GalleryItemClicked";

                    // The texture arrives later through a coroutine, so the item is shown before
                    // its image is loaded.
                    SetGalleryItemTexture(item, f);
                    GameObject chbCheck = Utility.FindGameObject(item, "ChbCheck");
                    chbCheck.GetComponent<UICheckbox>().isChecked = false;
                    chbCheck.SetActive(false);

                    galleryList.Add(item);
                    galleryFiles.Add(f);
                    
                    idx++;
                }
            }

            // The folder may hold files but no PNGs; that case is treated like an empty folder.
            if (idx > 0)
            {
                lblMessage.SetActive(false);
                btnDelete.GetComponent<UIImageButton>().isEnabled = true;
                gridItemScroll.GetComponent<UIGrid>().Reposition();
                panelItemScroll.GetComponent<UIPanel>().Refresh();
            }
            else
            {
                lblMessage.SetActive(true);
                btnDelete.GetComponent<UIImageButton>().isEnabled = false;
            }
        }
        else
        {
            lblMessage.SetActive(true);
            btnDelete.GetComponent<UIImageButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// DestroyImmediate takes old items off the grid at once, so the Reposition later in the same
    /// rebuild lays out only the new ones; Destroy would leave them as children until the frame
    /// ends.
    /// </summary>
    void ClearGalleryItems()
    {
        foreach (GameObject t in galleryList)
        {
            DestroyImmediate(t);
        }
        galleryList.Clear();
        galleryFiles.Clear();
    }

    void SetGalleryItemTexture(GameObject item, string path)
    {
        StartCoroutine(LoadGalleryItemTexture(item, path));
    }

    IEnumerator LoadGalleryItemTexture(GameObject item, string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        GameObject texObj = Utility.FindGameObject(item, "TexImage");
        UITexture itemTexture = texObj.GetComponent<UITexture>();
        itemTexture.material.mainTexture = www.texture;
        itemTexture.depth++;
        texObj.SetActive(true);
        
        www.Dispose();
    }

    void GalleryItemClicked(GameObject sender)
    {
        // The item name set in InitGalleryItems is its list index, so it parses straight back into
        // the index used for galleryFiles.
        selectedDetailIndex = int.Parse(sender.name);
        CurViewMode = ViewMode.GalleryDetail;
    }

    /// <summary>
    /// Goes back to the previous scene and hides the banner first. Before going to Designer or the
    /// gallery board, it records MyAlbum as the previous scene; the Intro branch does not. For any
    /// other previous mode, only the banner is hidden.
    /// </summary>
    void ListPrevBtnClicked()
    {
	    AndroidInterface.Instance.HideADBanner();
	    Globals.isAdBanner = false;
        if (AppManager.Instance.prevSceneMode == Globals.SceneMode.Intro)
        {
			Application.LoadLevel("Intro");
        }
        else if (AppManager.Instance.prevSceneMode == Globals.SceneMode.Designer)
        {
			AppManager.Instance.prevSceneMode = Globals.SceneMode.MyAlbum;
			Application.LoadLevel("Designer");
        }
        else if (AppManager.Instance.prevSceneMode == Globals.SceneMode.GalleryBoard)
        {
            sb.Remove(0, sb.Length);
            sb.Append("http://gallery.example:8080/designer_gallery/page_gallery_list.jsp?");
            sb.Append("user_code=");
            sb.Append(AppManager.Instance.userInfo.userCode);
            sb.Append("&");
            sb.Append("nick_name=");
            // Escaping the nickname keeps characters like spaces or '&' from breaking the query
            // string; "a b" becomes "a%20b".
            sb.Append(Uri.EscapeDataString(AppManager.Instance.userInfo.nickName));
            
			AppManager.Instance.prevSceneMode = Globals.SceneMode.MyAlbum;
            AndroidInterface.Instance.OpenGallery(sb.ToString());
        }
    }

    //ClickEvents
    void ListDeleteBtnClicked()
    {
        // Delete works in two steps, and Cancel being visible is the only state that tells them
        // apart. The first press shows the checkboxes. The second press asks for confirmation if
        // any box is checked, or shows an alert if none are.
        if (!btnCancel.activeSelf)
        {
            btnCancel.SetActive(true);
            foreach (GameObject t in galleryList)
            {
                GameObject chbCheck = Utility.FindGameObject(t, "ChbCheck");
                chbCheck.SetActive(true);
            }
        }
        else
        {
            bool isSelected = false;
            foreach (GameObject t in galleryList)
            {
                GameObject chbCheck = Utility.FindGameObject(t, "ChbCheck");
                if (chbCheck.GetComponent<UICheckbox>().isChecked)
                {
                    isSelected = true;
                    break;
                }
            }

            if (isSelected)
            {
                Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_AlbumDeleteImage, MsgType.Select);
            }
            else
            {
                Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_AlbumNoneSelect, MsgType.Alert);
            }
        }
    }

    /// <summary>
    /// Deletes every checked file by matching galleryList[i] to galleryFiles[i], so it must run
    /// before the lists are rebuilt. The rebuild afterwards reloads from disk and leaves selection
    /// mode.
    /// </summary>
    void DeleteSelectedGalleryFiles()
    {
        for (int i = 0; i < galleryList.Count; i++)
        {
            GameObject chbCheck = Utility.FindGameObject(galleryList[i], "ChbCheck");
            if (chbCheck.GetComponent<UICheckbox>().isChecked)
            {
                File.Delete(galleryFiles[i]);
            }
        }
        InitGalleryItems();
    }

    /// <summary>
    /// Unchecks and hides every checkbox so the next delete press starts again from the first step.
    /// </summary>
    void ListCancelBtnClicked()
    {
        btnCancel.SetActive(false);
        foreach (GameObject t in galleryList)
        {
            GameObject chbCheck = Utility.FindGameObject(t, "ChbCheck");
            chbCheck.GetComponent<UICheckbox>().isChecked = false;
            chbCheck.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the detail view before switching back, because the mode setter turns the Detailed
    /// object off.
    /// </summary>
    void DetailPrevBtnClicked()
    {
        detailed.InitDetailed();
        CurViewMode = ViewMode.GalleryList;
    }

    void DetailBoardBtnClicked()
    {
        // The upload prefab is created with no parent and gets the selected file path and this
        // object as its parent view before InitUpload runs.
        GameObject item = Instantiate(Utility.GetPrefab("GalleryUpload"), Vector3.zero, Quaternion.identity) as GameObject;
        item.transform.localScale = Vector3.one;
        item.name = "GalleryUpload";

        GalleryUpload galleryUpload = item.GetComponent<GalleryUpload>();
        galleryUpload.parentView = gameObject;
        galleryUpload.uploadFilePath = galleryFiles[selectedDetailIndex];
        galleryUpload.InitUpload();
    }

    void DetailShareBtnClicked()
    {
        // Shares the selected file, then sends a tracking event only when Globals enables
        // tracking.
        AndroidInterface.Instance.DoShare(galleryFiles[selectedDetailIndex]);
        if (Globals.USE_PARTY_TRACK)
        {
            Partytrack.sendEvent(Globals.PT_TRK_EVENT_LINKEDSNS);

        }
    }

    /**
	 * 폰에니메이션 디자인 실행
	 */
	private void PhoneDesignBtnClicked()
	{
		// Opens the selected image in the phone design app when it is installed, otherwise opens
		// its download page.
		if(AndroidInterface.Instance.IsAppExist(Globals.PHONE_DESIGN_NAME)==true)
		{
			AndroidInterface.Instance.StartCharmDesignApp(galleryFiles[selectedDetailIndex]);
		}
		else
		{	
			Application.OpenURL(Globals.PHONE_DESIGN_URL);
		}
	}

    /// <summary>
    /// Handles buttons on popups opened by this screen. Files are deleted only for the delete
    /// confirmation with the OK tag; every button on any popup then destroys that popup's root.
    /// </summary>
    void PopupBtnClicked(GameObject sender)
    {
        GameObject popup = sender.transform.parent.gameObject;
        PopupManager popupManager = popup.GetComponent<PopupManager>();

        if (popupManager.msgId == MsgId.Msg_AlbumDeleteImage)
        {
            if (sender.tag == "0")   //OK
            {
                DeleteSelectedGalleryFiles();
            }
        }

        Destroy(popupManager.uiRoot);
    }
	#endregion
}
