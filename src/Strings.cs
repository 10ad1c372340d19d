/*
 * Builds the shared popup from a MsgId: ShowPopupMsg instantiates the "Popup" prefab, records the
 * message and root on its PopupManager, picks Korean or English by Globals.LANGUAGE, fills {0}/{1}
 * placeholders and routes both buttons to the target's PopupBtnClicked. Alert popups hide the
 * second button and center the first. The popup is registered with AppManager.AddPopup, which
 * MySetting and ShopMenuDetail check when Escape is pressed. The receiver closes it by destroying
 * PopupManager.uiRoot, as ShopMenuDetail.PopupBtnClicked does.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * ------------------------------------------
 * 팝업 메시지 (한국어, 영어 / 다른 언어는 영어)
 * ------------------------------------------
 */
public class Strings
{
	//-- { 한국어, English }, {0} {1} 은 values 로 채운다
	static Dictionary<MsgId, string[]> messages = new Dictionary<MsgId, string[]>
	{
		{ MsgId.Msg_NetworkDisconnected,	new string[] { "네트워크에 연결할 수 없어요.", "Cannot connect to the network." } },
		{ MsgId.Msg_NetworkError2,			new string[] { "네트워크 오류가 발생했어요.\n앱을 종료합니다.", "A network error occurred.\nThe app will close." } },
		{ MsgId.Msg_NetworkUnKnownError,	new string[] { "서버 오류가 발생했어요.", "A server error occurred." } },
		{ MsgId.Msg_ExistUpdateVersion,		new string[] { "새 버전이 나왔어요.\n업데이트 해 주세요.", "A new version is available.\nPlease update." } },
		{ MsgId.Msg_ExtractingFailed,		new string[] { "압축을 풀지 못했어요.\n앱을 종료합니다.", "Could not extract the package.\nThe app will close." } },
		{ MsgId.Msg_AppQuit,				new string[] { "게임을 종료할까요?", "Quit the game?" } },
		{ MsgId.Msg_AppRecommand,			new string[] { "카카오톡으로 친구에게 추천할까요?", "Recommend the game to a friend on KakaoTalk?" } },
		{ MsgId.Msg_AttendReward,			new string[] { "출석 보상으로 루비 {0}개를 받았어요!", "You got {0} ruby for coming today!" } },
		{ MsgId.Msg_RubyGift,				new string[] { "루비 {0}개를 선물 받았어요!", "You got a gift of {0} ruby!" } },
		{ MsgId.Msg_RubyLacked,				new string[] { "루비가 모자라요.\n루비를 충전할까요?", "Not enough ruby.\nCharge ruby now?" } },
		{ MsgId.Msg_NotAvailablePackage,	new string[] { "아직 준비 중인 패키지예요.", "This package is coming soon." } },
		{ MsgId.Msg_PackageUpdate,			new string[] { "패키지가 업데이트 되었어요.\n새로 받을까요?", "The package has been updated.\nDownload it now?" } },
		{ MsgId.Msg_BuyLifePackage,			new string[] { "{0} 패키지를 루비 {1}개로 평생 소장할까요?", "Buy the {0} package for life for {1} ruby?" } },
		{ MsgId.Msg_BuyedLifePackage,		new string[] { "{0} 패키지를 구매했어요.\n모든 아이템을 쓸 수 있어요.", "You bought the {0} package.\nAll its items are open." } },
		{ MsgId.Msg_ItemToPackageBuyYudo,	new string[] { "먼저 {0} 패키지가 있어야 해요.\n패키지를 볼까요?", "This item needs the {0} package.\nShow the package?" } },
		{ MsgId.Msg_ReturnToAvatarSelect,	new string[] { "캐릭터 선택으로 돌아갈까요?\n지금 옷은 사라져요.", "Go back to the character choice?\nThe current design will be lost." } },
		{ MsgId.Msg_SaveDesign,				new string[] { "디자인을 저장할까요?", "Save your design?" } },
		{ MsgId.Msg_PatternNotSelected,		new string[] { "패턴을 먼저 골라 주세요.", "Choose a pattern first." } },
		{ MsgId.Msg_MyPatternUsed,			new string[] { "내 패턴을 쓰려면 루비 5개가 필요해요.\n루비를 충전할까요?", "Using your own pattern costs 5 ruby.\nCharge ruby now?" } },
		{ MsgId.Msg_MyPatternUsedSelect,	new string[] { "루비 5개로 내 패턴을 쓸까요?", "Use your own pattern for 5 ruby?" } },
		{ MsgId.Msg_AlbumDeleteImage,		new string[] { "고른 그림을 지울까요?", "Delete the chosen pictures?" } },
		{ MsgId.Msg_AlbumNoneSelect,		new string[] { "지울 그림을 골라 주세요.", "Choose the pictures to delete." } },
		{ MsgId.Msg_FavorDeleteImage,		new string[] { "고른 친구를 즐겨찾기에서 지울까요?", "Remove the chosen friends from your favourites?" } },
		{ MsgId.Msg_FavorDeleteFailed,		new string[] { "즐겨찾기를 지우지 못했어요.", "Could not remove the favourite." } },
		{ MsgId.Msg_FavorNoneSelect,		new string[] { "지울 친구를 골라 주세요.", "Choose the friends to remove." } },
	};

