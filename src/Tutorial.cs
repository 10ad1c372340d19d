/*
 * Runs a tutorial screen: Awake finds the top bar, routes its three buttons' click messages to
 * methods here and sets language-specific sprites. Start asks the TutoSwiper for its center
 * texture, and the arrow buttons page it back and forth. Escape or the back button returns to the
 * Intro scene.
 */
using UnityEngine;
using System.Text;

public class Tutorial : MonoBehaviour {
    GameObject panelTopBar = null;
    GameObject btnPrev = null;
    GameObject sprTitleText = null;
    TutoSwiper tutoSwiper = null;
    StringBuilder sb = new StringBuilder();

    public int TUTO_FILE_MAX = 9;

    public int selectedDetailIndex = 0;

    UIButtonMessage btnMsg;

    /// <summary>
    /// Clears every reference and the builder, then unloads unused assets and forces a collection,
    /// so resources this screen held can be freed when it is destroyed.
    /// </summary>
    void OnDestroy(){
        panelTopBar = null;
        btnPrev = null;
        sprTitleText = null;
        tutoSwiper = null;
        btnMsg = null;

        if (sb != null)
        {
            sb.Remove(0, sb.Length);
            sb = null;
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void SetLanguages()
    {
        string language = Utility.GetLanguage();
        Debug.Log("Language = " + language);
        UIAtlas atlas = null;
        // Any language code other than these three falls back to the default atlas.
        if (language == "eng")
        {
            atlas = Utility.GetAtlas ("AtlasNGUI/AtlasSetting_Eng");
        }
        else if( language == "chn_gan" )
        {
            atlas = Utility.GetAtlas ("AtlasNGUI/AtlasSetting_Chn_bun");
        }
        else if( language == "jpn" )
        {
            atlas = Utility.GetAtlas ("AtlasNGUI/AtlasSetting_Jpn");
        }
        else
        {
            atlas = Utility.GetAtlas ("AtlasNGUI/AtlasSetting");
        }

        // MakePixelPerfect resizes each sprite to its size in the newly assigned atlas.
        Utility.FindGameObject(btnPrev, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(btnPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();
        sprTitleText.GetComponent<UISprite>().atlas = atlas;
        sprTitleText.GetComponent<UISprite>().MakePixelPerfect ();
    }
    void Awake() {
        UIRoot root = gameObject.GetComponent<UIRoot>();
        root.manualHeight = Utility.GetAppFixedManualHeight();

        tutoSwiper = GameObject.Find("TutoSwiper").GetComponent<TutoSwiper>();

        panelTopBar = Utility.FindGameObject(gameObject, "PanelTopBar");

        btnPrev = Utility.FindGameObject(panelTopBar, "BtnPrev");
        sprTitleText = Utility.FindGameObject(panelTopBar, "SprTitle");

        // The same btnMsg field is reused for three buttons. UIButtonMessage calls its target by
        // method name, so renaming PrevBtnClicked, LeftArrowClicked or RightArrowClicked breaks
        // the link.
        btnMsg = btnPrev.GetComponent<UIButtonMessage> ();
        btnMsg.target = gameObject;
        btnMsg.functionName = "PrevBtnClicked";

        btnMsg = Utility.FindGameObject(panelTopBar, "BtnLeft").GetComponent<UIButtonMessage> ();
        btnMsg.target = gameObject;
        btnMsg.functionName = "LeftArrowClicked";

        btnMsg = Utility.FindGameObject(panelTopBar, "BtnRight").GetComponent<UIButtonMessage> ();
        btnMsg.target = gameObject;
        btnMsg.functionName = "RightArrowClicked";

        // Must come after the lookups above, since it reads btnPrev and sprTitleText.
        SetLanguages ();
    }
    // Use this for initialization
    void Start () {
        tutoSwiper.SetGalleryCenterTexture ();
    }

    // Update is called once per frame
    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // Escape is ignored while loading or progressing. Otherwise an open popup is closed
            // first, and only when none is open does Escape leave the screen.
            if(AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing()) {
                return;
            }

            if(AppManager.Instance.IsPopup()) {
                AppManager.Instance.RemovePopup();
                return;
            }
            else {
                this.PrevBtnClicked();
                return;
            }
        }
    }


    void PrevBtnClicked() {
        // Records Tutorial as the previous scene mode before Intro is loaded.
        AppManager.Instance.prevSceneMode = Globals.SceneMode.Tutorial;
        Application.LoadLevel("Intro");
    }
    void LeftArrowClicked() {
        tutoSwiper.SetGalleryPrevTexture();
    }
    void RightArrowClicked() {
        tutoSwiper.SetGalleryNextTexture();
    }
}
