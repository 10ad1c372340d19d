/* ---------------------------------------------
 * 작업실 화면을 초기화하고 화면 요소들을 제어한다.
 * --------------------------------------------- */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds and drives a dress-up view: a body sprite, a face, clothing and accessory items, text
/// labels, a background and a frame, all loaded from file URLs as tk2d sprites under this object.
/// On Start, InitWorkRoomItem rebuilds the scene from state held on AppManager.Instance in a fixed
/// order, using the shared bodyLoading flag to wait for the body and face loads. AddWorkRoomItem
/// either swaps the texture of an existing slot object such as hairWorkItem or calls
/// CreateWorkRoomItem, which files the item in workRoomItemList and a depth list and starts
/// LoadItemTexture to place it. Taps select items for itemController editing, and
/// SaveWorkRoomItemList writes the arrangement back to AppManager.Instance.
/// </summary>
public class WorkRoom : MonoBehaviour
{
    public LayerMask        nGUILayers;								// 작업실 뷰에서 터치처리 연산에서 무시하는 레이어
	public Camera			workRoomCamera;							// 작업실 뷰를 표현하는 tk2dCamera
	public Color[]			colors;									// 텍스트 입력 시 제공되는 색상 정보
	public List<Camera>		nGUICameras = new List<Camera>();		// 입력처리 연산에서 무시하는 카메라 리스트
    /// <summary>
    /// Master switch for tap handling; while false, On_SimpleTap ignores every tap, so the
    /// selection cannot change by touch.
    /// </summary>
    public bool             touchEnabled = true;

    public GameObject       sprBackground;					// 작업실 배경
    private GameObject      sprFrame;						// 작업실 프레임
    private GameObject      designRoot;						// 캐릭터와 아이템들이 배치되는 부모 오브젝트
    private GameObject      characterRoot;					// 캐릭터 배치 부모 오브젝트
    private GameObject      sprBody;						// 캐릭터 배치 - 몸통
    private GameObject      sprFace;						// 캐릭터 배치 - 얼굴
    private GameObject      designItemsRoot;				// 캐릭터에 추가되는 아이템들을 위한 부모 오브젝트
    public GameObject 		itemController;					// 작업실 아이템 (옷 등등) 을 조작하는 UI (이동, 뒤집기, 회전, 확대, 삭제 ...)
    public GameObject       pointTopLeft;					// 캐릭터와 아이템들이 틀어지는 위치 제한을 위한 좌표(LeftTop)
    public GameObject       pointBotRight;					// 캐릭터와 아이템들이 틀어지는 위치 제한을 위한 좌표(RightBottom)

    private GameObject      workRoomMenuObj;				// 작업실에서 가지고 있는 메뉴(나노사이즈, 뒤로, 저장...)가 있는 객체
    private WorkRoomMenu    workRoomMenu;					// 작업실에서 가지고 있는 메뉴(나노사이즈, 뒤로, 저장...) 컨트롤러
	public List<GameObject> workRoomItemList = new List<GameObject>();	// 작업실에 추가된 아이템들 리스트
	/// <summary>
	/// Incremented once for each item built by CreateWorkRoomItem or CreateWorkRoomTextItem and
	/// reset only by ClearWorkRoomItem; AddWorkRoomItem divides it by 100, so with a value of 3 a
	/// new non-face item gets orderIndex -1.03.
	/// </summary>
	private float			workItemOrderIndex = 0.0f;		// 새로 추가되는 아이템의 순서 (point 사이즈 증가값만큼 증가)

	/// <summary>
	/// An item's list is chosen by casting its orderIndex to int: 0 selects this list, any other
	/// value depth1Items. CreateWorkRoomItem keeps both lists sorted by descending orderIndex,
	/// which is also each item's local z.
	/// </summary>
	public List<GameObject> depth0Items = new List<GameObject>();		// 배경깊이와 몸통(face) 사이에 배치된 아이템 리스트 (상대적으로 앞에 있는 이미지일수록 리스트상에서 앞에 배치됨)
	/// <summary>
	/// CreateWorkRoomTextItem appends text items here without the sorted insert, whatever their
	/// orderIndex.
	/// </summary>
	public List<GameObject> depth1Items = new List<GameObject>();		// 몸통(face)의 바로 앞에 배치된 아이템 리스트 (상대적으로 앞에 있는 이미지일수록 리스트상에서 앞에 배치됨)

    public GameObject       curSelectedWorkItem;			// 현재 선택된 작업실 아이템

    public GameObject       faceWorkItem;                   // 표정 아이템에 대한 GameObject
    public GameObject       topWorkItem;                    // 상의 아이템에 대한 GameObject
    public GameObject       outerWorkItem;                  // 겉옷 아이템에 대한 GameObject
    public GameObject       skirtsWorkItem;                 // 치마 아이템에 대한 GameObject
	public GameObject		suitWorkItem;					// 원피스 아이템에 대한 GameObject
	public GameObject		vestWorkItem;					// 조끼 아이템에 대한 GameObject
	public GameObject		pantsWorkItem;					// 바지 아이템에 대한 GameObject
	public GameObject		leggingsWorkItem;				// 레깅스 아이템에 대한 GameObject
    public GameObject       hairWorkItem;                   // 머리 아이템에 대한 GameObject
    public GameObject       gloveWorkItem;                  // 장갑 아이템에 대한 GameObject
    public GameObject       shoesWorkItem;                  // 신발 아이템에 대한 GameObject
    public DItem            faceItem = null;                // 얼굴 아이템에 대한 DesignItem 정보
    public DItem            frameItem = null;               // 프레임 아이템에 대한 DesignItem 정보

	public enum				ZoomMode {
								Face	= 0,
								Body	= 1,
								Foot	= 2,
							}
	public ZoomMode			selectedZoomMode;				// 입력 아이템 -> 클릭해서 작업실로 이동 시 아이템이 입력된 부위 포커싱을 위한 ZoomMode 정보 저장
    /// <summary>
    /// True for the whole of InitWorkRoomItem; while set, LoadItemTexture keeps the stored position
    /// of already-converted items, plays no voice and does not select the loaded item.
    /// </summary>
    public bool             loadingSavedItem;               // 타 설비내 다른 씬에서 작업실로 이동 시 작업실 진입 중이라는 정보 
	/// <summary>
	/// Handshake with the load coroutines: InitWorkRoomItem sets it true and waits each frame until
	/// LoadBodyTexture or LoadItemTexture sets it false after applying a texture.
	/// </summary>
	private bool			bodyLoading;					// 의상 다른 씬에서 작업실로 이동 시 의상 아이템 로딩 완료 까지 기다리기 위함
    // Use this for initialization 
    void Awake()
    {
        // Children are looked up by the given names under this object, while tk2dCamera and
        // WorkRoomMenu are searched across the whole scene, so renaming any of them in the scene
        // breaks these lookups.
        workRoomCamera		= GameObject.Find("tk2dCamera").camera;
        sprBackground		= Utility.FindGameObject(this.gameObject, "SprBackground");
        sprFrame			= Utility.FindGameObject(this.gameObject, "SprFrame");
        designRoot			= Utility.FindGameObject(this.gameObject, "Design");
        characterRoot		= Utility.FindGameObject(designRoot, "Character");
        sprBody				= Utility.FindGameObject(characterRoot, "SprBody");
        designItemsRoot		= Utility.FindGameObject(designRoot, "DesignItems");
        itemController		= Utility.FindGameObject(this.gameObject, "ItemController");
        pointTopLeft		= Utility.FindGameObject(this.gameObject, "Point1");
        pointBotRight		= Utility.FindGameObject(this.gameObject, "Point2");
        workRoomMenuObj		= GameObject.Find("WorkRoomMenu");
        workRoomMenu		= workRoomMenuObj.GetComponent<WorkRoomMenu>();

        // The controller and frame stay hidden until an item is selected or a frame texture has
        // loaded.
        itemController.SetActive(false);
        sprFrame.SetActive(false);
        touchEnabled = true;
		selectedZoomMode	= ZoomMode.Face;
    }
	
	void Start()
	{
        // Initialisation runs as a coroutine so it can wait across frames for textures to load.
        StartCoroutine(InitWorkRoomItem());
    }

