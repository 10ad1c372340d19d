/* ---------------------------------------------
 * 저장한 작품 화면 (Shared): 저장된 그림을 보여주고 공유, 갤러리 게시판 올리기, 작업실로 돌아가기.
 * --------------------------------------------- */
using UnityEngine;

/// <summary>
/// Shows the picture at AppManager.Instance.savedWorkRoomScreenShotPath and offers back, share and
/// gallery upload.
/// </summary>
public class SharedMenu : MonoBehaviour
{
	void Awake()
	{
		UIRoot uiRoot = this.gameObject.GetComponent<UIRoot>();
		uiRoot.manualHeight = Utility.GetAppFixedManualHeight();

		UITexture texPicture = Utility.FindGameObject(this.gameObject, "TexPicture").GetComponent<UITexture>();
		// The same path feeds this picture, the share call and the gallery upload.
		texPicture.mainTexture = Utility.LoadTextureFile(AppManager.Instance.savedWorkRoomScreenShotPath);

		UIButtonMessage uiBtnMsg = Utility.FindGameObject(this.gameObject, "BtnPrev").GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "PrevButtonClicked";

		uiBtnMsg = Utility.FindGameObject(this.gameObject, "BtnShare").GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "ShareButtonClicked";

		uiBtnMsg = Utility.FindGameObject(this.gameObject, "BtnBoard").GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "BoardButtonClicked";
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape always goes back here, with no popup or loading check.
			this.PrevButtonClicked();
		}
	}

	private void PrevButtonClicked()
	{
		// Set before loading so the value is already in place when the Designer scene starts.
		AppManager.Instance.prevSceneMode = Globals.SceneMode.Shared;
		Application.LoadLevel("Designer");
	}

	private void ShareButtonClicked()
	{
		AndroidInterface.Instance.DoShare(AppManager.Instance.savedWorkRoomScreenShotPath);
	}

	private void BoardButtonClicked()
	{
		// GalleryUpload starts the upload and destroys itself inside InitUpload, so its fields
		// must be set before that call and the instance lives only for it.
		GameObject item = Instantiate(Utility.GetPrefab("GalleryUpload"), Vector3.zero, Quaternion.identity) as GameObject;
		item.name = "GalleryUpload";

		GalleryUpload galleryUpload = item.GetComponent<GalleryUpload>();
		galleryUpload.parentView = this.gameObject;
		galleryUpload.uploadFilePath = AppManager.Instance.savedWorkRoomScreenShotPath;
		galleryUpload.InitUpload();
	}
}
