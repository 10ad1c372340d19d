/*
 * Detail screen for buying and installing one package or shop item, chosen by CurDetailMode from
 * AppManager.Instance.buyingPackageItem or buyingShopItem, so the mode must be set before Start
 * runs. Start copies the code, zip URL and size into fields and fills the labels and preview. Buy
 * either sends CMD102 and continues in CMD102CallBack, or, when already bought, goes straight to
 * DownloadProcess. The zip is saved under Globals.zipPath and handed to AppManager.ZipExtract,
 * which reports back through ExtractProgress until "T" closes the screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using LitJson;

/*
 * ------------------------------------------
 * 상점 상세 화면: 패키지 / 상점 아이템을 사고 내려받아 설치한다
 * ------------------------------------------
 */
public class ShopMenuDetail : MonoBehaviour {

	public enum DetailMode
	{
		BuyPackage,
		BuyShopItem
	};

	public GameObject parentView;

	public DetailMode CurDetailMode;

	private GameObject panelTopBar;
	private GameObject panelDetail;

	private UIButtonMessage bntMsg;
	private UILabel lblProgress;

	//-- 사는 것 (패키지 또는 상점 아이템)
	private string code;
	private string zipUrl;
	private int zipCompSize;
	/// <summary>
	/// True for an owned item or, in package mode, one with isUpdate; CMD102CallBack also sets it
	/// after a successful purchase.
	/// </summary>
	private bool isBought;

	void Awake() {
		UIRoot uiroot = gameObject.GetComponent<UIRoot>();
		uiroot.manualHeight = Utility.GetAppFixedManualHeight();

		panelTopBar = Utility.FindGameObject (this.gameObject, "PanelTopBar");
		panelDetail = Utility.FindGameObject (this.gameObject, "PanelDetail");

		bntMsg = Utility.FindGameObject (panelTopBar, "BtnPrev").GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "TopPrevBtnClicked";

		bntMsg = Utility.FindGameObject (panelDetail, "BtnBuy").GetComponent<UIButtonMessage>();
		bntMsg.target = this.gameObject;
		bntMsg.functionName = "BuyBtnClicked";
	}

	void Start () {
		string itemName, previewUrl;
		int ruby, sale, state;
		if (CurDetailMode == DetailMode.BuyPackage) {
			PackageItem item = AppManager.Instance.buyingPackageItem;
			code = item.code; itemName = item.name; previewUrl = item.previewUrl; zipUrl = item.zipUrl; zipCompSize = item.zipCompSize;
			ruby = item.rubyPrice; sale = item.sale; state = item.isState;
			isBought = item.isBuy == 1 || item.isUpdate;
		} else {
			ShopItem item = AppManager.Instance.buyingShopItem;
			code = item.code; itemName = item.name; previewUrl = item.previewUrl; zipUrl = item.zipUrl; zipCompSize = item.zipCompSize;
			ruby = item.rubyPrice; sale = item.sale; state = item.isState;
			isBought = item.isBuy == 1;
		}
		// Price shows only when not bought and not free; e.g. isBuy 0 with isState 3 shows the
		// free download label and hides the ruby icon and sale label.
		bool isPay = !isBought && state != 3;

		Utility.FindGameObject (panelDetail, "LblName").GetComponent<UILabel>().text = itemName;
		Utility.FindGameObject (panelDetail, "SprRubyIcon").SetActive(isPay);
		Utility.FindGameObject (panelDetail, "LblRuby").GetComponent<UILabel>().text = isPay ? Utility.GetMoneyFormatString(ruby) : StringText.Get(StringId.Str_FreeDownload);
		Utility.FindGameObject (panelDetail, "LblSale").SetActive(isPay && sale != 0);
		Utility.FindGameObject (panelDetail, "LblSale").GetComponent<UILabel>().text = sale + "%";

		StartCoroutine(LoadPreview(previewUrl));
	}

