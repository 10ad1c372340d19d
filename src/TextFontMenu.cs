/* ---------------------------------------------
 * 텍스트 입력 화면 (TextFont): 입력한 글을 텍스트 아이템으로 작업실에 넘긴다.
 * --------------------------------------------- */
using UnityEngine;

public class TextFontMenu : MonoBehaviour
{
	public UIFont			font;							// 텍스트 아이템의 글꼴

	private UIInput			inputText;						// 텍스트 입력

	void Awake()
	{
		UIRoot uiRoot = this.gameObject.GetComponent<UIRoot>();
		uiRoot.manualHeight = Utility.GetAppFixedManualHeight();

		inputText = Utility.FindGameObject(this.gameObject, "InputText").GetComponent<UIInput>();

		UIButtonMessage uiBtnMsg = Utility.FindGameObject(this.gameObject, "BtnPrev").GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "PrevButtonClicked";

		uiBtnMsg = Utility.FindGameObject(this.gameObject, "BtnOk").GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "OkButtonClicked";
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.PrevButtonClicked();
		}
	}

	private void PrevButtonClicked()
	{
		// None tells the Designer scene nothing came from this screen. AppManager.textItem is left
		// as it was.
		AppManager.Instance.prevSceneMode = Globals.SceneMode.None;
		Application.LoadLevel("Designer");
	}

	private void OkButtonClicked()
	{
		// Whitespace-only input is ignored, but the stored text keeps its original spaces.
		if (inputText.text.Trim() == string.Empty)
		{
			return;
		}

		DItem di			= new DItem();
		di.itemName			= "text";
		di.itemType			= "text";
		di.can_transform	= "1";
		// 99 is a marker, not a final value. AddWorkRoomItem replaces it with -1 minus
		// workItemOrderIndex/100.
		di.orderIndex		= 99.0f;								// 맨 위
		di.pos				= new Vector3(0.0f, 200.0f, 0.0f);		// 작업 영역 위쪽 가운데
		di.text				= inputText.text;
		// Index into WorkRoom.colors; an out-of-range index is drawn black.
		di.textColor		= 0;
		di.font				= font;
		AppManager.Instance.textItem = di;

		AppManager.Instance.prevSceneMode = Globals.SceneMode.TextFont;
		Application.LoadLevel("Designer");
	}
}
