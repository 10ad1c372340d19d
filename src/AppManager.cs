/*
 * Keeps the state that scenes pass to each other on one object that survives scene loads and is
 * created on first use of Instance. Init starts a fresh user, makes sure the pattern folder
 * exists, then calls Reset, which clears only the design work state. The object tracks at most one
 * loading overlay, one progress overlay and a stack of popups. It unpacks zip files over several
 * frames and reports progress to a target by SendMessage. The masked-face and pattern handlers
 * store their result and then load the Designer scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zip;
using UnityEngine;

/*
 * ------------------------------------------
 * 씬 사이에서 공유하는 상태와 공용 기능 (싱글톤, 씬이 바뀌어도 유지)
 * ------------------------------------------
 */
public class AppManager : MonoBehaviour
{
	private static AppManager _instance;

	public static AppManager Instance
	{
		get
		{
			// Unity's overloaded == also treats a destroyed instance as null, so after destruction
			// a new persistent object is made here.
			if (_instance == null)
			{
				GameObject go = new GameObject("AppManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AppManager>();
			}
			return _instance;
		}
	}

	//-- user / packages / shop
	public UserInfo				userInfo = new UserInfo();
	public List<PackageItem>	packageItems = new List<PackageItem>();
	public PackageItem			buyingPackageItem;
	public List<ShopItem>		shopTopItems = new List<ShopItem>();
	public List<ShopItem>		shopNewItems = new List<ShopItem>();
	public List<ShopItem>		shopBuyedItems = new List<ShopItem>();
	public ShopItem				buyingShopItem;

	//-- selections
	public Globals.SceneMode	prevSceneMode = Globals.SceneMode.None;
	public string				packageSelected;
	public string				avatarSelected;
	public int					isSound = (int)Globals.Toggle.On;
	public AudioClip			scIntroBgm;
	public AudioClip			scDesignerBgm;

	//-- designer hand-offs
	public List<DItem>			savedDesignItem = new List<DItem>();
	public DItem				faceWorkItem;
	public DItem				frameItem;
	public DItem				textItem;
	public DItem				makedPatternItem;
	public DItem				stencilSelectedItem;
	public DItem				coloringSelectedLineBackground;
	public Texture2D			savedBackgroundTex;
	public string				savedWorkRoomScreenShotPath;
	public int					itemCount;

	//-- face
	public bool					faceInputed;
	public int					faceCameraMode;
	public Vector2				avatarFaceSize;
	public string				maskedFacePath;
	public string				pickedFacePath;
	public Vector3				pickedFacePath_pos;
	public Vector3				pickedFacePath_scale = Vector3.one;
	public Quaternion			pickedFacePath_rotate = Quaternion.identity;

	//-- coloring
	public List<Color>			customColors = new List<Color>();

	/// <summary>
	/// A null field means no overlay is shown, because the Show methods make at most one of each.
	/// </summary>
	private GameObject			loading;
	private GameObject			progressing;
	/// <summary>
	/// The list works as a stack: the last popup added is the top one, which GetPopup returns and
	/// RemovePopup destroys.
	/// </summary>
	private List<GameObject>	popups = new List<GameObject>();

	//-- 첫 실행
	public void Init()
	{
		userInfo = new UserInfo();
		userInfo.hashedEmail = AndroidInterface.Instance.GetHashedEmail();
		packageItems.Clear();
		System.IO.Directory.CreateDirectory(Globals.patternPath + Globals.strMyPattern);
		Reset();
	}

	//-- 인트로로 돌아왔을 때 작업 상태 초기화
	public void Reset()
	{
		// The package list, the user, the selections and the saved face placement are left as they
		// are, so they carry over to the next piece of work.
		ClearDesignItemList();
		faceWorkItem = null;
		frameItem = null;
		textItem = null;
		makedPatternItem = null;
		stencilSelectedItem = null;
		coloringSelectedLineBackground = null;
		savedBackgroundTex = null;
		faceInputed = false;
		maskedFacePath = null;
		pickedFacePath = null;
		itemCount = 0;
	}

	public int GetSoundState()
	{
		// Defaults to on when "sound" was never stored. It neither reads nor updates the isSound
		// field.
		return PlayerPrefs.GetInt("sound", (int)Globals.Toggle.On);
	}

	//-- loading / progressing / popup
	public void ShowLoading()
	{
		// Without this early return a second overlay would be made, and HideLoading could no
		// longer reach the first one.
		if (IsLoading()) return;
		loading = (GameObject)Instantiate(Utility.GetPrefab("Loading"), Vector3.zero, Quaternion.identity);
		loading.name = "Loading";
	}

	public void HideLoading()
	{
		// The field is cleared even when the overlay was already destroyed elsewhere.
		if (IsLoading()) Destroy(loading);
		loading = null;
	}

	public bool IsLoading()
	{
		return loading != null;
	}

	public GameObject ShowProgressing()
	{
		if (!IsProgressing())
		{
			progressing = (GameObject)Instantiate(Utility.GetPrefab("Progressing"), Vector3.zero, Quaternion.identity);
			progressing.name = "Progressing";
		}
		return progressing;
	}

	public void HideProgressing()
	{
		if (IsProgressing()) Destroy(progressing);
		progressing = null;
	}

	public bool IsProgressing()
	{
		return progressing != null;
	}

	public void AddPopup(GameObject popup)
	{
		popups.Add(popup);
	}

	public bool IsPopup()
	{
		// Popups destroyed elsewhere now compare equal to null, so they are dropped before
		// counting.
		popups.RemoveAll(popup => popup == null);
		return popups.Count > 0;
	}

	public GameObject GetPopup()
	{
		return IsPopup() ? popups[popups.Count - 1] : null;
	}

	public void RemovePopup()
	{
		if (!IsPopup()) return;
		// Destroy finishes only at the end of the frame, but the entry is removed at once, so the
		// next call targets the popup below.
		Destroy(popups[popups.Count - 1]);
		popups.RemoveAt(popups.Count - 1);
	}

	//-- zip 을 folder 에 푼다: target.callback 에 진행률("n%"), 끝나면 "T", 실패하면 "F"
	public void ZipExtract(string zip, string folder, GameObject target, string callback)
	{
		// The coroutine runs on this persistent object, so the extraction goes on through a scene
		// change.
		StartCoroutine(ZipExtractProcess(zip, folder, target, callback));
	}

	IEnumerator ZipExtractProcess(string zip, string folder, GameObject target, string callback)
	{
		ZipFile zipFile = null;
		try
		{
			// A file that cannot be read sends only "F", with no progress messages.
			zipFile = ZipFile.Read(zip);
		}
		catch (Exception e)
		{
			Debug.Log("ZipExtract : " + zip + " : " + e.Message);
		}

		bool failed = (zipFile == null);
		if (!failed)
		{
			int count = 0;
			foreach (ZipEntry entry in zipFile)
			{
				try
				{
					// Files already present are overwritten. The first entry that fails stops the
					// loop, and the files extracted before it stay in place.
					entry.Extract(folder, ExtractExistingFileAction.OverwriteSilently);
				}
				catch (Exception e)
				{
					Debug.Log("ZipExtract : " + entry.FileName + " : " + e.Message);
					failed = true;
					break;
				}
				count++;
				// Integer percent: with 3 entries the messages are "33%", "66%" and "100%".
				if (target != null) target.SendMessage(callback, (count * 100 / zipFile.Count) + "%");
				// Waits one frame per entry, so an archive of 50 entries takes at least 50 frames.
				yield return null;
			}
			// Also reached after a failed entry, because break only leaves the loop.
			zipFile.Dispose();
		}

		if (target != null) target.SendMessage(callback, failed ? "F" : "T");
	}

	public PackageItem GetPackageItemToCode(string code)
	{
		foreach (PackageItem item in packageItems)
		{
			// The first item with a matching code is returned.
			if (item.code == code) return item;
		}
		return null;
	}

	//-- 패키지의 아바타 파일 (avatar: "0", "1")
	public string GetAvatarBodyPath(string package, string avatar)
	{
		return Globals.itemPath + package + "/avatar/body_" + avatar + ".png";
	}

	public string GetAvatarFacePath(string package, string avatar)
	{
		// For avatar "0" the name splits into 9 tokens in DItem's format: part "avatar", type
		// "face", order 99, position (50, 20).
		return Globals.itemPath + package + "/avatar/avatar_" + avatar + "_face_0_0_99_50_20_face.png";
	}

	public string GetAvatarHairPath(string package, string avatar)
	{
		return Globals.itemPath + package + "/avatar/avatar_" + avatar + "_hairstyle_0_1_99_40_0_hair.png";
	}

	public string GetAvatarFaceMaskPath(string package, string avatar)
	{
		return Globals.itemPath + package + "/avatar/facemask_" + avatar + ".png";
	}

	public string GetAvatarFaceMaskViewPath(string package, string avatar)
	{
		return Globals.itemPath + package + "/avatar/facemask_view_" + avatar + ".png";
	}

	//-- 폰이 찍거나 고른 얼굴 사진 (UnitySendMessage("AppManager", "SetPickedFacePath", path) 뒤에 FaceMenu.SetPickedPicture)
	public void SetPickedFacePath(string path)
	{
		pickedFacePath = path;
	}

	//-- 폰이 마스크로 잘라 만든 얼굴 파일 (UnitySendMessage("AppManager", "SetMaskedFacePath", path)): 디자인 화면으로
	public void SetMaskedFacePath(string path)
	{
		maskedFacePath = path;
		HideProgressing();
		Application.LoadLevel("Designer");
	}

	//-- 폰이 스텐실로 잘라 만든 패턴 옷 파일 (UnitySendMessage("AppManager", "SetMakedPattern", path)): 고른 스텐실 아이템에 담아 디자인 화면으로
	public void SetMakedPattern(string path)
	{
		DItem file = DItem.CreateItem(path);
		// A memberwise copy of the selected stencil item, which must already be set. Only the path
		// and name come from the new file; part, type, order and position stay the stencil's.
		makedPatternItem = DItem.CreateItem(stencilSelectedItem);
		makedPatternItem.itemPath = file.itemPath;
		makedPatternItem.itemName = file.itemName;
		HideProgressing();
		Application.LoadLevel("Designer");
	}

	public void AddDesignItemList(DItem di)
	{
		savedDesignItem.Add(di);
	}

	public void ClearDesignItemList()
	{
		savedDesignItem.Clear();
	}

	//-- push (GCM)
	public string GetPushId()
	{
		return string.Empty;		// 등록 아이디는 GCM 이 알려 줄 때까지 없다
	}

	public void StartGCMPush(GameObject target, string callback)
	{
		AndroidInterface.Instance.StartGCMService();
	}

	public void AppExistProcess()
	{
		Application.Quit();
	}
}
