/*
 * Awake sets the UI height and connects the back button, the four pack buttons and the free-ruby
 * button to this script. All pack buttons share one handler, which reads the amount from the
 * button's name. Escape does nothing while an overlay is shown, closes the top popup if there is
 * one, and otherwise acts as the back button.
 */
using UnityEngine;
using System;

/*
 * ------------------------------------------
 * 루비 충전 화면: 루비 묶음은 폰의 인앱 결제로, 무료 루비는 광고 오퍼월로
 * ------------------------------------------
 */
public class ChargeRuby : MonoBehaviour {

	/// <summary>
	/// The screen shown again when this one closes. It may be left null.
	/// </summary>
	public GameObject parentView;

	//-- 루비 묶음 (버튼 BtnRuby100 ...)
	private int[] rubyPacks = { 100, 300, 500, 1000 };

	private UIButtonMessage bntMsg;

	void Awake() {
		UIRoot uiroot = gameObject.GetComponent<UIRoot>();
		uiroot.manualHeight = Utility.GetAppFixedManualHeight();

		bntMsg = Utility.FindGameObject (this.gameObject, "BtnPrev").GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TopPrevBtnClicked";

		foreach (int ruby in rubyPacks) {
			bntMsg = Utility.FindGameObject (this.gameObject, "BtnRuby" + ruby).GetComponent<UIButtonMessage>();
			bntMsg.target = this.gameObject;
			bntMsg.functionName = "RubyPackClicked";
		}

		bntMsg = Utility.FindGameObject (this.gameObject, "BtnFreeRuby").GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "FreeRubyBtnClicked";
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing()) {
				return;
			}

			if(AppManager.Instance.IsPopup()) {
				AppManager.Instance.RemovePopup();
				return;
			}

			this.TopPrevBtnClicked();
		}
	}

	void TopPrevBtnClicked() {
		if (parentView != null) {
			parentView.SetActive (true);
		}
		Destroy (this.gameObject);
	}

	void RubyPackClicked(GameObject sender) {
		// For "BtnRuby300" the product argument is "300".
		AndroidInterface.Instance.PaymentInApp(sender.name.Substring("BtnRuby".Length), StringText.Get(StringId.Str_ChargeRuby), StringText.Get(StringId.Str_ChargeRubyMent),
			StringText.Get(StringId.Str_Ok), StringText.Get(StringId.Str_Cancel));
	}

	void FreeRubyBtnClicked() {
		if (Globals.LANGUAGE == "KO") {
			AndroidInterface.Instance.ShowTnkAdOffWall(Convert.ToString(AppManager.Instance.userInfo.userCode), StringText.Get(StringId.Str_FreeRuby));
		} else {
			AndroidInterface.Instance.ShowTapjoyOffWall();
		}
	}
}
