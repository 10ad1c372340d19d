/*
 * Settings screen opened over a parent view: Awake wires the back, sound and tutorial buttons to
 * this object's handlers and shows the stored sound state. Toggling sound writes
 * AppManager.Instance.isSound and the "sound" PlayerPrefs key; going back reactivates the parent,
 * sends it SetSoundState and destroys this screen.
 */
using UnityEngine;

/*
 * ------------------------------------------
 * 설정 화면: 소리 켜기/끄기, 도움말(Tutorial)
 * ------------------------------------------
 */
public class MySetting : MonoBehaviour {

	public GameObject parentView;

	private UICheckbox chbSound;
	private UIButtonMessage bntMsg;

	void Awake() {
		UIRoot uiroot = gameObject.GetComponent<UIRoot>();
		uiroot.manualHeight = Utility.GetAppFixedManualHeight();

		// bntMsg is reused for each button, so each target and functionName assignment must follow
		// its own GetComponent.
		bntMsg = Utility.FindGameObject (this.gameObject, "BtnPrev").GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TopPrevBtnClicked";

		chbSound = Utility.FindGameObject (this.gameObject, "ChbSound").GetComponent<UICheckbox>();
		chbSound.isChecked = AppManager.Instance.isSound == (int)Globals.Toggle.On;
		bntMsg = chbSound.GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "SoundBtnClicked";

		bntMsg = Utility.FindGameObject (this.gameObject, "BtnTutorial").GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TutorialBtnClicked";
	}

	void Update () {
		// Escape is ignored while loading or progress is shown, closes an open popup first, and
		// only otherwise acts as the back button.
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

	//-- 인트로의 배경음악은 IntroMenu.SetSoundState 가 소리 설정을 따른다
	void TopPrevBtnClicked() {
		if (parentView != null) {
			parentView.SetActive (true);
			parentView.SendMessage("SetSoundState", AppManager.Instance.isSound);
		}
		Destroy (this.gameObject);
	}

	void SoundBtnClicked() {
		// Checked maps to 1 and unchecked to 0, and the value is saved at once.
		AppManager.Instance.isSound = chbSound.isChecked ? (int)Globals.Toggle.On : 0;
		PlayerPrefs.SetInt("sound", AppManager.Instance.isSound);
	}

	void TutorialBtnClicked() {
		Application.LoadLevel("Tutorial");
	}
}
