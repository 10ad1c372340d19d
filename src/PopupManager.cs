using UnityEngine;

/*
 * ------------------------------------------
 * 팝업 정보 (PanelPopup 에 붙는다)
 * ------------------------------------------
 */
public class PopupManager : MonoBehaviour
{
	/// <summary>
	/// PopupBtnClicked handlers choose their action from msgId, then destroy uiRoot.
	/// </summary>
	public MsgId		msgId;			// 띄운 메시지
	public GameObject	uiRoot;			// 팝업 최상위 객체 (Destroy 로 닫는다)
}