	/// <summary>
	/// Overload for messages without placeholders; it passes null values, so no formatting is done.
	/// </summary>
	public static GameObject ShowPopupMsg(int index, GameObject target, MsgId msgId, MsgType msgType)
	{
		return ShowPopupMsg(index, target, msgId, msgType, null);
	}

	//-- "Popup" 프리팹을 띄우고 버튼 클릭은 target 의 PopupBtnClicked 로 보낸다
	public static GameObject ShowPopupMsg(int index, GameObject target, MsgId msgId, MsgType msgType, string[] values)
	{
		// The prefab root carries a UIRoot whose manualHeight is set like the other screens, so
		// the popup scales the same way.
		GameObject popup = (GameObject)Object.Instantiate(Utility.GetPrefab("Popup"), Vector3.zero, Quaternion.identity);
		popup.name = "Popup";
		popup.GetComponent<UIRoot>().manualHeight = Utility.GetAppFixedManualHeight();

		GameObject panelPopup = Utility.FindGameObject(popup, "PanelPopup");
		PopupManager popupManager = panelPopup.GetComponent<PopupManager>();
		// uiRoot points at the instantiated root rather than PanelPopup, so destroying it removes
		// the whole popup.
		popupManager.msgId = msgId;
		popupManager.uiRoot = popup;

		string text = messages[msgId][Globals.LANGUAGE == "KO" ? 0 : 1];
		// Formatting runs only when values are given; e.g. Msg_RubyGift with { "10" } reads "You
		// got a gift of 10 ruby!" in English. Through the null overload a message keeps its braces
		// as text; fewer values than placeholders makes string.Format throw.
		if (values != null) text = string.Format(text, values);
		Utility.FindGameObject(panelPopup, "LblMsg").GetComponent<UILabel>().text = text;

		GameObject btnOk = Utility.FindGameObject(panelPopup, "BtnOk");
		GameObject btnNo = Utility.FindGameObject(panelPopup, "BtnNo");
		// Both buttons send the same message to target, so the receiver tells them apart from the
		// sender button, as ShopMenuDetail does with its tag.
		SetButton(btnOk, target);
		SetButton(btnNo, target);
		// Alert keeps only BtnOk, moved to x = 0 with y and z unchanged; other types keep both
		// buttons at their prefab positions.
		if (msgType == MsgType.Alert)
		{
			btnNo.SetActive(false);
			btnOk.transform.localPosition = new Vector3(0f, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
		}

		// Returned after AddPopup so callers can also hold the popup root.
		AppManager.Instance.AddPopup(popup);
		return popup;
	}

	static void SetButton(GameObject button, GameObject target)
	{
		UIButtonMessage btnMsg = button.GetComponent<UIButtonMessage>();
		btnMsg.target = target;
		// The method name is fixed, so a target handles all its popups in one PopupBtnClicked and
		// tells them apart by PopupManager.msgId.
		btnMsg.functionName = "PopupBtnClicked";
	}
}
