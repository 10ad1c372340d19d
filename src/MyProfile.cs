/*
 * Builds and drives a profile screen with three views that are swapped by the CurViewMode setter:
 * the profile itself, a one-line text editor for nickname or introduction, and a favourites list.
 * Awake resolves every widget by child name and routes button clicks by method name. Start then
 * fills labels, loads the photo and builds the owned-book grid. Edits and photo changes are sent
 * through AndroidInterface as pipe-separated strings, with results coming back through the public
 * completion methods. The favourites list is fetched with CMD013 whenever that view opens, and
 * deletions are sent as a chain of CMD012 requests.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class MyProfile : MonoBehaviour {
	
	/// <summary>
	/// Chooses which of the three child views is active; assigning CurViewMode (not _viewMode) also
	/// shows or hides them and starts the matching side effects.
	/// </summary>
	enum ViewMode
	{
		Profile,
		InputText,
		Favor
	};
	
	/// <summary>
	/// Chooses which profile field the input view edits; it decides the guide text, the length
	/// limit and which field TopInputSubmitBtnClicked fills.
	/// </summary>
	enum InputMode
	{
		Name,
		Intro
	};
	
	GameObject profileView		= null;
	GameObject inputView		= null;
	GameObject favorView		= null;
	
	GameObject panelProfileTop		= null;
	GameObject btnProfileTopPrev	= null;
	GameObject sprProfileTopTitle	= null;
		
	GameObject panelProfile		= null;
	
	GameObject profile1			= null;
	GameObject btnProfile		= null;
	GameObject texProfile		= null;
	GameObject sprLoading		= null;
	UILabel lblFavor			= null;
	UILabel lblName				= null;
	UILabel lblIntro			= null;
	
	GameObject profile2			= null;
	GameObject panelMyBookScroll = null;
	GameObject gridMyBook		= null;

	GameObject profile3			= null;
	GameObject profile4			= null;

	GameObject panelInputTop		= null;
	GameObject btnInputTopPrev		= null;
	GameObject btnInputTopSubmit	= null;
	GameObject sprInputTopTitle		= null;
	
	GameObject panelInput		= null;
	UILabel lblGuide			= null;
	UIInput inputText			= null;
	GameObject btnDelete		= null;
	
	GameObject panelFavorTop		= null;
	GameObject btnFavorPrev			= null;
	GameObject sprFavorTitle		= null;
	
	GameObject panelMyFavor			= null;
	GameObject lblMyFavorMessage	= null;
	UILabel lblMyFavorTitle			= null;
	UILabel lblFavorCount			= null;
	
	GameObject panelFavorScroll		= null;
	GameObject gridFavorScroll		= null;
	
	GameObject btnFavorTopCancel	= null;
	GameObject btnFavorTopDelete	= null;
	
	ViewMode _viewMode			= ViewMode.Profile;
	InputMode _inputMode		= InputMode.Name;
	
	/// <summary>
	/// Reused buffer for the pipe-separated strings sent to AndroidInterface; every builder clears
	/// it first, so its contents only last until the next send.
	/// </summary>
	StringBuilder sb			= new StringBuilder();
	
	/// <summary>
	/// Holds the spawned book grid items, built in the same order as myBooks; each item's name is
	/// its index into that list.
	/// </summary>
	List<GameObject> myBookList	= new List<GameObject>();
	List<PackageItem> myBooks	= new List<PackageItem>();
	UIButtonMessage btnMsg		= null;
	
	/// <summary>
	/// favorList and friends run in parallel: InitFavorList spawns item i for friends[i] and names
	/// it "i". DeleteSelectedFavorAlbum and FavorClicked depend on that pairing, so friends must
	/// not change without rebuilding favorList.
	/// </summary>
	List<GameObject> favorList		= new List<GameObject>();
	List<FriendInfo> friends		= new List<FriendInfo>();		
	/// <summary>
	/// Queue of friends still to delete on the server; DeleteSelectedFavorAlbum sends the first
	/// entry, and each successful CMD012 reply sends the next one.
	/// </summary>
	List<FriendInfo> deleteFriends	= new List<FriendInfo>();
	
	//부모로 돌아갈 객체, MyProfile 만들어진 객체가 부모임, MyProfile 창을 닫으면 부모창 나옴
	public GameObject parentView = null;
	
	#region Release
	/// <summary>
	/// Drops every widget and list reference, clears the buffers and asks Unity to unload unused
	/// assets and run a GC pass. It then hides the ad banner, because the view setters may have
	/// left it shown.
	/// </summary>
	void OnDestroy()
	{
		profileView			= null;
		inputView			= null;
		favorView			= null;
		
		panelProfileTop		= null;
		btnProfileTopPrev	= null;
		sprProfileTopTitle	= null;
		
		panelProfile		= null;
		
		profile1			= null;
		btnProfile			= null;
		texProfile			= null;
		sprLoading			= null;
		lblFavor			= null;
		lblName				= null;
		lblIntro			= null;
		
		profile2			= null;
		panelMyBookScroll	= null;
		gridMyBook			= null;
	
		profile3			= null;
		profile4			= null;
	
		panelInputTop		= null;
		btnInputTopPrev		= null;
		btnInputTopSubmit	= null;
		sprInputTopTitle	= null;
		
		panelInput			= null;
		lblGuide			= null;
		inputText			= null;
		btnDelete			= null;
		
		panelFavorTop		= null;
		btnFavorPrev		= null;
		sprFavorTitle		= null;
		
		panelMyFavor		= null;
		lblMyFavorMessage	= null;
		lblMyFavorTitle		= null;
		lblFavorCount		= null;

		panelFavorScroll	= null;
		gridFavorScroll		= null;		
		
		btnFavorTopCancel	= null;
		btnFavorTopDelete	= null;
		
		// Each list is cleared before being nulled; after this any late coroutine or callback that
		// touches these fields would hit null.
		if (myBookList != null) {
			myBookList.Clear();
			myBookList = null;
		}
		
		if (myBooks != null) {
			myBooks.Clear();
			myBooks = null;
		}
		
		if (favorList != null) {
			favorList.Clear();
			favorList = null;
		}
		
		if (friends != null) {
			friends.Clear();
			friends = null;
		}
		
		if (deleteFriends != null) {
			deleteFriends.Clear();
			deleteFriends = null;
		}
		
		btnMsg				= null;
	
		//부모 창 지정후 삭제안해줌
		parentView			= null;
		
		if (sb != null) {
			sb.Remove(0, sb.Length);
			sb	= null;
		}
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		AndroidInterface.Instance.HideADBanner();
		Globals.isAdBanner = false;
	}
	#endregion
	
	#region Language
	/// <summary>
	/// Picks the atlas from the language code, using the default atlas for any code not listed, and
	/// puts it on the title and top-button sprites of all three views. MakePixelPerfect resizes
	/// each sprite to its new image. It reads fields set in Awake, so it must run after those
	/// lookups.
	/// </summary>
	void SetLanguages()
	{
		string language = Utility.GetLanguage();
		Debug.Log("Language = " + language);
		
		UIAtlas atlas = null;
		if (language == "eng") {
			atlas = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile_Eng");
		}
		else if (language == "chn_gan") {
			atlas = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile_Chn_bun");
		}
		else if (language == "jpn") {
			atlas = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile_Jpn");
		}
		else {
			atlas = Utility.GetAtlas("AtlasNGUI/AtlasMyProfile");
		}
		
		// 즐겨찾기 상단부
		Utility.FindGameObject(btnFavorPrev, "Background").GetComponent<UISprite>().atlas = atlas;
		Utility.FindGameObject(btnFavorPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();
		sprFavorTitle.GetComponent<UISprite>().atlas = atlas;
		sprFavorTitle.GetComponent<UISprite>().MakePixelPerfect();
		
		// 입력부
		Utility.FindGameObject(btnInputTopPrev, "Background").GetComponent<UISprite>().atlas = atlas;
		Utility.FindGameObject(btnInputTopPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();
		Utility.FindGameObject(btnInputTopSubmit, "Background").GetComponent<UISprite>().atlas = atlas;
		Utility.FindGameObject(btnInputTopSubmit, "Background").GetComponent<UISprite>().MakePixelPerfect();
		sprInputTopTitle.GetComponent<UISprite>().atlas = atlas;
		sprInputTopTitle.GetComponent<UISprite>().MakePixelPerfect();
		
		// 프로파일
		Utility.FindGameObject(btnProfileTopPrev, "Background").GetComponent<UISprite>().atlas = atlas;
		Utility.FindGameObject(btnProfileTopPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();
		sprProfileTopTitle.GetComponent<UISprite>().atlas = atlas;
		sprProfileTopTitle.GetComponent<UISprite>().MakePixelPerfect();
	}
	#endregion
	
	#region 프로파일부 Creation
	/// <summary>
	/// Sets the UIRoot height, then finds every widget by child name under its view. Each
	/// UIButtonMessage is given this object as target and a method name, so renaming any handler
	/// below also means changing its string here.
	/// </summary>
	void Awake()
	{
		UIRoot uiRoot						= gameObject.GetComponent<UIRoot>();
		uiRoot.manualHeight 				= Utility.GetAppFixedManualHeight();
		
		profileView							= Utility.FindGameObject(gameObject, "ProfileView");
		inputView							= Utility.FindGameObject(gameObject, "InputView");
		favorView							= Utility.FindGameObject(gameObject, "FavorView");
		
		panelProfileTop						= Utility.FindGameObject(profileView, "PanelProfileTop");
		btnProfileTopPrev					= Utility.FindGameObject(panelProfileTop, "BtnPrev");
		sprProfileTopTitle					= Utility.FindGameObject(panelProfileTop, "SprTitle");
		
		panelProfile						= Utility.FindGameObject(profileView, "PanelProfile");
		profile1							= Utility.FindGameObject(panelProfile, "Profile1");
		btnProfile							= Utility.FindGameObject(profile1, "BtnProfile");

		texProfile							= Utility.FindGameObject(profile1, "TexProfile");
		sprLoading							= Utility.FindGameObject(profile1, "SprLoading");
		lblFavor							= Utility.FindGameObject(profile1, "LblFavor").GetComponent<UILabel>();
		lblName								= Utility.FindGameObject(Utility.FindGameObject(profile1, "BtnName"), "Label").GetComponent<UILabel>();
		lblIntro							= Utility.FindGameObject(Utility.FindGameObject(profile1, "BtnIntro"), "Label").GetComponent<UILabel>();
		
		profile2							= Utility.FindGameObject(panelProfile, "Profile2");
		panelMyBookScroll 					= Utility.FindGameObject(profile2, "PanelMyBookScroll");
		gridMyBook							= Utility.FindGameObject(panelMyBookScroll, "Grid");
	
		profile3							= Utility.FindGameObject(panelProfile, "Profile3");
		profile4							= Utility.FindGameObject(panelProfile, "Profile4");
	
	
		UIButtonMessage msg						= null;
		msg										= Utility.FindGameObject(panelProfileTop, "BtnPrev").GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "TopProfilePrevBtnClicked";
		
		msg										= btnProfile.GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "PhotoBtnClicked";
		
		msg										= Utility.FindGameObject(profile1, "BtnName").GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "NameBtnClicked";
		
		msg										= Utility.FindGameObject(profile1, "BtnIntro").GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "IntroBtnClicked";
		
		msg										= Utility.FindGameObject(profile3, "BtnGoMyAlbum").GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "GoMyAlbumBtnClicked";
		
		msg										= Utility.FindGameObject(profile4, "BtnGoFavorAlbum").GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "GoFavorAlbumBtnClicked";
		
		
		
		panelInputTop							= Utility.FindGameObject(inputView, "PanelInputTop");
		btnInputTopPrev							= Utility.FindGameObject(panelInputTop, "BtnPrev");
		btnInputTopSubmit						= Utility.FindGameObject(panelInputTop, "BtnSubmit");
		sprInputTopTitle						= Utility.FindGameObject(panelInputTop, "SprTitle");
		
		panelInput								= Utility.FindGameObject(inputView, "PanelInput");
		lblGuide								= Utility.FindGameObject(panelInput, "LblGuide").GetComponent<UILabel>();
		inputText								= Utility.FindGameObject(panelInput, "InputText").GetComponent<UIInput>();
		btnDelete								= Utility.FindGameObject(panelInput, "BtnDelete");

		msg										= btnInputTopPrev.GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "TopInputPrevBtnClicked";
		
		msg										= btnInputTopSubmit.GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "TopInputSubmitBtnClicked";
		
		msg										= btnDelete.GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "InputDeleteBtnClicked";
		
		
		
		panelFavorTop							= Utility.FindGameObject(favorView, "PanelFavorTop");
		btnFavorPrev							= Utility.FindGameObject(panelFavorTop, "BtnPrev");
		sprFavorTitle							= Utility.FindGameObject(panelFavorTop, "SprTitle");
		
		panelMyFavor							= Utility.FindGameObject(favorView, "PanelMyFavor");
		lblMyFavorMessage						= Utility.FindGameObject(panelMyFavor, "LblMessage");
		lblMyFavorTitle							= Utility.FindGameObject(panelMyFavor, "LblTitle").GetComponent<UILabel>();
		lblFavorCount							= Utility.FindGameObject(panelMyFavor, "LblFavorCount").GetComponent<UILabel>();
	
		panelFavorScroll						= Utility.FindGameObject(favorView, "PanelItemScroll");
		gridFavorScroll							= Utility.FindGameObject(panelFavorScroll, "Grid");
		
		btnFavorTopCancel						= Utility.FindGameObject(panelFavorTop, "BtnCancel");
		btnFavorTopDelete						= Utility.FindGameObject(panelFavorTop, "BtnDelete");
		
		msg										= btnFavorPrev.GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "TopFavorPrevBtnClicked";
		
		msg										= btnFavorTopDelete.GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "TopFavorDeleteBtnClicked";
		
		msg										= btnFavorTopCancel.GetComponent<UIButtonMessage>();
		msg.target								= gameObject;
		msg.functionName						= "TopFavorCancelBtnClicked";
		
		
		
		// Starting state: no photo spinner, no Cancel button (its visibility also marks
		// delete-selection mode) and no empty-list message.
		sprLoading.SetActive(false);
		btnFavorTopCancel.SetActive(false);
		lblMyFavorMessage.SetActive(false);
		
		SetLanguages();
	}
	#endregion
	
	/// <summary>
	/// UpdateUI runs before the photo load so labels are filled at once. A photo value equal to
	/// "profile_photo.png" is read from the local basePath, and any other non-blank value is
	/// fetched as a URL. A blank value hides the photo texture. Setting CurViewMode last shows the
	/// profile view and the banner.
	/// </summary>
	void Start()
	{
		UpdateUI();
		
		if (AppManager.Instance.userInfo.profilePhotoUrl != null && AppManager.Instance.userInfo.profilePhotoUrl.Trim() != string.Empty
			&& AppManager.Instance.userInfo.profilePhotoUrl.Length > 0) {
			
			if (AppManager.Instance.userInfo.profilePhotoUrl == "profile_photo.png") {
				StartCoroutine(LoadProfilePhotoFromFile(Globals.basePath + AppManager.Instance.userInfo.profilePhotoUrl));
			}
			else {
				StartCoroutine(LoadProfilePhotoFromURL(AppManager.Instance.userInfo.profilePhotoUrl));
			}
		}
		else {
			texProfile.SetActive(false);
		}

		InitMyBookList();
		CurViewMode = ViewMode.Profile;
	}
	
	/// <summary>
	/// Copies the current userInfo and localized strings into the labels. It is called on entering
	/// the profile view and after favourites change, so it reflects whatever userInfo holds at that
	/// moment.
	/// </summary>
	void UpdateUI()
	{
		//Profile1
		Utility.FindGameObject(profile1, "LblNameTitle").GetComponent<UILabel>().text = StringText.Get(StringId.Str_ProfileName);
		lblName.text = AppManager.Instance.userInfo.nickName;
		Utility.FindGameObject(profile1, "LblIntroTitle").GetComponent<UILabel>().text = StringText.Get(StringId.Str_ProfileIntro);
		// A blank comment shows the default intro text in grey. Because CurInputMode copies
		// lblIntro.text into the editor, editing an empty intro starts from this default text.
		if (AppManager.Instance.userInfo.comment.Trim() == string.Empty) {
			lblIntro.color = Color.grey;
			lblIntro.text = StringText.Get(StringId.Str_ProfileIntroDefault);
		}
		else {
			lblIntro.color = Color.black;
			lblIntro.text = AppManager.Instance.userInfo.comment;
		}
		
		//Profile2
		Utility.FindGameObject(profile2, "LblMyBookTitle").GetComponent<UILabel>().text = StringText.Get(StringId.Str_MyBook);
		
		//Profile3
		Utility.FindGameObject(profile3, "LblMyAlbumTitle").GetComponent<UILabel>().text = StringText.Get(StringId.Str_MyAlbum);
		
		//Profile4
		Utility.FindGameObject(profile4, "LblFavorAlbumTitle").GetComponent<UILabel>().text = StringText.Get(StringId.Str_FavorAlbum);
		
		
		//즐겨찾기
		lblFavor.text = Utility.GetMoneyFormatString(AppManager.Instance.userInfo.favor);
		
		// Counts the friends list as loaded, so it stays 0 until the first CMD013 reply arrives.
		lblFavorCount.text = Utility.GetMoneyFormatString(friends.Count);
		lblMyFavorMessage.GetComponent<UILabel>().text = StringText.Get(StringId.Str_NoFavorItem);
		Utility.FindGameObject(panelMyFavor, "LblTitle").GetComponent<UILabel>().text = StringText.Get(StringId.Str_FavorTitle);
	}
	
	/// <summary>
	/// Escape does nothing while loading or progress is shown, closes the top popup if one exists,
	/// and otherwise closes the whole screen through TopProfilePrevBtnClicked in every view mode.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing())
				return;
			
			if (AppManager.Instance.IsPopup()) {
				AppManager.Instance.RemovePopup();
				return;
			}

			TopProfilePrevBtnClicked();
			return;
		}
		
		
		switch(CurViewMode)
		{
			case ViewMode.Profile:
				break;
				
			// Every frame in the editor, the clear button is hidden when the text trims to empty
			// or to a single "|", and shown otherwise.
			case ViewMode.InputText:
				if (inputText.text.Trim() == string.Empty || inputText.text.Length <= 0 || inputText.text.Trim() == "|") {
					btnDelete.SetActive(false);
				}
				else {
					btnDelete.SetActive(true);
				}
				break;
				
			case ViewMode.Favor:
				break;
		}
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
		
	}

	/// <summary>
	/// Handles the CMD013 reply. "-1" and "0" are the disconnect and unknown-error codes. Any other
	/// string is parsed as JSON whose "CMD013" member is an array of friends, and it replaces the
	/// friends list before the items are rebuilt. The loading overlay is hidden in all three cases.
	/// </summary>
	void CMD013CallBackFavorList(string strJSON)
	{
		if(strJSON == "-1")
		{
			Debug.Log("CMD013CallBackFavorList : strJSON = -1");
			Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
		}
		else if(strJSON == "0")
		{
			Debug.Log("CMD013CallBackFavorList : strJSON = 0");
			Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
		}
		else
		{
			//형변환
			JsonData jd = JsonMapper.ToObject(strJSON);
			// jsonData is used only for its element count; the fields are read again from
			// jd["CMD013"][i].
			JsonData jsonData = JsonMapper.ToObject(jd["CMD013"].ToJson());
			
			friends.Clear();
			for(int i = 0;i < jsonData.Count; i++)
			{
				FriendInfo friendInfo = new FriendInfo();
				friendInfo.userCode = jd["CMD013"][i]["user_code"].ToString();
				friendInfo.faceUrl = jd["CMD013"][i]["face_url"].ToString();
				friendInfo.nickName = jd["CMD013"][i]["nick_name"].ToString();
				friendInfo.comment = jd["CMD013"][i]["comment"].ToString();
				// int.Parse throws if "friendly" is not an integer string, so a malformed entry
				// stops the loop before InitFavorList and HideLoading run.
				friendInfo.favor = int.Parse(jd["CMD013"][i]["friendly"].ToString());
				
				friends.Add(friendInfo);
			}
			
			InitFavorList();
		}
		
		AppManager.Instance.HideLoading();
	}
	
	/// <summary>
	/// Handles one CMD012 delete reply. On result "1" it either sends the next queued friend or,
	/// once the queue is empty, refreshes the count and rebuilds the list from friends, which
	/// already excludes every selected entry. Any other result shows the failure popup.
	/// </summary>
	void CMD012CallBackFavorDelete(string strJSON)
	{
		if(strJSON == "-1")
		{
			Debug.Log("CMD012CallBackFavorDelete : strJSON = -1");
			Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkDisconnected, MsgType.Alert);
		}
		else if(strJSON == "0")
		{
			Debug.Log("CMD012CallBackFavorDelete : strJSON = 0");
			Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_NetworkUnKnownError, MsgType.Alert);
		}
		else
		{
			//형변환
			JsonData jd = JsonMapper.ToObject(strJSON);
			
			string result = jd["CMD012"]["result"].ToString();
			if(result == "1")
			{
				if (deleteFriends.Count > 0) {
					JSONObject jsonObject	= new JSONObject();
					Debug.Log("DeleteSelectedFavorAlbum - deleteFriends[0].userCode = " + deleteFriends[0].userCode);
					jsonObject.AddField("user_code", deleteFriends[0].userCode);
					deleteFriends.RemoveAt(0);
					
					NetworkManager.Request("CMD012", jsonObject.ToString(),false , gameObject, "CMD012CallBackFavorDelete");
				}
				else {
					UpdateUI();
					InitFavorList();
				}
			}
			else
			{
				Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_FavorDeleteFailed, MsgType.Alert);
			}
		}
		
		AppManager.Instance.HideLoading();
	}
	
	#region ViewMode
	/// <summary>
	/// The setter sets exactly one of the three views active. Profile also refreshes labels and
	/// shows the banner. InputText hides the banner. Favor shows the loading overlay, requests
	/// CMD013 and shows the banner, so the list is fetched again every time the view is entered.
	/// </summary>
	ViewMode CurViewMode
	{
		get
		{
			return _viewMode;
		}
		set
		{
			_viewMode = value;

			switch(_viewMode)
			{
				case ViewMode.Profile:
					profileView.SetActive(true);
					inputView.SetActive(false);
					favorView.SetActive(false);
		
					UpdateUI();
					
					AndroidInterface.Instance.ShowADBanner();
					Globals.isAdBanner = true;		
					break;
					
				case ViewMode.InputText:
					profileView.SetActive(false);
					inputView.SetActive(true);
					favorView.SetActive(false);

					AndroidInterface.Instance.HideADBanner();
					Globals.isAdBanner = false;		
					break;
					
				case ViewMode.Favor:
					profileView.SetActive(false);
					inputView.SetActive(false);
					favorView.SetActive(true);
					
					AppManager.Instance.ShowLoading();
					NetworkManager.Request("CMD013", string.Empty,false , gameObject, "CMD013CallBackFavorList");

					AndroidInterface.Instance.ShowADBanner();
					Globals.isAdBanner = true;			
					break;
			}
		}
	}
	#endregion
	
	#region InputMode
	/// <summary>
	/// The setter prepares the shared editor: Name allows 20 characters and Intro allows 40, and
	/// the editor is prefilled from the matching label and focused. NameBtnClicked and
	/// IntroBtnClicked set this before switching view.
	/// </summary>
	InputMode CurInputMode
	{
		get
		{
			return _inputMode;
		}
		set
		{
			_inputMode = value;
			
			switch(_inputMode)
			{
				case InputMode.Name:
					lblGuide.text = StringText.Get(StringId.Str_ProfileInputName);
					inputText.maxChars		= 20;
					inputText.text			= lblName.text;
					break;
				case InputMode.Intro:
					lblGuide.text = StringText.Get(StringId.Str_ProfileInputIntro);
					inputText.maxChars		= 40;
					inputText.text			= lblIntro.text;
					break;
			}
			
			inputText.selected	= true;
		}
	}
	#endregion
	
	/// <summary>
	/// Rebuilds the book grid from the packages whose isBuy is 1. Each match gets a spawned item
	/// named by its index in myBooks, for example "0", "1", "2" for three owned packages, and a
	/// thumbnail coroutine. The grid is then repositioned and the panel refreshed.
	/// </summary>
	void InitMyBookList()
	{
		ClearMyBookList();
		
		//PackageItem 다 돌려서 myBooks 만드는것, PackageItem
		for (int i = 0; i< AppManager.Instance.packageItems.Count; i++) {
			//isBuy 있을때만 
			if(AppManager.Instance.packageItems[i].isBuy	== 1)
				myBooks.Add(AppManager.Instance.packageItems[i]);
		}
		
		for(int i = 0; i < myBooks.Count; i++)
		{
			//리소스를 로드해서 그림 띄우기
			GameObject prefabItem	= Instantiate(Utility.GetPrefab("MyBookScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
			prefabItem.transform.parent		= gridMyBook.transform;
			prefabItem.transform.localScale	= Vector3.one;
			prefabItem.name			= Convert.ToString(i);
			
			
			btnMsg							= prefabItem.GetComponent<UIButtonMessage>();
			btnMsg.target					= gameObject;
			btnMsg.functionName				= "MyBookClicked";
			
			StartCoroutine(LoadMyBookThumbnail(prefabItem, myBooks[i].iconUrl));
			
			myBookList.Add(prefabItem);
		}
		
		gridMyBook.GetComponent<UIGrid>( ).Reposition();
		panelMyBookScroll.GetComponent<UIPanel>().Refresh();
	}
	
	/// <summary>
	/// DestroyImmediate removes the old items at once rather than at frame end, so the Reposition
	/// that follows in the same call lays out only the new children.
	/// </summary>
	void ClearMyBookList()
	{
		foreach(GameObject item in myBookList)
		{
			DestroyImmediate(item);
		}
		myBookList.Clear();
		myBooks.Clear();
	}
	
	//리소스를 load 해서 그림 띄우기, prefab 으로 만듬
	IEnumerator LoadMyBookThumbnail(GameObject item, string url)
	{
		Utility.FindGameObject(item, "SprLoading").SetActive(true);
		Utility.FindGameObject(item, "TexthumbImage").SetActive(false);
		
		//yield한번 때려줘야 아래줄에 sprLoading 보임, new WWW하면 로딩하는 동안 멈추기 땜시
		yield return null;
		
		WWW www = new WWW(url);
		yield return www;
		
		if(www.texture != null)
		{
			Utility.FindGameObject(item, "TexthumbImage").SetActive(true);
			Utility.FindGameObject(item, "TexthumbImage").GetComponent<UITexture>().mainTexture = www.texture;
			
			yield return null;
		}
		
		www.Dispose();	
		Utility.FindGameObject(item, "SprLoading").SetActive(false);
	}
	
	
	
	/// <summary>
	/// Rebuilds the favourites items from friends. An empty list shows the message and disables
	/// Delete. Otherwise it leaves selection mode by hiding Cancel, and each item starts with its
	/// checkbox hidden and its favour count shown. Items with a blank face URL skip the image
	/// download and hide both spinner and photo.
	/// </summary>
	void InitFavorList()
	{
		ClearFavorList();
		
		if (friends.Count <= 0) {
			lblMyFavorMessage.SetActive(true);
			
			btnFavorTopDelete.GetComponent<UIImageButton>().isEnabled = false;
			return;
		}

		btnFavorTopCancel.SetActive(false);
		btnFavorTopDelete.GetComponent<UIImageButton>().isEnabled = true;
	
		lblMyFavorMessage.SetActive(false);
		
		for(int i = 0; i < friends.Count; i++)
		{
			//리소스를 로드해서 그림 띄우기
			GameObject prefabItem	= Instantiate(Utility.GetPrefab("FavorScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
			prefabItem.transform.parent		= gridFavorScroll.transform;
			prefabItem.transform.localScale	= Vector3.one;
			prefabItem.name			= Convert.ToString(i);
			
			btnMsg					= Utility.FindGameObject(prefabItem, "BtnItem").GetComponent<UIButtonMessage>();
			btnMsg.target			= gameObject;
			btnMsg.functionName		= "FavorClicked";
		
			btnMsg					= Utility.FindGameObject(prefabItem, "ChbDelete").GetComponent<UIButtonMessage>();
			btnMsg.target			= gameObject;
			btnMsg.functionName		= "CheckDeleteClicked";
			
			Utility.FindGameObject(prefabItem, "LblName").GetComponent<UILabel>().text					= friends[i].nickName;
			Utility.FindGameObject(prefabItem, "ChbDelete").SetActive(false);
			Utility.FindGameObject(prefabItem, "SprFavor").SetActive(true);
			Utility.FindGameObject(prefabItem, "LblFavorCount").SetActive(true);
			Utility.FindGameObject(prefabItem, "LblFavorCount").GetComponent<UILabel>().text			= Utility.GetMoneyFormatString(friends[i].favor);
			Utility.FindGameObject(prefabItem, "LblComment").GetComponent<UILabel>().text				= friends[i].comment;
			
			if (friends[i].faceUrl.Trim() == string.Empty) {
				Utility.FindGameObject(prefabItem, "SprLoading").SetActive(false);
				Utility.FindGameObject(prefabItem, "TexPhoto").SetActive(false);
			}
			else {
				StartCoroutine(LoadFavorFaceImage(prefabItem, friends[i].faceUrl));
			}
			favorList.Add(prefabItem);
		}
		
		gridFavorScroll.GetComponent<UIGrid>( ).Reposition();
		panelFavorScroll.GetComponent<UIPanel>().Refresh();
	
		// Refreshes the count label from the new friends.Count; the empty-list branch returns
		// before this point.
		UpdateUI();
	}
	
	/// <summary>
	/// Destroys the spawned items right away and empties favorList but leaves friends alone;
	/// callers refill or rebuild from friends afterwards.
	/// </summary>
	void ClearFavorList()
	{
		foreach(GameObject item in favorList)
		{
			DestroyImmediate(item);
		}
		favorList.Clear();
	}
	
	/// <summary>
	/// Same load pattern as the book thumbnail, but for a friend's face picture in a favourites
	/// item.
	/// </summary>
	IEnumerator LoadFavorFaceImage(GameObject item, string url)
	{
		Utility.FindGameObject(item, "SprLoading").SetActive(true);
		Utility.FindGameObject(item, "TexPhoto").SetActive(false);
		
		yield return null;
		
		WWW www = new WWW(url);
		yield return www;
		
		if(www.texture != null)
		{
			Utility.FindGameObject(item, "TexPhoto").SetActive(true);
			Utility.FindGameObject(item, "TexPhoto").GetComponent<UITexture>().mainTexture = www.texture;
			
			yield return null;
		}
		
		www.Dispose();	
		Utility.FindGameObject(item, "SprLoading").SetActive(false);
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so the parent view is still reactivated below.
	/// OnDestroy then hides the banner again and releases the fields.
	/// </summary>
	void TopProfilePrevBtnClicked()
	{
		AndroidInterface.Instance.HideADBanner();	
		Globals.isAdBanner = false;
		
		//나를 파괴하는 것
		Destroy(gameObject);
		
		//MyProfile 만들어진 객체 = 부모 객체, 자식창 닫으면 나온다.
		if(parentView != null) {	
			parentView.SetActive(true);
		}
	}
	
	/// <summary>
	/// Only asks the platform side for a photo; the chosen file comes back through
	/// ProfilePhotoSelected.
	/// </summary>
	void PhotoBtnClicked()
	{
		AndroidInterface.Instance.OnSelectProfilePhoto();
	}
	
	void NameBtnClicked()
	{
		CurInputMode		= InputMode.Name;
		CurViewMode			= ViewMode.InputText;
	}
	
	void IntroBtnClicked()
	{
		CurInputMode		= InputMode.Intro;
		CurViewMode			= ViewMode.InputText;
	}
	
	void GoMyAlbumBtnClicked()
	{
		// Records Intro as the previous scene before loading the album scene.
		AppManager.Instance.prevSceneMode = Globals.SceneMode.Intro;
		Application.LoadLevel("MyAlbum");
	}
	
	void GoFavorAlbumBtnClicked()
	{
		CurViewMode			= ViewMode.Favor;
	}
	
	void TopInputPrevBtnClicked()
	{
		CurViewMode			= ViewMode.Profile;
	}
	
	/// <summary>
	/// Builds "userCode|nickname|intro|photo|", where fields not being changed are a single space.
	/// For example, a name edit of "abc" for user code U1 gives "U1|abc| | |", and an intro edit of
	/// "hi" gives "U1| |hi| |". A blank entry is replaced, in both the string and the editor, by
	/// the current nickname or the default intro text.
	/// </summary>
	void TopInputSubmitBtnClicked()
	{
		AppManager.Instance.ShowLoading();
		
		sb.Remove(0, sb.Length);
		sb.Append(AppManager.Instance.userInfo.userCode);
		sb.Append("|");
		
		if(CurInputMode == InputMode.Name) {
			if (inputText.text.Trim() == string.Empty) {
				inputText.text = AppManager.Instance.userInfo.nickName;
				sb.Append(AppManager.Instance.userInfo.nickName);
			}
			else {
				sb.Append(inputText.text);
			}
			sb.Append("|");
			
			sb.Append(" ");
			sb.Append("|");
		}
		else if(CurInputMode == InputMode.Intro) {
			sb.Append(" ");
			sb.Append("|");
			
			if (inputText.text.Trim() == string.Empty) {
				inputText.text = StringText.Get(StringId.Str_ProfileIntroDefault);
				sb.Append(StringText.Get(StringId.Str_ProfileIntroDefault));
			}
			else {
				sb.Append(inputText.text);
			}
			sb.Append("|");
		}
		
		sb.Append(" ");
		sb.Append("|");
		
		AndroidInterface.Instance.UploadProfile(sb.ToString(), Globals.PROFILE_URL, StringText.Get(StringId.Str_SaveSuccess), StringText.Get(StringId.Str_SaveFail));
	}
	
	
	/// <summary>
	/// Called back with the upload result. Only "1" copies the editor text into the label and
	/// userInfo. Every result returns to the profile view, whose UpdateUI then redraws from
	/// userInfo.
	/// </summary>
	public void ProfileUploadComplete(string result)
	{
		if(result == "1")
		{
			if(CurInputMode == InputMode.Name) {
				lblName.text						= inputText.text;
				AppManager.Instance.userInfo.nickName	= inputText.text;
			}
			else if(CurInputMode == InputMode.Intro) {
				lblIntro.text						= inputText.text;
				AppManager.Instance.userInfo.comment		= inputText.text;
			}
		}
		
		CurViewMode		= ViewMode.Profile;
	}
	
	
	/// <summary>
	/// Sends "userCode| | |filename|", which changes only the photo field. The filename is stored
	/// in userInfo before the result is known.
	/// </summary>
	public void ProfilePhotoSelected(string filename)
	{
		Debug.Log("ProfilePhotoSelected");
		
		AppManager.Instance.ShowLoading();
		
		sb.Remove(0, sb.Length);
		sb.Append(AppManager.Instance.userInfo.userCode);
		sb.Append("|");
		
		sb.Append(" ");
		sb.Append("|");
		
		sb.Append(" ");
		sb.Append("|");
		
		AppManager.Instance.userInfo.profilePhotoUrl	= filename;
		
		sb.Append(filename);
		sb.Append("|");

		AndroidInterface.Instance.UploadProfilePhoto(sb.ToString(), Globals.PROFILE_URL, StringText.Get(StringId.Str_SaveSuccess), StringText.Get(StringId.Str_SaveFail));
	}
	
	/// <summary>
	/// On result "1", the photo is reloaded from basePath plus the stored filename, which
	/// ProfilePhotoSelected set. Any other result leaves the displayed photo as it was.
	/// </summary>
	public void ProfilePhotoUploadComplete(string result)
	{
		if(result == "1")
		{
			if (AppManager.Instance.userInfo.profilePhotoUrl != null && AppManager.Instance.userInfo.profilePhotoUrl.Trim() != string.Empty && AppManager.Instance.userInfo.profilePhotoUrl.Length > 0) {
				StartCoroutine(LoadProfilePhotoFromFile(Globals.basePath + AppManager.Instance.userInfo.profilePhotoUrl));
			}
			else {
				texProfile.SetActive(false);
			}		
		}
	}
	
	IEnumerator LoadProfilePhotoFromFile(string path)
	{
		sprLoading.SetActive(true);
		yield return null;
		
		WWW www				= new WWW("file://" + path);
		yield return www;
		
		if(www.texture != null) {
			texProfile.SetActive(true);
			texProfile.GetComponent<UITexture>().mainTexture	= www.texture;
			yield return null;
		}
		else {
			texProfile.SetActive(false);
		}
		
		www.Dispose();
		sprLoading.SetActive(false);
	}

	/// <summary>
	/// Same steps as the file loader, but the given string is used as the URL unchanged.
	/// </summary>
	IEnumerator LoadProfilePhotoFromURL(string url)
	{
		sprLoading.SetActive(true);
		yield return null;
		
		WWW www				= new WWW(url);
		yield return www;
		
		if(www.texture != null) {
			texProfile.SetActive(true);
			texProfile.GetComponent<UITexture>().mainTexture	= www.texture;
			yield return null;
		}
		else {
			texProfile.SetActive(false);
		}
		
		www.Dispose();
		sprLoading.SetActive(false);
	}

	
	/// <summary>
	/// Clearing the text makes Update hide this button on the next frame.
	/// </summary>
	void InputDeleteBtnClicked()
	{
		inputText.text			= string.Empty;
	}
	
	/// <summary>
	/// Only logs the index-based name of the clicked book item.
	/// </summary>
	void MyBookClicked(GameObject sender)
	{
		Debug.Log("MyBookClicked : " + sender.name);
	}
	
	void TopFavorPrevBtnClicked()
	{
		CurViewMode			= ViewMode.Profile;
	}
	
	/// <summary>
	/// The first press enters selection mode: it shows Cancel and swaps each item's favour display
	/// for its checkbox. While Cancel is visible, a press checks whether any box is ticked and
	/// shows either the delete confirmation popup or a none-selected alert.
	/// </summary>
	void TopFavorDeleteBtnClicked()
	{
		if (!btnFavorTopCancel.activeSelf)
		{
			btnFavorTopCancel.SetActive(true);
			foreach (GameObject item in favorList)
			{
				GameObject gobj = Utility.FindGameObject(item, "ChbDelete");
				gobj.SetActive(true);
				Utility.FindGameObject(item, "SprFavor").SetActive(false);
				Utility.FindGameObject(item, "LblFavorCount").SetActive(false);
			}
		}
		else {
			bool isSelected = false;
			foreach (GameObject item in favorList) {
				GameObject gobj = Utility.FindGameObject(item, "ChbDelete");
				if (gobj.GetComponent<UICheckbox>().isChecked) {
					isSelected = true;
					break;
				}
			}
			
			if (isSelected) {
				Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_FavorDeleteImage, MsgType.Select);
			}
			else {
				Strings.ShowPopupMsg(0, gameObject, MsgId.Msg_FavorNoneSelect, MsgType.Alert);
			}
		}
	}
	
	/// <summary>
	/// Runs after the confirmation. It collects the checked rows by index, using the parallel order
	/// of favorList and friends, and removes them from friends locally. It then sends the first
	/// CMD012 request, and CMD012CallBackFavorDelete sends the rest one at a time. With nothing
	/// checked it sends nothing.
	/// </summary>
	void DeleteSelectedFavorAlbum()
	{
		deleteFriends.Clear();
		
		for (int i = 0; i< favorList.Count; i++) {
			GameObject gobj = Utility.FindGameObject(favorList[i], "ChbDelete");
			if (gobj.GetComponent<UICheckbox>().isChecked) {
				deleteFriends.Add(friends[i]);
			}
		}
		
		for (int i=0; i < deleteFriends.Count; i++) {
			friends.Remove(deleteFriends[i]);
		}
		
		if (deleteFriends.Count > 0) {
			AppManager.Instance.ShowLoading();
			
			JSONObject jsonObject	= new JSONObject();
			jsonObject.AddField("user_code", deleteFriends[0].userCode);
			deleteFriends.RemoveAt(0);
			
			//즐겨찾기에서 삭제하는 것
			NetworkManager.Request("CMD012", jsonObject.ToString(),false , gameObject, "CMD012CallBackFavorDelete");
		}
	}
	
	/// <summary>
	/// Leaves selection mode, unticking every checkbox so a later selection starts empty.
	/// </summary>
	void TopFavorCancelBtnClicked()
	{
		btnFavorTopCancel.SetActive(false);
		
		foreach (GameObject item in favorList)
		{
			GameObject gobj = Utility.FindGameObject(item, "ChbDelete");
			gobj.GetComponent<UICheckbox>().isChecked = false;
			gobj.SetActive(false);
			Utility.FindGameObject(item, "SprFavor").SetActive(true);
			Utility.FindGameObject(item, "LblFavorCount").SetActive(true);
		}
		
	}
	
	/// <summary>
	/// The click comes from the BtnItem child, so its parent's name holds the index InitFavorList
	/// gave the item. For example, parent "2" opens friends[2]. The album is opened with
	/// "ownCode|ownNickname|friendCode".
	/// </summary>
	void FavorClicked(GameObject sender)
	{		
		//gameObject 되게끔, c#에서 그대로 맞춰줌
		Debug.Log("FavorClicked : " + sender.transform.parent.name);
		
		int curIndex	= int.Parse(sender.transform.parent.name);
		
		//현재 자신의 user_code|본인 nickName|친구user_code
		sb.Remove(0, sb.Length);
		sb.Append(AppManager.Instance.userInfo.userCode);
		sb.Append("|");
		sb.Append(AppManager.Instance.userInfo.nickName);
		sb.Append("|");
		sb.Append(friends[curIndex].userCode);
		
		AndroidInterface.Instance.OpenFavorAlbum(sb.ToString());
	}
	
	/// <summary>
	/// Only logs; the tick state is read from each UICheckbox when Delete is pressed.
	/// </summary>
	void CheckDeleteClicked(GameObject sender)
	{
		Debug.Log("CheckDeleteClicked : " + sender.transform.parent.name);
		
	}
	
	/// <summary>
	/// Shared handler for popup buttons; the popup's PopupManager sits on the button's parent. A
	/// "0" tag confirms deletion for the delete prompt, or rebuilds the list for the failure alert.
	/// The popup root is destroyed for every button.
	/// </summary>
	void PopupBtnClicked(GameObject sender)
	{
		//gameObject 되게끔, c#에서 바로 맞춤
		GameObject gparent		= sender.transform.parent.gameObject;
		PopupManager popupManager	= gparent.GetComponent<PopupManager>();
				
		if(popupManager.msgId == MsgId.Msg_FavorDeleteImage) {			// 즐겨찾기 삭제 확인
			if (sender.tag == "0")		// Yes
				DeleteSelectedFavorAlbum();
		}
		else if (popupManager.msgId == MsgId.Msg_FavorDeleteFailed) {
			if (sender.tag == "0")		// Yes
				InitFavorList();
		}
		
		//나를 파괴하는 것
		Destroy(popupManager.uiRoot);
	}
}