	IEnumerator LoadPreview(string url) {
		WWW www = new WWW(url);
		yield return www;
		Utility.FindGameObject (panelDetail, "TexPreview").GetComponent<UITexture>().mainTexture = www.texture;
		www.Dispose();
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

	void BuyBtnClicked() {
		//-- 이미 산 것, 업데이트는 내려받기만 한다 (무료도 서버에서 산다)
		if (isBought) {
			StartCoroutine(DownloadProcess());
			return;
		}

		AppManager.Instance.ShowLoading ();
		JSONObject sendData = new JSONObject();
		sendData.AddField("code", code);
		NetworkManager.Request("CMD102", sendData.ToString(), false, this.gameObject, "CMD102CallBack");
	}

	void CMD102CallBack(string strJSON) {
		AppManager.Instance.HideLoading ();

		if(strJSON == "-1") {
			Debug.Log("CMD102CallBack : strJSON = -1");
			Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkDisconnected , MsgType.Alert);
		} else if(strJSON == "0") {
			Debug.Log("CMD102CallBack : strJSON = 0");
			Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkUnKnownError , MsgType.Alert);
		} else {
			JsonData jData = JsonMapper.ToObject(strJSON);
			// The ruby balance is taken from the reply before result is checked, so it updates on
			// both success and shortage.
			AppManager.Instance.userInfo.ruby = int.Parse(jData["CMD102"]["ruby"].ToString());

			// Result 1 marks the shared AppManager item as isBuy 1 and starts the download; any
			// other result asks whether to charge ruby.
			if (int.Parse(jData["CMD102"]["result"].ToString()) == 1) {
				if (CurDetailMode == DetailMode.BuyPackage) {
					AppManager.Instance.buyingPackageItem.isBuy = 1;
				} else {
					AppManager.Instance.buyingShopItem.isBuy = 1;
				}
				isBought = true;
				StartCoroutine(DownloadProcess());
			} else {
				Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_RubyLacked, MsgType.Select);
			}
		}
	}

	//-- 기본 패키지와 같이: zipPath 에 받아 basePath 에 푼다
	IEnumerator DownloadProcess() {
		// ShowProgressing returns the progress UI, whose LblProgress label ExtractProgress keeps
		// updating.
		lblProgress = Utility.FindGameObject(AppManager.Instance.ShowProgressing(), "LblProgress").GetComponent<UILabel>();
		lblProgress.text = StringText.Get(StringId.Str_Downloading);

		using (WWW www = new WWW(zipUrl)) {
			while (!www.isDone) {
				// Percent text while downloading, e.g. progress 0.375 gives "37%" because the cast
				// truncates.
				lblProgress.text = (int)(www.progress * 100) + "%";
				yield return null;
			}

			if (www.error != null) {
				Debug.Log(zipUrl + " : error = " + www.error);
				AppManager.Instance.HideProgressing();
				Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_NetworkError2, MsgType.Alert);
				yield break;
			}

			Directory.CreateDirectory(Globals.zipPath);
			// The local name is the last URL segment, e.g. ".../pkg/a.zip" is written to zipPath +
			// "a.zip".
			string[] slushToken = zipUrl.Split(new Char[] { '/' });
			string filename = slushToken[slushToken.Length-1];
			File.WriteAllBytes(Globals.zipPath + filename, www.bytes);

			lblProgress.text = StringText.Get(StringId.Str_Extracting);
			// The using block disposes www right after this call; the bytes were already written,
			// so extraction reads only the saved file.
			AppManager.Instance.ZipExtract(Globals.zipPath + filename, Globals.basePath, this.gameObject, "ExtractProgress");
		}
	}

	void ExtractProgress(string progress) {
		// "T" and "F" end extraction; any other string is shown as it is as progress text.
		if (progress == "T") {
			AppManager.Instance.HideProgressing();
			// Records the downloaded zip size under code + "_zipsize"; in package mode isUpdate is
			// cleared before closing.
			PlayerPrefs.SetInt(code + "_zipsize", zipCompSize);
			if (CurDetailMode == DetailMode.BuyPackage) {
				AppManager.Instance.buyingPackageItem.isUpdate = false;
			}
			this.TopPrevBtnClicked();
		} else if (progress == "F") {
			AppManager.Instance.HideProgressing();
			Strings.ShowPopupMsg(0, this.gameObject, MsgId.Msg_ExtractingFailed, MsgType.Alert);
		} else {
			lblProgress.text = progress;
		}
	}

	void PopupBtnClicked(GameObject sender) {
		// The clicked button's parent holds the PopupManager, telling which message was answered
		// and which root to destroy.
		GameObject pObj = sender.transform.parent.gameObject;
		PopupManager pMgr = pObj.GetComponent<PopupManager>();

		if (pMgr.msgId == MsgId.Msg_RubyLacked) {
			// On the ruby-shortage popup the button tagged "0" hides this screen and opens
			// ChargeRuby with it as parent; other buttons only close the popup.
			if (sender.tag == "0") {
				this.gameObject.SetActive (false);
				GameObject chargeRuby = Instantiate(Utility.GetPrefab("ChargeRuby"), Vector3.zero, Quaternion.identity) as GameObject;
				chargeRuby.name = "ChargeRuby";
				chargeRuby.GetComponent<ChargeRuby>().parentView = this.gameObject;
			}
		}

		Destroy(pMgr.uiRoot);
	}
}