	void Update()
	{
	}
    /// <summary>
    /// 작업실 보기 리소스 해제 함수
    /// </summary>
    void OnDestroy()
    {
        // Unsubscribing again after OnDisable has no effect, since removing a handler that is not
        // in a C# event's invocation list does nothing.
        UnsubscribeEvent();

        nGUICameras         = null;

        sprBackground       = null;
        sprFrame            = null;
        designRoot          = null;
        characterRoot       = null;
        sprBody             = null;
        sprFace             = null;
        designItemsRoot     = null;
        itemController      = null;

        workRoomItemList.Clear();
        workRoomItemList    = null;
        curSelectedWorkItem = null;

        depth0Items.Clear();
        depth0Items         = null;

        depth1Items.Clear();
        depth1Items         = null;

        workRoomMenu        = null;

        // References are dropped above before unloading so assets used only by this view are no
        // longer held by these fields.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    void OnEnable()
    {
        // Taps are handled only while this component is enabled; OnDisable removes the same
        // handler.
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }

    void OnDisable()
    {
        UnsubscribeEvent ();
    }
    
    private void UnsubscribeEvent()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }

    /// <summary>
    /// A tap on an object registered in workRoomItemList selects it, a tap on nothing or on any
    /// other object except ItemController clears the selection, and taps that CheckLayerMask finds
    /// over nGUI layers are ignored entirely.
    /// </summary>
    private void On_SimpleTap(Gesture gesture)
    {
        if (touchEnabled)
        {
            bool bReturn = CheckLayerMask();
      
            if(!bReturn)
            {
                if (gesture.pickObject != null)
                {
                    Debug.Log("On_SimpleTap - gesture.pickObject name : " + gesture.pickObject.name);
                    WorkRoomItem wri = gesture.pickObject.GetComponent<WorkRoomItem>();
                    if (wri != null)
                    {
                        // The picked object must also be in workRoomItemList; a WorkRoomItem that
                        // is not registered here is ignored and the selection stays as it was.
                        foreach (GameObject wrItem in workRoomItemList)
                        {
                            if (wrItem.Equals(gesture.pickObject))
                            {
                                SelectWorkRoomItem(wrItem);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Taps on the controller itself must not deselect, otherwise touching its
                        // handles would hide it.
                        if(gesture.pickObject.name != "ItemController")
                            DeSelectAllWorkRoomItem();
                    }
                }
                else
                {
                    DeSelectAllWorkRoomItem();
                }
            }
        }
    }

    /// <summary>
    /// Casts a ray from each camera in nGUICameras through the touch point against nGUILayers and
    /// stops at the first hit; true means the tap landed on UI. With an empty camera list it
    /// returns false.
    /// </summary>
    private bool CheckLayerMask()
    {
        LayerMask passLayerMask = nGUILayers;

        RaycastHit hit;
        bool found = false;

        for(int i=0; !found && i<nGUICameras.Count; i++)
        {
            // Only the first touch point is tested.
            Ray ray = nGUICameras[i].ScreenPointToRay(Input.GetTouch(0).position);
            found   = Physics.Raycast(ray, out hit, float.MaxValue, passLayerMask);
        }

        return found;
    }
    /// <summary>
    /// 아이템(옷) 크기변경시 호출되는 함수 (item controller - scale)
    /// </summary>
	public void ApplyScale(Vector3 cp_pos)
	{
		if(curSelectedWorkItem != null)
		{
            // Scales the selected item from the controller position cp_pos: the reference point is
            // the item's bottom-right corner at scale 1 (centre plus half the texture size, z
            // fixed at -4), and the scale is the controller's distance from the centre divided by
            // that corner's distance. Example: a 200x100 texture gives a reference distance of
            // about 111.8 when the z values match, so a controller 223.6 away sets scale 2. The
            // ratio is absolute, not relative to the current scale.
            WorkRoomItem wri    = curSelectedWorkItem.GetComponent<WorkRoomItem>();

            Vector2     texSize = wri.GetTextureSize();

            Vector3     org     = curSelectedWorkItem.transform.position;
			Vector3     mod     = new Vector3(org.x + texSize.x/2.0f, org.y - texSize.y/2.0f, -4.0f);
			float       orgDist = Vector3.Distance(org,mod);
			float       curDist = Vector3.Distance(org,cp_pos);
			float       ratio   = curDist/orgDist;

			// x and y take the same ratio so the aspect ratio is kept, and z scale stays 1.
			Vector3     s       = Vector3.one;
            s.x = 1.0f * ratio;
            s.y = 1.0f * ratio;

			curSelectedWorkItem.transform.localScale = s;
		}
	}
    /// <summary>
    /// 아이템(옷) 회전변경시 호출되는 함수 (item controller - rotatation)
    /// </summary>
	public void ApplyRotation(Vector3 cp_pos)
	{
		if(curSelectedWorkItem != null)
		{
            // Rotates the selected item so the direction of its unrotated bottom-right corner
            // points at cp_pos; the z rotation is the controller's angle minus the corner's angle.
            // Example: a 200x100 texture puts the corner at (100, -50), about -26.6 degrees; a
            // controller at (50, 100) from the centre is about 63.4 degrees, so dif is -90 and the
            // item is set to 90 degrees, carrying (100, -50) onto (50, 100).
            WorkRoomItem wri    = curSelectedWorkItem.GetComponent<WorkRoomItem>();

            Vector2     texSize = wri.GetTextureSize();

			Vector3     org     = curSelectedWorkItem.transform.position;
			Vector3     mod     = new Vector3(org.x + texSize.x/2.0f, org.y - texSize.y/2.0f, -4.0f);
			Vector3     dir1    = mod - curSelectedWorkItem.transform.position;
			Vector3     dir2    = cp_pos - curSelectedWorkItem.transform.position;
			
			float       angle   = Mathf.Atan2(dir1.y,dir1.x);
			float       angle2  = Mathf.Atan2(dir2.y,dir2.x);
			float       dif     = angle - angle2;
			float       res     = dif * 180 / Mathf.PI;
			
			curSelectedWorkItem.transform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f,-res));
		}
	}

    /// <summary>
    /// Restores the view from AppManager.Instance in a fixed order: body, face, saved items,
    /// pattern, default hair, background, frame, then text. The face must exist before hair is
    /// placed, because LoadItemTexture can position hairstyles and hair parts relative to
    /// faceWorkItem. Each value consumed from AppManager.Instance is set to null afterwards so it
    /// is not applied again.
    /// </summary>
    private IEnumerator InitWorkRoomItem()
    {
        loadingSavedItem    = true;
		bodyLoading			= true;
        // bodyLoading is raised before ChangeBody and cleared by LoadBodyTexture, so this loop
        // waits until the body sprite has its texture; later item placement reads sprBody's
        // texture size.
        ChangeBody(AppManager.Instance.GetAvatarBodyPath(AppManager.Instance.packageSelected, AppManager.Instance.avatarSelected));
		while(bodyLoading)
		{
			yield return null;
		}
		bodyLoading			= false;

        DItem           diFace;

		// A masked face path is used only when a face work item is also stored; with no stored
		// face, the avatar's default face is loaded and faceInputed is cleared.
		if(AppManager.Instance.faceWorkItem != null)
		{
            if (AppManager.Instance.maskedFacePath != null)
            {
                // The masked face path takes priority, is consumed, and marks the face as user
                // input.
                diFace                          = DItem.CreateItem (AppManager.Instance.maskedFacePath);
                AppManager.Instance.maskedFacePath  = null;
                AppManager.Instance.faceInputed     = true;
            }
            else
            {
			    diFace						= DItem.CreateItem(AppManager.Instance.faceWorkItem);
            }
			AppManager.Instance.faceWorkItem = null;
		}
		else
		{
			diFace = DItem.CreateItem(AppManager.Instance.GetAvatarFacePath(AppManager.Instance.packageSelected, AppManager.Instance.avatarSelected));
			AppManager.Instance.faceInputed = false;
		}
		
		// bodyLoading is reused here: LoadItemTexture clears it once the face texture is applied,
		// so nothing else is placed before the face exists.
		bodyLoading			= true;
		AddWorkRoomItem(diFace, false);

		while(bodyLoading)
		{
			yield return null;
		}

        // Saved items pass saved as true, but AddWorkRoomItem does not read that flag; it is
        // loadingSavedItem that makes LoadItemTexture keep their stored positions and skip
        // selection.
        if (AppManager.Instance.savedDesignItem != null && AppManager.Instance.savedDesignItem.Count > 0)
        {
            foreach (DItem di in AppManager.Instance.savedDesignItem)
            {
                AddWorkRoomItem(di, true);
            }
        }
        AppManager.Instance.ClearDesignItemList();

        if (AppManager.Instance.makedPatternItem != null)
        {
            AddWorkRoomItem(AppManager.Instance.makedPatternItem, false);
            AppManager.Instance.makedPatternItem = null;
        }

        // A default hairstyle for the selected avatar is added only when nothing above created
        // hairWorkItem.
        if (hairWorkItem == null)
        {
			DItem di = DItem.CreateItem(AppManager.Instance.GetAvatarHairPath(AppManager.Instance.packageSelected, AppManager.Instance.avatarSelected));
            AddWorkRoomItem(di, false);
        }

        // A saved background texture is applied directly, and the stored reference on
        // AppManager.Instance is then cleared.
        if (AppManager.Instance.savedBackgroundTex != null)
        {
			ChangeBackground(AppManager.Instance.savedBackgroundTex);
            AppManager.Instance.savedBackgroundTex = null;
        }

        if (AppManager.Instance.frameItem != null)
        {
            ChangeFrame(AppManager.Instance.frameItem);
            AppManager.Instance.frameItem = null;
        }
        
		if(AppManager.Instance.textItem != null){
			AddWorkRoomItem(AppManager.Instance.textItem, false);
			AppManager.Instance.textItem = null;
		}

        // Gives the loads started above time to finish before the face size is read and the
        // selection is reset; those loads are not awaited directly.
        yield return new WaitForSeconds(0.5f);

		// When the face is the avatar default, its texture size is recorded on AppManager.Instance
		// as avatarFaceSize.
		if(!AppManager.Instance.faceInputed)
		{
			AppManager.Instance.avatarFaceSize = faceWorkItem.GetComponent<WorkRoomItem>().GetTextureSize();
		}

		// Arriving from Intro, Facing or Shared clears any selection; None, TextFont and any mode
		// not listed leave it. SelectWorkRoomItem itself refuses to select while prevSceneMode is
		// not None.
		switch(AppManager.Instance.prevSceneMode)
		{
			case Globals.SceneMode.None:
                break;
            case Globals.SceneMode.TextFont:
                break;
			case Globals.SceneMode.Intro:
			case Globals.SceneMode.Facing:
			case Globals.SceneMode.Shared:
				DeSelectAllWorkRoomItem();
				break;
		}

        // Resetting prevSceneMode re-enables SelectWorkRoomItem, and clearing loadingSavedItem
        // makes later loads select the new item and possibly play a voice.
        AppManager.Instance.prevSceneMode = Globals.SceneMode.None;
		loadingSavedItem = false;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
	
    /// <summary>
    /// 의상 리스트 추가 함수
    /// </summary>
    public void AddWorkRoomItem(DItem di, bool saved)
    {
        // Works on newDI from DItem.CreateItem(di) and writes only to newDI below.
        DItem newDI     = DItem.CreateItem (di);

        // An orderIndex of 99 means no order yet: faces get 0 minus workItemOrderIndex/100 and
        // everything else -1 minus it. With workItemOrderIndex 5 a face gets -0.05, truncated to 0
        // for depth0Items, and another item gets -1.05, truncated to -1 for depth1Items. Later
        // items get lower values. From workItemOrderIndex 100 on, a face value reaches -1.0 and
        // truncates to -1.
        if (di.orderIndex == 99.0f)
        {
            float phase;

            if (newDI.itemType == "face")
                phase = 0.0f;
            else
                phase = -1.0f;

            newDI.orderIndex = phase - (workItemOrderIndex / 100);
        }
        else
        {
            newDI.orderIndex = di.orderIndex;
        }

        // posConverted 0 means pos is an offset from the body's top-left corner that
        // LoadItemTexture must convert. Dress items other than etc, faces, hairstyles, gloves,
        // shoes and jewelry keep 0; all others get 1, so their pos is used as a local position
        // directly.
        if (newDI.posConverted == 0)
        {
			if((newDI.itemPart == "dress" && newDI.itemType != "etc") ||(newDI.itemType == "face" || newDI.itemType == "hairstyle" || newDI.itemType == "glove" || newDI.itemType == "shoes" || newDI.itemType == "jewelry"))
			{
				// 의상 또는 몸에 부착되는 모든 아이템
                newDI.posConverted = 0;
			}
			else
			{
				// 배경 또는 몸에 부착되지 않는 아이템
                newDI.posConverted = 1;
			}
        }

        // Slot types (top, outer, skirts, suit, vest, leggings, pants, face, hairstyle, glove,
        // shoes) allow one object each: a filled slot has its texture replaced in place and keeps
        // its orderIndex, an empty one gets a new object. Frames go to the frame sprite, text to a
        // label item, and every other type always gets a new object.
        if(newDI.itemType == "top")
        {
            if (topWorkItem != null)
            {
                ModifyWorkRoomItemTexture(topWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
        else if (newDI.itemType == "outer")
        {
            if (outerWorkItem != null)
            {
                ModifyWorkRoomItemTexture(outerWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
        else if (newDI.itemType == "skirts")
        {
            if (skirtsWorkItem != null)
            {
                ModifyWorkRoomItemTexture(skirtsWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
        else if (newDI.itemType == "suit")
        {
            if (suitWorkItem != null)
            {
                ModifyWorkRoomItemTexture(suitWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
		else if (newDI.itemType == "vest")
		{
			if (vestWorkItem != null)
			{
				ModifyWorkRoomItemTexture(vestWorkItem, newDI);
			}
			else
			{
				CreateWorkRoomItem(newDI);
			}
		}
		else if (newDI.itemType == "leggings")
		{
			if (leggingsWorkItem != null)
			{
				ModifyWorkRoomItemTexture(leggingsWorkItem, newDI);
			}
			else
			{
				CreateWorkRoomItem(newDI);
			}
		}
		else if (newDI.itemType == "pants")
		{
			if (pantsWorkItem != null)
			{
				ModifyWorkRoomItemTexture(pantsWorkItem, newDI);
			}
			else
			{
				CreateWorkRoomItem(newDI);
			}
		}
        else if (newDI.itemType == "face")
        {
            if (faceWorkItem != null)
            {
                ModifyWorkRoomItemTexture(faceWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
        else if (newDI.itemType == "hairstyle")
        {
            if (hairWorkItem != null)
            {
                ModifyWorkRoomItemTexture(hairWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
        else if (newDI.itemType == "glove")
        {
            if (gloveWorkItem != null)
            {
                ModifyWorkRoomItemTexture(gloveWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
        else if (newDI.itemType == "shoes")
        {
            if (shoesWorkItem != null)
            {
                ModifyWorkRoomItemTexture(shoesWorkItem, newDI);
            }
            else
            {
                CreateWorkRoomItem(newDI);
            }
        }
        else if (newDI.itemType == "frame")
        {
            ChangeFrame (newDI);
        }
		else if(newDI.itemType == "text")
		{
            CreateWorkRoomTextItem (newDI);
		}
        else
        {
            CreateWorkRoomItem(newDI);
        }
    }
    /// <summary>
    /// 의상 리스트 삭제 함수
    /// </summary>
	public void RemoveWorkRoomItem(GameObject _wi)
	{
		// Matches by name; objects created here carry an itemCount suffix. The break is required
		// because RemoveWorkRoomItemTexture removes the entry from workRoomItemList, and
		// continuing the foreach over the changed list would throw.
		foreach(GameObject item in workRoomItemList)
		{
			if(_wi.name == item.name)
			{
                WorkRoomItem wrItem = item.GetComponent<WorkRoomItem>();

                if (wrItem.DesignItem.itemType == "frame")
                {
                    RemoveFrame ();
                }
                else if (wrItem.DesignItem.itemType == "face")
                {
                    // A face is not destroyed; RemoveFace swaps the avatar's default face texture
                    // back onto it.
                    RemoveFace ();
                }
                else
                {
                    RemoveWorkRoomItemTexture(item);
                }
				break;
			}
		}

		// The selection is cleared in every case, even when no item matched.
		DeSelectAllWorkRoomItem ();
		curSelectedWorkItem = null;
	}
    /// <summary>
    /// 현재 작업실의 의상 리스트 초기화 함수
    /// </summary>
	public void ClearWorkRoomItem()
	{
		// Iterates over a copy of the list because RemoveWorkRoomItemTexture removes each entry
		// from workRoomItemList. Faces are destroyed here too, unlike in RemoveWorkRoomItem.
		foreach(GameObject item in new List<GameObject>(workRoomItemList))
		{
            WorkRoomItem wrItem = item.GetComponent<WorkRoomItem>();

            if (wrItem.DesignItem.itemType == "frame")
            {
                RemoveFrame ();
            }
            else
            {
                RemoveWorkRoomItemTexture(item);
            }
		}

		// Resetting the counter restarts the orderIndex sequence used by AddWorkRoomItem.
		workItemOrderIndex = 0.0f;
		workRoomItemList.Clear();
		curSelectedWorkItem = null;

		faceWorkItem		= null;
		hairWorkItem		= null;
		gloveWorkItem		= null;
		shoesWorkItem		= null;
	}
	
	public void SelectWorkRoomItem(GameObject _workItem)
	{
		// Does nothing unless prevSceneMode is None, which keeps loads during InitWorkRoomItem
		// from selecting items. Marks only the given object as Selected.
		if(AppManager.Instance.prevSceneMode == Globals.SceneMode.None)
		{
			foreach(GameObject item in workRoomItemList) 
			{
				if(item.Equals(_workItem))
				{
					item.GetComponent<WorkRoomItem>().Selected = true;
				}
				else
				{
					item.GetComponent<WorkRoomItem>().Selected = false;
				}
			}

            curSelectedWorkItem = _workItem;
            DItem di = _workItem.GetComponent<WorkRoomItem> ().DesignItem;
            workRoomMenu.ShowItemController(_workItem);

            // The controller is shown only for items whose can_transform is "1". It is parented to
            // the item briefly so ctrlPos's local x and y land in the item's space, then moved
            // back under this object; Unity keeps the world position on reparenting, so the
            // controller does not rotate or scale with the item.
            if (di.can_transform == "1")
            {
                itemController.transform.parent = _workItem.transform;
                itemController.transform.localPosition = new Vector3(_workItem.GetComponent<WorkRoomItem> ().ctrlPos.transform.localPosition.x,
                                                                     _workItem.GetComponent<WorkRoomItem> ().ctrlPos.transform.localPosition.y,
                                                                     itemController.transform.localPosition.z);
                itemController.transform.parent = this.gameObject.transform;
                itemController.SetActive (true);
            }
            else
            {
                itemController.SetActive(false);
            }
		}
	}
	
	/// <summary>
	/// Clears every Selected flag, curSelectedWorkItem, the menu's controller UI and
	/// itemController.
	/// </summary>
	public void DeSelectAllWorkRoomItem()
	{
        foreach (GameObject item in workRoomItemList)
        {
            item.GetComponent<WorkRoomItem>().Selected = false;
        }

        curSelectedWorkItem = null;
        workRoomMenu.HideItemController();

        itemController.SetActive(false);
	}

    public void SaveWorkRoomItemList()
    {
		// The zoom is reset first because the saved pos is the world position, which the zoom
		// tweens on this object would otherwise shift and scale.
		ReturnToOriginalViewImmediatly ();

        foreach (GameObject wi in workRoomItemList)
        {
            WorkRoomItem    wRoomitem = wi.GetComponent<WorkRoomItem>();
            wRoomitem.DesignItem.pos   = wi.transform.position;
            wRoomitem.DesignItem.scale = wi.transform.localScale;
            wRoomitem.DesignItem.rotate = wi.transform.localRotation;

			// Faces are left out of the design list and saved on their own as faceWorkItem below,
			// which InitWorkRoomItem reads back before the other items.
			if(wRoomitem.DesignItem.itemType != "face")
			{
                DItem newDI = DItem.CreateItem (wRoomitem.DesignItem);
				AppManager.Instance.AddDesignItemList(newDI);
			}
        }

        if (faceWorkItem != null)
            AppManager.Instance.faceWorkItem = DItem.CreateItem (faceWorkItem.GetComponent<WorkRoomItem> ().DesignItem);

        // The background texture object is stored as is, and the frame only when one is set.
        AppManager.Instance.savedBackgroundTex = GetBackgroundTex();
        if(frameItem != null)
            AppManager.Instance.frameItem = DItem.CreateItem (frameItem);
    }

	
    /// <summary>
    /// 작업실 입력 텍스트 생성 함수
    /// </summary>
	public GameObject CreateWorkRoomTextItem(DItem di)
	{
		// Text items are UILabel children of a WorkRoomTextItem prefab; di.pos is used as the
		// local position directly with orderIndex as z, and the itemCount suffix keeps names
		// distinct.
		GameObject	itemParent = (GameObject)GameObject.Instantiate(Utility.GetPrefab("WorkRoomTextItem"), Vector3.zero, Quaternion.identity);
        itemParent.transform.parent     = designItemsRoot.transform;
        itemParent.transform.localPosition = new Vector3(di.pos.x, di.pos.y, di.orderIndex);
		itemParent.transform.localScale = di.scale;
		itemParent.transform.localRotation = di.rotate;
		itemParent.name					= di.itemName + "." + AppManager.Instance.itemCount++;
		
        WorkRoomItem    wri     = itemParent.GetComponent<WorkRoomItem>();
        wri.DesignItem                          = di;

		UILabel						textLabel	= Utility.FindGameObject(itemParent, "Texture").GetComponent<UILabel>();
		textLabel.text							= di.text;

		// textColor is an index into colors; any value outside 0 to colors.Length-1 falls back to
		// black.
		if(di.textColor < 0 || di.textColor >= colors.Length)
		{
			textLabel.color						= Color.black;
		}
		else
		{
			textLabel.color						= colors[di.textColor];
		}

		textLabel.transform.localScale			= new Vector3(32.0f, 32.0f, 1.0f);
		textLabel.font							= di.font;
		textLabel.MakePixelPerfect();

        // The collider size is estimated from the printed size: width is capped at 440 and height
        // grows with the number of wrapped lines. Example: a printed size of 880 by 40 with
        // lineWidth 440 gives a 440 by 120 collider.
        Vector3                 labelSize   = textLabel.font.CalculatePrintedSize(textLabel.text) * textLabel.font.size;
        float                   width       = labelSize.x;

        if (width > 440.0f)
            width = 440.0f;

        float                   height      = labelSize.y * (1 + (labelSize.x / textLabel.lineWidth));

		BoxCollider				boxCollider	= itemParent.GetComponent<BoxCollider>();
		boxCollider.size				= new Vector3(width, height, 1.0f);

        wri.dimenusionUpdate();

        // Text items skip the sorted insert and always go to the end of depth1Items.
        workRoomItemList.Add(itemParent);

		workItemOrderIndex++;
		depth1Items.Add(itemParent);

        SelectWorkRoomItem(itemParent);

		return itemParent;
	}
	
    /// <summary>
    /// 작업실 아이템 생성 함수
    /// </summary>
	public GameObject CreateWorkRoomItem(DItem di)
	{
		// New items start 3000 units to the left, off to the side, until LoadItemTexture has the
		// texture and moves them into place; orderIndex is the local z from the start.
		GameObject	itemParent = (GameObject)GameObject.Instantiate(Utility.GetPrefab("WorkRoomItem"), new Vector3(-3000.0f, 0.0f, 0.0f), Quaternion.identity);
        itemParent.transform.parent     = designItemsRoot.transform;
		itemParent.transform.localPosition = new Vector3(-3000.0f, 0.0f, di.orderIndex);
		itemParent.transform.localScale = di.scale;
		itemParent.transform.localRotation = di.rotate;
		itemParent.name = di.itemName + "." + AppManager.Instance.itemCount++;
		
		WorkRoomItem wri = itemParent.GetComponent<WorkRoomItem>();
		wri.DesignItem = di;

		workRoomItemList.Add(itemParent);
		
		workItemOrderIndex++;
		// Sorted insert: scanning from the end down, insertIndex ends at the first position whose
		// item has a lower orderIndex, so the list stays descending. Example: [-1.01, -1.02,
		// -1.05] with a new -1.03 gives insertIndex 2 and [-1.01, -1.02, -1.03, -1.05]; when no
		// item is lower, the new one is appended.
		int orderIndex	= (int) di.orderIndex;
		int insertIndex	= -1;

		if(orderIndex == 0)
		{
			if(depth0Items.Count > 0)
			{
				for(int i=depth0Items.Count-1; i>=0;i--)
				{
					if(di.orderIndex > depth0Items[i].GetComponent<WorkRoomItem>().DesignItem.orderIndex)
					{
						insertIndex = i;
					}
				}
				
				if(insertIndex == -1)
				{
					depth0Items.Add(itemParent);
				}
				else
				{
					depth0Items.Insert(insertIndex, itemParent);
				}
			}
			else
			{
				depth0Items.Add(itemParent);
			}
		}
		else
		{
			if(depth1Items.Count > 0)
			{
				for(int i=depth1Items.Count-1; i>=0;i--)
				{
					if(di.orderIndex > depth1Items[i].GetComponent<WorkRoomItem>().DesignItem.orderIndex)
					{
						insertIndex = i;
					}
				}
				
				if(insertIndex == -1)
				{
					depth1Items.Add(itemParent);
				}
				else
				{
					depth1Items.Insert(insertIndex, itemParent);
				}
			}
			else
			{
				depth1Items.Add(itemParent);
			}
		}

        // Recording the slot makes AddWorkRoomItem reuse this object next time. A suit excludes
        // top and skirts and the reverse: whichever is created removes the other through
        // RemoveWorkRoomItem, which also clears the selection.
        if (di.itemType == "top")
        {
            topWorkItem = itemParent;

			if(suitWorkItem != null)
			{
				RemoveWorkRoomItem(suitWorkItem);
				suitWorkItem = null;
			}
        }
        else if (di.itemType == "outer")
        {
            outerWorkItem = itemParent;
        }
        else if (di.itemType == "skirts")
        {
            skirtsWorkItem = itemParent;

			if(suitWorkItem != null)
			{
				RemoveWorkRoomItem(suitWorkItem);
				suitWorkItem = null;
			}
        }
        else if (di.itemType == "suit")
        {
            suitWorkItem = itemParent;

			if(topWorkItem != null)
			{
				RemoveWorkRoomItem(topWorkItem);
				topWorkItem = null;
			}

			if(skirtsWorkItem != null)
			{
				RemoveWorkRoomItem(skirtsWorkItem);
				skirtsWorkItem = null;
			}
        }
		else if (di.itemType == "vest")
		{
			vestWorkItem = itemParent;
		}
		else if (di.itemType == "leggings")
		{
			leggingsWorkItem = itemParent;
		}
		else if (di.itemType == "pants")
		{
			pantsWorkItem = itemParent;
		}
        else if (di.itemType == "face")
        {
            faceWorkItem = itemParent;
        }
        else if (di.itemType == "hairstyle")
        {
            hairWorkItem = itemParent;
        }
        else if (di.itemType == "glove")
        {
            gloveWorkItem = itemParent;
        }
        else if (di.itemType == "shoes")
        {
            shoesWorkItem = itemParent;
        }

        // Loading is asynchronous; the returned object has no texture or final position until
        // LoadItemTexture finishes.
        StartCoroutine(LoadItemTexture(itemParent, "file://" + di.itemPath + di.itemName));

		return itemParent;
	}

    /// <summary>
    /// 작업실 아이템 텍스쳐 제거 함수
    /// </summary>
    public void RemoveWorkRoomItemTexture(GameObject item)
    {
		// Undoes CreateWorkRoomItem: removes the object from its depth list, chosen by the same
		// int cast of orderIndex, clears its slot field and destroys it at once so it is gone
		// within this frame.
		DItem di = item.GetComponent<WorkRoomItem>().designItem;
        int orderIndex = (int) di.orderIndex;

		if(orderIndex == 0)
		{
			depth0Items.Remove(item);
		}
		else
		{
			depth1Items.Remove(item);
		}
		
		if(di.itemType == "top")
		{
			topWorkItem = null;
		}
		else if (di.itemType == "outer")
		{
			outerWorkItem = null;
		}
		else if (di.itemType == "skirts")
		{
			skirtsWorkItem = null;
		}
        else if (di.itemType == "suit")
        {
            suitWorkItem = null;
        }
		else if (di.itemType == "vest")
		{
			vestWorkItem = null;
		}
		else if (di.itemType == "leggings")
		{
			leggingsWorkItem = null;
		}
		else if (di.itemType == "pants")
		{
			pantsWorkItem = null;
		}
		else if (di.itemType == "face")
		{
			faceWorkItem = null;
		}
		else if (di.itemType == "hairstyle")
		{
			hairWorkItem = null;
		}
		else if (di.itemType == "glove")
		{
			gloveWorkItem = null;
		}
		else if (di.itemType == "shoes")
		{
			shoesWorkItem = null;
		}

		workRoomItemList.Remove(item);
		DestroyImmediate(item);
    }
	
    /// <summary>
    /// 작업실에서 현재 선택된 아이템을 가장 위쪽으로 이동가능 여부 검사 함수
    /// </summary>
	public bool ChangableOrderIndexToBack(GameObject item)
	{
		// True when the item is found and is not first in its depth list, that is when some item
		// has a higher orderIndex; false when it is first or not found.
		DItem di = item.GetComponent<WorkRoomItem>().designItem;
		List<GameObject>	depthItems		= null;
		int			orderIndex	= (int) di.orderIndex;
		
		if(orderIndex == 0)
		{
			depthItems = depth0Items;
		}
		else
		{
			depthItems = depth1Items;
		}
		
		int		itemIndex	= -1;
		itemIndex	= depthItems.IndexOf(item);
		
		if(itemIndex >= 0 && itemIndex<depthItems.Count)
		{
			if(itemIndex > 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
    /// <summary>
    /// 작업실에서 몇개의 아이템을 가장 위쪽으로 이동가능한지 검사 함수
    /// </summary>
	public int GetChangableCountToBack(GameObject item)
	{
		DItem di = item.GetComponent<WorkRoomItem>().designItem;
		List<GameObject>	depthItems		= null;
		int			orderIndex	= (int) di.orderIndex;
		
		if(orderIndex == 0)
		{
			depthItems = depth0Items;
		}
		else
		{
			depthItems = depth1Items;
		}
		
		// Counts items in the same depth list with a higher orderIndex; while the list is sorted
		// descending this equals the item's index, so an item at index 2 returns 2.
		int		changeCount = 0;

		foreach(GameObject tmpObject in depthItems)
		{
			DItem tmpDI = tmpObject.GetComponent<WorkRoomItem>().DesignItem;

			if(tmpDI.orderIndex > di.orderIndex)
			{
				changeCount++;
			}
		}

		return changeCount;
	}
	
    /// <summary>
    /// 작업실에서 현재 선택된 아이템을 가장 아래쪽으로 이동 가능한지 검사 함수
    /// </summary>
	public bool ChangableOrderIndexToFront(GameObject item)
	{
		DItem di = item.GetComponent<WorkRoomItem>().designItem;
		List<GameObject>	depthItems		= null;
		int			orderIndex	= (int) di.orderIndex;
		
		if(orderIndex == 0)
		{
			depthItems = depth0Items;
		}
		else
		{
			depthItems = depth1Items;
		}
		
		// True when the item is found and is not last in its depth list.
		int			itemIndex	= -1;
		itemIndex				= depthItems.IndexOf(item);
		
		if(itemIndex >= 0 && itemIndex < depthItems.Count)
		{
			if(itemIndex < depthItems.Count-1)
			{
				return true;
			}
		}

		return false;
	}
	
    /// <summary>
    /// 작업실에서 몇개의 아이템을 가장 아래쪽으로 이동 가능한지 검사 함수
    /// </summary>
	public int GetChangableCountToFront(GameObject item)
	{
		DItem di = item.GetComponent<WorkRoomItem>().designItem;
		List<GameObject>	depthItems		= null;
		int			orderIndex	= (int) di.orderIndex;
		
		if(orderIndex == 0)
		{
			depthItems = depth0Items;
		}
		else
		{
			depthItems = depth1Items;
		}
		
		// Counts items in the same list with a lower orderIndex, equal to Count - 1 - index while
		// sorted; the last item returns 0.
		int		changeCount = 0;
		
		foreach(GameObject tmpObject in depthItems)
		{
			DItem tmpDI = tmpObject.GetComponent<WorkRoomItem>().DesignItem;
			
			if(tmpDI.orderIndex < di.orderIndex)
			{
				changeCount++;
			}
		}
		
		return changeCount;
	}
	
    /// <summary>
    /// 선택된 아이템을 하나 앞, 뒤로 이동 작업 함수
    /// </summary>
	public void ChangeOrderIndexWorkItem(GameObject item, bool front)
	{
		// Moves an item one step: front swaps it with the next entry, otherwise with the previous
		// one. Both orderIndex and local z are swapped, and the item is moved in the list so the
		// descending order holds. Example: [A -1.01, B -1.02] with A moved front gives A -1.02, B
		// -1.01 and list [B, A]. An item already at that end stays put.
		DItem			di				= item.GetComponent<WorkRoomItem>().designItem;
		List<GameObject>	depthItems		= null;
		int			orderIndex	= (int) di.orderIndex;
		
		if(orderIndex == 0)
		{
			depthItems = depth0Items;
		}
		else
		{
			depthItems = depth1Items;
		}
		
		// depthItems refers to the same list as depth0Items or depth1Items, so the Remove and
		// Insert below act on the list being walked.
		if(depthItems != null)
		{
			int		itemIndex	= -1;
			itemIndex	= depthItems.IndexOf(item);
			
			if(itemIndex >= 0 && itemIndex<depthItems.Count)
			{
				if(front)
				{
					if(itemIndex < depthItems.Count-1)
					{
						foreach(GameObject tmpObject in depthItems)
						{
							Debug.Log("front 1 - name : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.itemName + ", order : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.orderIndex );
						}
						
						int targetIndex0 = itemIndex;
						int targetIndex1 = itemIndex+1;
						
						float swapOrder = depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex;
						depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex = depthItems[targetIndex1].GetComponent<WorkRoomItem>().designItem.orderIndex;
						depthItems[targetIndex0].transform.localPosition = new Vector3(depthItems[targetIndex0].transform.localPosition.x, depthItems[targetIndex0].transform.localPosition.y, depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex );
						depthItems[targetIndex1].GetComponent<WorkRoomItem>().designItem.orderIndex = swapOrder;
						depthItems[targetIndex1].transform.localPosition = new Vector3(depthItems[targetIndex1].transform.localPosition.x, depthItems[targetIndex1].transform.localPosition.y, swapOrder);
						
						if(orderIndex == 0)
						{
							depth0Items.Remove(item);
							depth0Items.Insert(targetIndex1, item);
						}
						else
						{
							depth1Items.Remove(item);
							depth1Items.Insert(targetIndex1, item);
						}
					}
				}
				else
				{
					if(itemIndex > 0)
					{
						foreach(GameObject tmpObject in depthItems)
						{
							Debug.Log("back 1 - name : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.itemName + ", order : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.orderIndex );
						}
						
						int targetIndex0 = itemIndex;
						int targetIndex1 = itemIndex-1;
						
						float swapOrder = depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex;
						depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex = depthItems[targetIndex1].GetComponent<WorkRoomItem>().designItem.orderIndex;
						depthItems[targetIndex0].transform.localPosition = new Vector3(depthItems[targetIndex0].transform.localPosition.x, depthItems[targetIndex0].transform.localPosition.y, depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex );
						depthItems[targetIndex1].GetComponent<WorkRoomItem>().designItem.orderIndex = swapOrder;
						depthItems[targetIndex1].transform.localPosition = new Vector3(depthItems[targetIndex1].transform.localPosition.x, depthItems[targetIndex1].transform.localPosition.y, swapOrder);
						
						if(orderIndex == 0)
						{
							depth0Items.Remove(item);
							depth0Items.Insert(targetIndex1, item);
						}
						else
						{
							depth1Items.Remove(item);
							depth1Items.Insert(targetIndex1, item);
						}
					}
				}
			}
		}
	}
	
    /// <summary>
    /// 선택된 아이템을 가장 앞, 뒤로 이동 작업 함수
    /// </summary>
	public void ChangeOrderTopIndexWorkItem(GameObject item, bool front)
	{
		// Moves an item to the end (front) or the start of its depth list by repeating the
		// one-step swap; each neighbour passed takes the item's previous orderIndex. Example: [A
		// -1.01, B -1.02, C -1.03] with A moved front becomes [B -1.01, C -1.02, A -1.03].
		DItem			di				= item.GetComponent<WorkRoomItem>().designItem;
		List<GameObject>	depthItems		= null;
		int			orderIndex	= (int) di.orderIndex;
		
		if(orderIndex == 0)
		{
			depthItems = depth0Items;
		}
		else
		{
			depthItems = depth1Items;
		}
		
		if(depthItems != null)
		{
			int		itemIndex	= -1;
			itemIndex	= depthItems.IndexOf(item);
			
			if(itemIndex >= 0 && itemIndex<depthItems.Count)
			{
				if(front)
				{
					if(itemIndex < depthItems.Count-1)
					{
						foreach(GameObject tmpObject in depthItems)
						{
							Debug.Log("front 1 - name : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.itemName + ", order : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.orderIndex );
						}
						
						int targetIndex0 = itemIndex;
						
						for(int i=targetIndex0+1; i<depthItems.Count; i++)
						{
							float swapOrder = depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex;
							depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex = depthItems[i].GetComponent<WorkRoomItem>().designItem.orderIndex;
							depthItems[targetIndex0].transform.localPosition = new Vector3(depthItems[targetIndex0].transform.localPosition.x, depthItems[targetIndex0].transform.localPosition.y, depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex );
							depthItems[i].GetComponent<WorkRoomItem>().designItem.orderIndex = swapOrder;
							depthItems[i].transform.localPosition = new Vector3(depthItems[i].transform.localPosition.x, depthItems[i].transform.localPosition.y, swapOrder);
							
							if(orderIndex == 0)
							{
								depth0Items.Remove(item);
								depth0Items.Insert(i, item);
							}
							else
							{
								depth1Items.Remove(item);
								depth1Items.Insert(i, item);
							}

							// targetIndex0 follows the item to its new index, so the next pass
							// swaps it with the following neighbour.
							targetIndex0++;
						}
					}
				}
				else
				{
					if(itemIndex > 0)
					{
						foreach(GameObject tmpObject in depthItems)
						{
							Debug.Log("back 1 - name : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.itemName + ", order : " + tmpObject.GetComponent<WorkRoomItem>().DesignItem.orderIndex );
						}
						
						int targetIndex0 = itemIndex;
						
						for(int i=targetIndex0-1;i>=0;i--)
						{
							float swapOrder = depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex;
							depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex = depthItems[i].GetComponent<WorkRoomItem>().designItem.orderIndex;
							depthItems[targetIndex0].transform.localPosition = new Vector3(depthItems[targetIndex0].transform.localPosition.x, depthItems[targetIndex0].transform.localPosition.y, depthItems[targetIndex0].GetComponent<WorkRoomItem>().designItem.orderIndex );
							depthItems[i].GetComponent<WorkRoomItem>().designItem.orderIndex = swapOrder;
							depthItems[i].transform.localPosition = new Vector3(depthItems[i].transform.localPosition.x, depthItems[i].transform.localPosition.y, swapOrder);
							
							if(orderIndex == 0)
							{
								depth0Items.Remove(item);
								depth0Items.Insert(i, item);
							}
							else
							{
								depth1Items.Remove(item);
								depth1Items.Insert(i, item);
							}
							
							targetIndex0--;
						}
					}
				}
			}
		}	
	}
	
    /// <summary>
    /// work 영역에 이미 추가된  디자인 아이템 객체를 재활용하여 변경된 텍스쳐로 변경하기 위한 함수
    /// </summary>
	public void ModifyWorkRoomItemTexture(GameObject item, DItem di)
	{	
		// Reuses an existing object: scale and rotation come from di, but the object keeps its
		// current orderIndex, which is written into di itself before DItem.CreateItem. The name
		// becomes itemName without an itemCount suffix, and LoadItemTexture sets the position
		// again from the new DItem.
		item.transform.localScale		= di.scale;
		item.transform.localRotation	= di.rotate;
		item.name						= di.itemName;

		WorkRoomItem wri = item.GetComponent<WorkRoomItem>();

		di.orderIndex					= wri.DesignItem.orderIndex;
		wri.DesignItem				= DItem.CreateItem(di);

        StartCoroutine(LoadItemTexture(item, "file://" + wri.DesignItem.itemPath + wri.DesignItem.itemName));
	}
	
    /// <summary>
    /// 아이템 텍스쳐를 로드 후 아이템 세팅을 위한 함수
    /// </summary>
	private IEnumerator LoadItemTexture(GameObject item, string url)
	{
		// Completes an item once its file loads: builds the sprite, sizes the collider to the
		// texture, places the item, moves itemController and, outside InitWorkRoomItem, selects
		// it. The sprite uses one pixel per unit, so texture pixels and local units match.
		WWW			www					= new WWW(url);
		yield return www;
		
        tk2dSpriteFromTexture tk2dTexture = Utility.FindGameObject(item, "Texture").GetComponent<tk2dSpriteFromTexture>();
		tk2dTexture.Clear();
		tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize ();
		tk2dTextureSize.pixelsPerMeter = 1.0f;
		tk2dTexture.Create(tk2dTextureSize, www.texture, tk2dBaseSprite.Anchor.MiddleCenter );

		yield return null;

        BoxCollider itemColider     = item.GetComponent<BoxCollider>();
        itemColider.size            = new Vector3(tk2dTexture.texture.width, tk2dTexture.texture.height, 1.0f);

        Vector2     texSize         = new Vector2(tk2dTexture.texture.width, tk2dTexture.texture.height);

		WorkRoomItem    wri         = item.GetComponent<WorkRoomItem>();
        wri.itemTexture             = www.texture;

		// Converts an offset from the top-left corner of the reference sprite into a centre
		// position, with y measured downward. Example: a 400x800 body at (0, 0) has its corner at
		// (-200, 400); a 100x50 item with pos (30, 20) gets texLeftTopPos (-150, 375) and ends at
		// (-120, 355) with its orderIndex as z. posConverted is then set to 1 so the conversion
		// does not run again.
		if(wri.DesignItem.posConverted == 0)
		{
            Vector2 bodySize;
            Vector2 bodyLeftTopPos;

            // Hairstyles from outside the avatar are placed relative to the face, whose texture
            // must therefore already be loaded; everything else is placed relative to the body
            // sprite.
            if (wri.DesignItem.itemPart != "avatar" && wri.DesignItem.itemType == "hairstyle")
            {
                bodySize        = new Vector2(Utility.FindGameObject(faceWorkItem, "Texture").renderer.material.mainTexture.width,
                                              Utility.FindGameObject(faceWorkItem, "Texture").renderer.material.mainTexture.height);
    			bodyLeftTopPos  = new Vector2(faceWorkItem.transform.localPosition.x - bodySize.x / 2.0f, 
                                              faceWorkItem.transform.localPosition.y + bodySize.y / 2.0f);
            }
            else
            {
                bodySize        = new Vector2(sprBody.renderer.material.mainTexture.width, sprBody.renderer.material.mainTexture.height);
                bodyLeftTopPos  = new Vector2(sprBody.transform.localPosition.x - bodySize.x / 2.0f, sprBody.transform.localPosition.y + bodySize.y / 2.0f);
            }

            Vector2     texLeftTopPos   = new Vector2(bodyLeftTopPos.x + texSize.x / 2.0f, 
                                                      bodyLeftTopPos.y - texSize.y / 2.0f);
            wri.DesignItem.pos          = new Vector3(texLeftTopPos.x + wri.DesignItem.pos.x,
                                                      texLeftTopPos.y - wri.DesignItem.pos.y,
                                                      wri.DesignItem.orderIndex);
            item.transform.localPosition= wri.DesignItem.pos;
			wri.DesignItem.posConverted	= 1;
		}
        else
        {
            // Outside initial loading, hair parts snap to the face's position and jewelry
            // accessories go 70 units to its right; other items, and all items during loading, use
            // the stored pos.
            if (!loadingSavedItem)       // 옷의 경우는 캐릭터를 기준으로 초기 위치를 취해줌
            {
                if(wri.DesignItem.itemPart == "hair")
                {
                    item.transform.localPosition    = new Vector3(faceWorkItem.transform.localPosition.x, faceWorkItem.transform.localPosition.y, wri.DesignItem.orderIndex);
                }
                else if(wri.DesignItem.itemPart == "hair" || 
                        (wri.DesignItem.itemPart == "accessory" && wri.DesignItem.itemType == "jewelry"))
                {
                    item.transform.localPosition    = new Vector3(faceWorkItem.transform.localPosition.x + 70.0f, faceWorkItem.transform.localPosition.y, wri.DesignItem.orderIndex);
                }
                else
                {
                    item.transform.localPosition    = new Vector3(wri.DesignItem.pos.x, wri.DesignItem.pos.y, wri.DesignItem.orderIndex);
                }
            }
            else
            {
                item.transform.localPosition    = new Vector3(wri.DesignItem.pos.x, wri.DesignItem.pos.y, wri.DesignItem.orderIndex);
            }
        }

		wri.dimenusionUpdate();

        // Places the controller at the item's bottom-right corner at scale 1, taken from the
        // item's world position.
        itemController.transform.localPosition   = new Vector3(item.transform.position.x + texSize.x / 2.0f,
                                                               item.transform.position.y - texSize.y / 2.0f,
                                                               itemController.transform.localPosition.z);

        if (!loadingSavedItem)
        {
            if (AppManager.Instance.isSound == (int)Globals.Toggle.On)
            {
                // Range with int arguments excludes the upper bound, so rnd is 1 to 15 and one of
                // voice_1 to voice_10 plays in ten cases out of fifteen.
                var rnd = UnityEngine.Random.Range(1, 16);
                var rndString = rnd.ToString();

                if (rnd <= 10){
                    SoundManager.PlaySFX(SoundManager.Load("voice_" + rndString));                  
                }
            }
            SelectWorkRoomItem(item);
        }

		// Signals InitWorkRoomItem, which waits on this flag after adding the face.
		bodyLoading = false;
	}
	
    /// <summary>
    /// 텍스쳐를 바로 생성하는 함수
    /// </summary>
    public void ChangeBackground(Texture2D texture)
    {
        // Applies the texture at once; textures wider than 480 are scaled down to 480 wide with
        // aspect kept, so 960 wide gives 0.5, while narrower ones show at scale 1 and are not
        // enlarged.
        tk2dSpriteFromTexture   tk2dTexture     = sprBackground.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize   = new tk2dSpriteCollectionSize ();
        tk2dTextureSize.pixelsPerMeter          = 1.0f;
        tk2dTexture.Create(tk2dTextureSize, texture, tk2dBaseSprite.Anchor.MiddleCenter);

        if (texture.width > 480)
        {
            float rate = 480f / texture.width;
            sprBackground.transform.localScale = new Vector3(rate, rate, sprBackground.transform.localScale.z);
        }
        else
        {
            sprBackground.transform.localScale = new Vector3(1.0f, 1.0f, sprBackground.transform.localScale.z);
        }
    }	

    /// <summary>
    /// 디자인 아이템에 지정된 텍스쳐를 변경하기 위해 이미지를 로드 후 로드된 이미지를 이용하여 텍스쳐 작업하는 함수
    /// </summary>
	public void ChangeBackground(DItem di)
	{
        // Loads the background from the DItem's path and name through LoadBackgroundTexture.
        StartCoroutine(LoadBackgroundTexture("file://" + di.itemPath + di.itemName));
	}

    /// <summary>
    /// 팔레트 불러오기 사용자의 이미지로부터 워크룸 배경초기화
    /// </summary>
    public void ChangeBackground(string fileName)
    {
		// The file name is resolved against Globals.basePath.
		StartCoroutine(LoadBackgroundTexture("file://"+Globals.basePath+fileName));
    }

    /// <summary>
    /// 배경 텍스쳐를 로드 후 배경 이미지 초기화를 위한 함수
    /// </summary>
    private IEnumerator LoadBackgroundTexture(string url)
    {
        // Applies the same width rule as ChangeBackground(Texture2D), after the file has loaded.
        WWW         www             = new WWW(url);
        yield return www;
        
        tk2dSpriteFromTexture   tk2dTexture     = sprBackground.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize   = new tk2dSpriteCollectionSize ();
        tk2dTextureSize.pixelsPerMeter          = 1.0f;
        Texture                 texture         = www.texture;
        tk2dTexture.Create(tk2dTextureSize, texture, tk2dBaseSprite.Anchor.MiddleCenter );

        if (texture.width > 480)
        {
            float rate = 480f / texture.width;
            sprBackground.transform.localScale = new Vector3(rate, rate, sprBackground.transform.localScale.z);
        }
        else
        {
            sprBackground.transform.localScale = new Vector3(1.0f, 1.0f, sprBackground.transform.localScale.z);
        }
    }

    /// <summary>
    /// 현재 배경으로 설정되 Texture2D 객체를 가져오는 함수
    /// </summary>
    public Texture2D GetBackgroundTex()
    {
        // Returns null when the material's main texture is not a Texture2D, because of the as
        // cast.
        return sprBackground.renderer.material.mainTexture as Texture2D;
    }

    /// <summary>
    /// 배경 초기화 함수
    /// </summary>
    public void RemoveBackground()
    {
		// Restores the workroom_bg texture at scale 1.
		tk2dSpriteFromTexture   tk2dTexture     = sprBackground.GetComponent<tk2dSpriteFromTexture>();
		tk2dSpriteCollectionSize tk2dTextureSize   = new tk2dSpriteCollectionSize ();
		tk2dTextureSize.pixelsPerMeter          = 1.0f;
		tk2dTexture.Create(tk2dTextureSize, Utility.GetTexture("workroom_bg") as Texture2D, tk2dBaseSprite.Anchor.MiddleCenter);
        sprBackground.transform.localScale      = new Vector3(1.0f,
                                                          1.0f,
                                                          sprBackground.transform.localScale.z);
    }

    /// <summary>
    /// 프레임 초기화를 위한 함수
    /// </summary>
    public void ChangeFrame(DItem di)
    {
        // frameItem is set before the load finishes, so SaveWorkRoomItemList stores it even while
        // the texture is still loading.
        frameItem = di;
        StartCoroutine(LoadFrameTexture("file://" + di.itemPath + di.itemName));
    }

    /// <summary>
    /// 프레임 텍스쳐를 로드 후 배경 이미지 초기화 하기 위한 함수
    /// </summary>
    private IEnumerator LoadFrameTexture(string url)
    {
        WWW     www     = new WWW(url);
        yield return www;
        
        // The frame sprite becomes visible only once its texture has loaded.
        sprFrame.SetActive(true);

		tk2dSpriteFromTexture   tk2dTexture     = sprFrame.GetComponent<tk2dSpriteFromTexture>();
		tk2dSpriteCollectionSize tk2dTextureSize   = new tk2dSpriteCollectionSize ();
		tk2dTextureSize.pixelsPerMeter          = 1.0f;
		Texture                 texture         = www.texture;
		tk2dTexture.Create(tk2dTextureSize, texture, tk2dBaseSprite.Anchor.MiddleCenter );
    }

    /// <summary>
    /// 현재 프레임으로 설정되 Texture2D 객체를 가져오는 함수
    /// </summary>
    public Texture2D GetFrameTex()
    {
        // Null when the frame's texture is not a Texture2D.
        return sprFrame.renderer.material.mainTexture as Texture2D;
    }

    /// <summary>
    /// 프레임 초기화 함수
    /// </summary>
    public void RemoveFrame()
    {
        // Hides the frame without clearing its texture; a null frameItem keeps it out of the next
        // save.
        sprFrame.SetActive(false);
        frameItem = null;
    }

	/// <summary>
	/// 몸체 변경를 위한함수
	/// </summary>
	public void ChangeBody(string texPath)
	{
        // The body path is loaded as a file URL; InitWorkRoomItem waits on bodyLoading for it.
        StartCoroutine(LoadBodyTexture("file://" + texPath));
	}

    /// <summary>
    /// 몸체 텍스쳐를 로드 후 배경 이미지 초기화 하기 위한 함수
    /// </summary>
    private IEnumerator LoadBodyTexture(string url)
    {
        WWW     www     = new WWW(url);
        yield return    www;
        
		tk2dSpriteFromTexture   tk2dTexture     = sprBody.GetComponent<tk2dSpriteFromTexture>();
		tk2dSpriteCollectionSize tk2dTextureSize   = new tk2dSpriteCollectionSize ();
		tk2dTextureSize.pixelsPerMeter          = 1.0f;
		tk2dTexture.Create(tk2dTextureSize, www.texture, tk2dBaseSprite.Anchor.MiddleCenter);

		yield return null;

		// Cleared one frame after the sprite is created.
		bodyLoading = false;
    }

    /// <summary>
    /// 얼굴 변경를 위한 함수
    /// </summary>
	public void ChangeFace(DItem di)
	{
        // faceWorkItem must already exist; the new face keeps the current face's orderIndex
        // through ModifyWorkRoomItemTexture, and faceItem is what GetFaceTexPath reads.
        faceItem = DItem.CreateItem(di);
		ModifyWorkRoomItemTexture (faceWorkItem, faceItem);
	}

	public void ChangeFace(string texPath)
	{
        faceItem = DItem.CreateItem(texPath);
		ModifyWorkRoomItemTexture (faceWorkItem, faceItem);
    }

    public void RemoveFace()
    {
        // Puts the avatar's default face texture back on the existing face object and clears
        // faceInputed, so GetFaceTexPath returns the default path.
        AppManager.Instance.faceInputed = false;

		DItem      di = DItem.CreateItem(AppManager.Instance.GetAvatarFacePath(AppManager.Instance.packageSelected, AppManager.Instance.avatarSelected));
        ModifyWorkRoomItemTexture (faceWorkItem, di);
    }

    /// <summary>
    /// 얼굴 텍스쳐를 로드 후 배경 이미지 초기화 하기 위한 함수
    /// </summary>
    private IEnumerator LoadFaceTexture(string url)
    {
        // Applies the same top-left conversion as LoadItemTexture, but to sprFace and faceItem,
        // always relative to the body and keeping sprFace's current z. Here width/2 is integer
        // division, so an odd width of 101 counts as 50.
        WWW     www             = new WWW(url);
        yield return www;
        
        tk2dSpriteFromTexture   tk2dTexture     = sprFace.GetComponent<tk2dSpriteFromTexture>();
		tk2dSpriteCollectionSize tk2dTextureSize   = new tk2dSpriteCollectionSize ();
		tk2dTextureSize.pixelsPerMeter          = 1.0f;
		tk2dTexture.Create(tk2dTextureSize, www.texture, tk2dBaseSprite.Anchor.MiddleCenter);

		yield return null;

		if (faceItem.posConverted == 0)
        {
            Vector2     bodySize        = new Vector2(sprBody.renderer.material.mainTexture.width, sprBody.renderer.material.mainTexture.height);
			Vector2     bodyLeftTopPos  = new Vector2(sprBody.transform.localPosition.x - bodySize.x/2.0f, sprBody.transform.localPosition.y + bodySize.y/2.0f);
            Vector2     texLeftTopPos   = new Vector2(bodyLeftTopPos.x + www.texture.width/2,
													  bodyLeftTopPos.y - www.texture.height/2);
            faceItem.pos                = new Vector3(texLeftTopPos.x + faceItem.pos.x,
													  texLeftTopPos.y - faceItem.pos.y,
													  sprFace.transform.localPosition.z);

			sprFace.transform.localPosition = faceItem.pos;
            faceItem.posConverted			= 1;
        }
        else
        {
            sprFace.transform.localPosition     = new Vector3(faceItem.pos.x,
                                                              faceItem.pos.y,
                                                              sprFace.transform.localPosition.z);
        }
    }

	public string GetFaceTexPath()
	{
		// Returns the custom face's path and name when faceInputed is set, otherwise the avatar's
		// default face path.
		string	facePath	= null;

		if(AppManager.Instance.faceInputed)
		{
			facePath	= faceItem.itemPath + faceItem.itemName;
		}
		else
		{
			facePath	= AppManager.Instance.GetAvatarFacePath(AppManager.Instance.packageSelected, AppManager.Instance.avatarSelected);
		}
		
		Debug.Log ("GetFaceTexPath - facePath : " + facePath);

		return facePath;
	}

    /// <summary>
    /// 얼굴 줌 인
    /// </summary>
	public void CloseToFaceView()
	{
		// Tweens this whole view from its current position and scale to scale 2 with y -300, so
		// the upper area is centred; Reset restarts both tweens from their from values.
		TweenPosition   tPos      = this.gameObject.GetComponent<TweenPosition>();
        tPos.from                  = this.gameObject.transform.localPosition;
        tPos.to                    = new Vector3(0.0f, -300.0f, 0.0f);

        TweenScale      tScale    = this.gameObject.GetComponent<TweenScale>();
		tScale.from			       = this.gameObject.transform.localScale;
		tScale.to			       = new Vector3(2.0f, 2.0f, 1.0f);

		tPos.enabled	        = true;
		tScale.enabled	        = true;

		tPos.Reset();
		tScale.Reset();
	}

    /// <summary>
    /// 몸 줌 인
    /// </summary>
	public void CloseToCenterView()
	{
		// Same tween to scale 2, with the position returned to 0 so the centre is magnified.
		TweenPosition   tPos      = this.gameObject.GetComponent<TweenPosition>();
        tPos.from                  = this.gameObject.transform.localPosition;
		tPos.to					   = new Vector3(0.0f, 0.0f, 0.0f);
		
		TweenScale      tScale    = this.gameObject.GetComponent<TweenScale>();
		tScale.from			       = this.gameObject.transform.localScale;
		tScale.to			       = new Vector3(2.0f, 2.0f, 1.0f);
		
		tPos.enabled	        = true;
		tScale.enabled	        = true;
		
		tPos.Reset();
		tScale.Reset();
	}

    /// <summary>
    /// 다리 줌 인
    /// </summary>
	public void CloseToFootView()
	{
		// Same tween to scale 2 with y +300, so the lower area is centred.
		TweenPosition   tPos      = this.gameObject.GetComponent<TweenPosition>();
        tPos.from                  = this.gameObject.transform.localPosition;
        tPos.to                    = new Vector3(0.0f, 300.0f, 0.0f);

        TweenScale      tScale    = this.gameObject.GetComponent<TweenScale>();
		tScale.from			       = this.gameObject.transform.localScale;
		tScale.to			       = new Vector3(2.0f, 2.0f, 1.0f);

		tPos.enabled	        = true;
		tScale.enabled	        = true;

		tPos.Reset();
		tScale.Reset();
	}

	/// <summary>
	/// 전신 보기
	/// </summary>
	public void ReturnToOriginalView()
	{
		// Tweens back to position 0 and scale 1. SaveWorkRoomItemList uses
		// ReturnToOriginalViewImmediatly instead, because it needs the reset applied before it
		// reads positions.
		TweenPosition   tPos      = this.gameObject.GetComponent<TweenPosition>();
        tPos.from                  = this.gameObject.transform.localPosition;
        tPos.to                    = new Vector3(0.0f, 0.0f, 0.0f);
				
        TweenScale      tScale    = this.gameObject.GetComponent<TweenScale>();
		tScale.from			       = this.gameObject.transform.localScale;
		tScale.to			       = new Vector3(1.0f, 1.0f, 1.0f);
		
		tPos.enabled	        = true;
		tScale.enabled	        = true;
		
		tPos.Reset();
		tScale.Reset();
	}

	/// <summary>
	/// 전신 보기 (즉시)
	/// </summary>
	public void ReturnToOriginalViewImmediatly()
	{
		// Sets position and scale directly, without the tweens, so the change applies before the
		// next line runs.
		this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		this.gameObject.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
	}
}
