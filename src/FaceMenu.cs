/*
 * Lets the user place a face photo under an avatar mask, adjust brightness and flip it, then
 * export the masked result. Awake looks up UI objects by name under this root and under the
 * "Facing" scene object, wires NGUI buttons and the slider to methods here by name, hides the
 * camera and help panels and picks language atlases. Start acts on AppManager.faceCameraMode: 1
 * opens the native camera, 2 the album picker, 3 reloads the mask and the previously picked face.
 * The Next button runs MaskingFace, which scales, pads, rotates and crops the face to the mask,
 * writes two PNGs and hands off to AndroidInterface.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class FaceMenu : MonoBehaviour
{
    /// <summary>
    /// Reused for the brightness percentage text; cleared before each use.
    /// </summary>
    private StringBuilder sb;
    private GameObject panelCamera;
    private GameObject btnAlbum;
    private GameObject btnCamera;
    private GameObject panelEdit;
    private GameObject panelTitle;
    private GameObject btnNext;
    private GameObject btnPrev;
    private GameObject sprBar;
    private GameObject facing;

    private GameObject panelHelpAlpha;
    private GameObject panelHelp0Bot_Menu;
    private GameObject sprHelp0Bot_Menu;
    private GameObject panelHelp0Center_Face;
    private GameObject sprHelp0Center_Face;
    private GameObject panelHelp0Top_Btn;
    private GameObject sprHelp0Top_Btn;


    private GameObject sliderBrightness;
    private GameObject sprFace;
    private GameObject sprMask;
    private GameObject lblRate;
    private GameObject sprThumb;
    /// <summary>
    /// True when the displayed texture has been flipped an odd number of times since the last
    /// reset; Update reapplies the flip after rebuilding brightness from the unflipped source.
    /// </summary>
    private bool flipped;

    private FaceMotion faceMotion;

    void OnDestroy()
    {
        // Drops the references and empties sb before UnloadUnusedAssets and GC.Collect so the
        // released objects can be reclaimed.
        panelCamera = null;
        btnAlbum = null;
        btnCamera = null;
        panelEdit = null;
        panelTitle = null;
        btnNext = null;
        btnPrev = null;
        sprBar = null;
        facing = null;

        panelHelpAlpha = null;
        panelHelp0Bot_Menu = null;
        sprHelp0Bot_Menu = null;
        panelHelp0Center_Face = null;
        sprHelp0Center_Face = null;
        panelHelp0Top_Btn = null;
        sprHelp0Top_Btn = null;

        sliderBrightness = null;
        sprFace = null;
        sprMask = null;
        lblRate = null;
        sprThumb = null;
        faceMotion = null;
        if (sb != null)
        {
            sb.Remove(0, sb.Length);
            sb = null;
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private void SetLanguages()
    {
        // Each of the three atlas groups maps "eng", "chn_gan" and "jpn" to suffixed atlases; any
        // other code gets the unsuffixed atlas.
        string lng = Utility.GetLanguage();
        Debug.Log("--face-Language = " + lng);
        UIAtlas atlas = null;
        if (lng == "eng")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasFaceMenu_Eng");
        }
        else if (lng == "chn_gan")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasFaceMenu_Chn_bun");
        }
        else if (lng == "jpn")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasFaceMenu_Jpn");
        }
        else
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasFaceMenu");
        }
        // MakePixelPerfect follows each atlas swap so the sprite takes the native size of its
        // image in the new atlas.
        Utility.FindGameObject(btnNext, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(btnNext, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(btnPrev, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(btnPrev, "Background").GetComponent<UISprite>().MakePixelPerfect();

        sprBar.GetComponent<UISprite>().atlas = atlas;
        sprBar.GetComponent<UISprite>().MakePixelPerfect();

        atlas = null;
        if (lng == "eng")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasPopup_Eng");
        }
        else if (lng == "chn_gan")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasPopup_Chn_bun");
        }
        else if (lng == "jpn")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasPopup_Jpn");
        }
        else
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasPopup");
        }
        // Album and camera buttons use the popup atlas group, not the face menu atlas.
        Utility.FindGameObject(btnAlbum, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(btnAlbum, "Background").GetComponent<UISprite>().MakePixelPerfect();

        Utility.FindGameObject(btnCamera, "Background").GetComponent<UISprite>().atlas = atlas;
        Utility.FindGameObject(btnCamera, "Background").GetComponent<UISprite>().MakePixelPerfect();

        atlas = null;
        if (lng == "eng")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Eng");
        }
        else if (lng == "chn_gan")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Chn_bun");
        }
        else if (lng == "jpn")
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp_Jpn");
        }
        else
        {
            atlas = Utility.GetAtlas("AtlasNGUI/AtlasHelp");
        }
        // All three help panels use a child named "SprHelp0" with the help atlas.
        sprHelp0Bot_Menu.GetComponent<UISprite>().atlas = atlas;
        sprHelp0Bot_Menu.GetComponent<UISprite>().MakePixelPerfect();

        sprHelp0Center_Face.GetComponent<UISprite>().atlas = atlas;
        sprHelp0Center_Face.GetComponent<UISprite>().MakePixelPerfect();

        sprHelp0Top_Btn.GetComponent<UISprite>().atlas = atlas;
        sprHelp0Top_Btn.GetComponent<UISprite>().MakePixelPerfect();
    }



    void Awake()
    {
        UIRoot uiroot = gameObject.GetComponent<UIRoot>();
        uiroot.manualHeight = Utility.GetAppFixedManualHeight(); // 画面の解像度の高さのかわり

        sb = new StringBuilder();
        // This FaceMotion sits on the same "SprFace" object stored in sprFace below.
        faceMotion = Utility.FindGameObject(GameObject.Find("Facing"), "SprFace").GetComponent<FaceMotion>();

        panelHelpAlpha = Utility.FindGameObject(gameObject, "PanelHelpAlpha");
        panelHelp0Bot_Menu = Utility.FindGameObject(gameObject, "PanelHelp0Bot_Menu");
        sprHelp0Bot_Menu = Utility.FindGameObject(panelHelp0Bot_Menu, "SprHelp0");
        panelHelp0Center_Face = Utility.FindGameObject(gameObject, "PanelHelp0Center_Face");
        sprHelp0Center_Face = Utility.FindGameObject(panelHelp0Center_Face, "SprHelp0");
        panelHelp0Top_Btn = Utility.FindGameObject(gameObject, "PanelHelp0Top_Btn");
        sprHelp0Top_Btn = Utility.FindGameObject(panelHelp0Top_Btn, "SprHelp0");

        panelCamera = Utility.FindGameObject(gameObject, "PanelCamera");
        btnAlbum = Utility.FindGameObject(panelCamera, "BtnAlbum");
        btnCamera = Utility.FindGameObject(panelCamera, "BtnCamera");
        panelEdit = Utility.FindGameObject(gameObject, "PanelEdit");
        panelTitle = Utility.FindGameObject(gameObject, "PanelTitle");
        btnNext = Utility.FindGameObject(panelTitle, "BtnNext");
        btnPrev = Utility.FindGameObject(panelTitle, "BtnPrev");
        sprBar = Utility.FindGameObject(panelTitle, "SprBar");
        facing = GameObject.Find("Facing");
        sliderBrightness = Utility.FindGameObject(panelEdit, "SliderBrightness");
        sprFace = Utility.FindGameObject(facing, "SprFace");
        sprMask = Utility.FindGameObject(facing, "SprMask");
        lblRate = Utility.FindGameObject(sliderBrightness, "LblRate");
        sprThumb = Utility.FindGameObject(sliderBrightness, "Thumb");

		// The slider calls BrightnessChanged by name on value changes; these strings and the
		// button function names below must match the method names or the wiring silently stops
		// working.
		sliderBrightness.GetComponent<UISlider>().eventReceiver = this.gameObject;
		sliderBrightness.GetComponent<UISlider>().functionName = "BrightnessChanged";

        // Tapping the help overlay's "Texture" closes all help panels through HelpClicked.
        UIButtonMessage btnMsg = Utility.FindGameObject(panelHelpAlpha, "Texture").GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "HelpClicked";

        btnMsg = Utility.FindGameObject(panelEdit, "BtnReset").GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "ResetClicked";

        btnMsg = Utility.FindGameObject(panelEdit, "BtnFlip").GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "FlipClicked";

        btnMsg = Utility.FindGameObject(panelCamera, "BtnClose").GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "CameraCloseClicked";

        btnMsg = btnCamera.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "CameraCameraClicked";

        btnMsg = btnAlbum.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "CameraAlbumClicked";

        btnMsg = btnPrev.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TopPrevClicked";

        btnMsg = btnNext.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TopNextClicked";

        btnMsg = Utility.FindGameObject(panelTitle, "BtnCamera").GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TopCameraClicked";

        // Starting state: not flipped, percentage label, camera chooser and all help panels
        // hidden.
        flipped = false;
        lblRate.SetActive(false);
        panelCamera.SetActive(false);

        panelHelpAlpha.SetActive(false);
        panelHelp0Bot_Menu.SetActive(false);
        panelHelp0Center_Face.SetActive(false);
        panelHelp0Top_Btn.SetActive(false);

        // Runs last because it needs the button and sprite objects found above.
        SetLanguages();
    }

    // Use this for initialization
    void Start()
    {
        // Mode 1 goes straight to the native camera, 2 to the album picker, 3 restores the
        // previously picked face; other values leave the screen as built in Awake.
        if (AppManager.Instance.faceCameraMode == 1)
        {
            CameraCameraClicked();
        }
        else if (AppManager.Instance.faceCameraMode == 2)
        {
            CameraAlbumClicked();
        }
        else if (AppManager.Instance.faceCameraMode == 3)
        {
            SetPickedPicture();
        }

        // The flag is stored before the help is shown, so the help appears only on the first
        // visit.
        int showedHelp0 = PlayerPrefs.GetInt("facing_help_0", 0);
        if (showedHelp0 == 0)
        {
            PlayerPrefs.SetInt("facing_help_0", 1);
            ShowHelp0();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Back is ignored while loading or progressing; otherwise it closes a popup first,
            // then the camera chooser, and only then leaves the screen.
            if (AppManager.Instance.IsLoading() || AppManager.Instance.IsProgressing())
            {
                return;
            }
            if (AppManager.Instance.IsPopup())
            {
                AppManager.Instance.RemovePopup();
            }
            else if (panelCamera.activeSelf)
            {
                CameraCloseClicked();
            }
            else
            {
                TopPrevClicked();
            }
            // Skips the brightness handling for this frame once Back was handled.
            return;
        }

        // 明るさ
        if (sliderBrightness.GetComponent<UISlider>().thumbPressed)
        {
            // While the thumb is held, the percentage label follows it 60 units above.
            lblRate.SetActive(true);
            lblRate.transform.localPosition = new Vector3(sprThumb.transform.localPosition.x, sprThumb.transform.localPosition.y + 60f, sprThumb.transform.localPosition.z);
        }
        else
        {
            // An active label while the thumb is released means a drag just ended, so brightness
            // is applied once per drag, not every frame.
            if (lblRate.activeSelf)
            {
                lblRate.SetActive(false);
                // Rebuilds from the sprite's source texture with an offset of slider minus 0.5,
                // e.g. 0.75 gives +0.25 and 0.5 gives 0.
                sprFace.renderer.material.mainTexture = ImageProcess.SetBrightness((sprFace.GetComponent<tk2dSpriteFromTexture>().texture as Texture2D), sliderBrightness.GetComponent<UISlider>().sliderValue - 0.5f);
                if (flipped)
                {
                    sprFace.renderer.material.mainTexture = ImageProcess.SetFlip((sprFace.renderer.material.mainTexture as Texture2D), false, true);
                }
            }
        }
    }

    public void SetPickedPicture()
    {
        // The mask is always loaded; the face only when a picked path exists.
        StartCoroutine(LoadMaskTexture(AppManager.Instance.GetAvatarFaceMaskViewPath(AppManager.Instance.packageSelected, AppManager.Instance.avatarSelected)));
        if (AppManager.Instance.pickedFacePath != null)
        {
            StartCoroutine(LoadFaceTexture(AppManager.Instance.pickedFacePath));
        }
    }

    private IEnumerator LoadMaskTexture(string filePath)
    {
        // Loads the file, then waits one frame before building the sprite.
        Texture2D tex = Utility.LoadTextureFile(filePath);
        yield return null;

        tk2dSpriteFromTexture tk2dTexture = sprMask.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        // One pixel per unit keeps sprite sizes equal to texture pixels, which MaskingFace relies
        // on when it crops with transform positions.
        tk2dTextureSize.pixelsPerMeter = 1.0f;
        tk2dTexture.Create(tk2dTextureSize, tex, tk2dBaseSprite.Anchor.MiddleCenter);
        yield return null;
    }

    private IEnumerator LoadFaceTexture(string filePath)
    {
        Texture2D tex = Utility.LoadTextureFile(filePath);
        yield return null;

        tk2dSpriteFromTexture tk2dTexture = sprFace.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        tk2dTextureSize.pixelsPerMeter = 1.0f;
        tk2dTexture.Create(tk2dTextureSize, tex, tk2dBaseSprite.Anchor.MiddleCenter);
        yield return null;
        // Mode 3 puts back the transform that MaskingFace saved on the last export.
        if (AppManager.Instance.faceCameraMode == 3)
        {
            sprFace.transform.localPosition = AppManager.Instance.pickedFacePath_pos;
            sprFace.transform.localScale = AppManager.Instance.pickedFacePath_scale;
            sprFace.transform.localRotation = AppManager.Instance.pickedFacePath_rotate;
        }

        BoxCollider colider = sprFace.GetComponent<BoxCollider>();
        // Sizes the collider to the texture's pixel size so the touch area matches the picture.
        colider.size = new Vector3(tex.width, tex.height, 1f);
        InitTexture();
    }

    private void InitTexture()
    {
        // Middle slider value gives a brightness offset of 0, so mainTexture is rebuilt from the
        // unflipped source; that is why flipped is cleared.
        sliderBrightness.GetComponent<UISlider>().sliderValue = 0.5f;
        sprFace.renderer.material.mainTexture = ImageProcess.SetBrightness((sprFace.GetComponent<tk2dSpriteFromTexture>().texture as Texture2D), sliderBrightness.GetComponent<UISlider>().sliderValue - 0.5f);
        flipped = false;
        faceMotion.ResetTransform();
    }

    private void BrightnessChanged()
    {
        sb.Remove(0, sb.Length);
        // Shows the slider value as a whole percentage, e.g. 0.734 becomes "73%".
        sb.Append((int)(sliderBrightness.GetComponent<UISlider>().sliderValue * 100f));
        sb.Append("%");
        lblRate.GetComponent<UILabel>().text = sb.ToString();
    }

    private void ResetClicked()
    {
        InitTexture();
    }

    private void FlipClicked()
    {
        flipped = !flipped;
        // Flips the texture currently shown, including any brightness change, and toggles the flag
        // Update uses to redo the flip.
        sprFace.renderer.material.mainTexture = ImageProcess.SetFlip((sprFace.renderer.material.mainTexture as Texture2D), false, true);
    }


    private void CameraCloseClicked()
    {
        panelCamera.SetActive(false);
    }

    private void CameraCameraClicked()
    {
        // Closes the chooser and frees memory before handing over to the native camera.
        CameraCloseClicked();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        AndroidInterface.Instance.OnTakeFace();
    }

    private void CameraAlbumClicked()
    {
        CameraCloseClicked();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        AndroidInterface.Instance.OnSelectFace();
    }

    public void TopPrevClicked()
    {
        // Records Facing as the previous scene before loading "Designer".
        AppManager.Instance.prevSceneMode = Globals.SceneMode.Facing;
        Application.LoadLevel("Designer");
    }

    private void TopNextClicked()
    {
        MakeMaskedFace();
    }

    private void TopCameraClicked()
    {
        panelCamera.SetActive(true);
        // Opens the chooser with a short punch-scale animation.
        iTween.PunchScale(panelCamera, new Vector3(-0.2f, -0.2f, -0.2f), 0.5f);
    }

    public void MakeMaskedFace()
    {
        StartCoroutine(MaskingFace());
    }

    private IEnumerator MaskingFace()
    {
        // Shows the progress indicator and stops face touch handling so the transform cannot
        // change during export; WaitForEndOfFrame lets the current frame finish first.
        AppManager.Instance.ShowProgressing();
        sprFace.GetComponent<FaceMotion>().touchEnabled = false;
        yield return new WaitForEndOfFrame();
        tk2dSpriteFromTexture tk2dTexFace = sprFace.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteFromTexture tk2dTexMask = sprMask.GetComponent<tk2dSpriteFromTexture>();

        // Uses the displayed texture, so brightness and flip are part of the export.
        Texture2D base2Texture = sprFace.renderer.material.mainTexture as Texture2D;
        Texture2D maskTexture = sprMask.renderer.material.mainTexture as Texture2D;

        // Saved so mode 3 can restore this placement later.
        AppManager.Instance.pickedFacePath_pos = sprFace.transform.localPosition;
        AppManager.Instance.pickedFacePath_scale = sprFace.transform.localScale;
        AppManager.Instance.pickedFacePath_rotate = sprFace.transform.localRotation;

        // 拡大したテクスチャを作る
        Color32[] scaledColors = ScaleUnityTexture.ScaleLanczos(base2Texture.GetPixels32(0), base2Texture.width
                                , (int)(sprFace.transform.localScale.x * base2Texture.width)
                                , (int)(sprFace.transform.localScale.y * base2Texture.height));

        // Size equals the ScaleLanczos target so the pixel arrays match, e.g. 400x300 at scale 1.5
        // gives 600x450.
        var base3Texture = new Texture2D((int)(sprFace.transform.localScale.x * base2Texture.width)
                                        , (int)(sprFace.transform.localScale.y * base2Texture.height)
                                        ,TextureFormat.RGBA32, false);
        base3Texture.SetPixels32(scaledColors);
        base3Texture.Apply();

        yield return null;

        var texSize = 0;
        // Square canvas 1.2 times the larger side, e.g. 600x450 gives 720x720, to leave margin for
        // rotation.
        if (base3Texture.height > base3Texture.width)
        {
            texSize = (int)(base3Texture.height * 1.2f);
        }
        else
        {
            texSize = (int)(base3Texture.width * 1.2f);
        }
        var base4Texture = new Texture2D(texSize, texSize, TextureFormat.ARGB32, false);
        // A new Color32 array is all zero, i.e. transparent black, so the margin stays
        // transparent.
        base4Texture.SetPixels32(new Color32[texSize * texSize]);
        Color[] base3Colors = base3Texture.GetPixels(0, 0, base3Texture.width, base3Texture.height);
        // Centers the scaled image, e.g. offsets 360-300=60 and 360-225=135.
        base4Texture.SetPixels(base4Texture.width / 2 - base3Texture.width / 2, base4Texture.height / 2 - base3Texture.height / 2, base3Texture.width, base3Texture.height, base3Colors);
        base4Texture.Apply();

        yield return null;

        // 回転
        float angle = 0f;
        Vector3 axis = Vector3.zero;
        // ToAngleAxis returns degrees; multiplying by axis.z turns that into a signed angle around
        // z, which is negated for RotateTexture.
        sprFace.transform.localRotation.ToAngleAxis(out angle, out axis);
        Texture2D baseTexture = TextureHelper.RotateTexture(base4Texture, -angle * axis.z);

        yield return null;

        // マスク画像からベース画像を切り取る
        int startX = 0;
        // Crop origin is the canvas center minus half the mask minus the face's world position,
        // e.g. canvas 720, mask 512, x 0 gives cutX 104; x 150 gives -46, so the copy starts 46
        // pixels into the mask at canvas column 0.
        int startY = 0;
        int cutX = (int)(baseTexture.width / 2 - maskTexture.width / 2 - sprFace.transform.position.x);
        if (cutX < 0)
        {
            startX = -cutX;
            cutX = 0;
        }
        int cutY = (int)(baseTexture.height / 2 - maskTexture.height / 2 - sprFace.transform.position.y);
        if (cutY < 0)
        {
            startY = -cutY;
            cutY = 0;
        }
        // Width left after the start offset, clipped at the canvas edge, e.g. 512-46=466.
        int cutW = maskTexture.width - startX;
        if ((cutX + cutW) > baseTexture.width)
        {
            cutW = baseTexture.width - cutX;
        }
        int cutH = maskTexture.height - startY;
        if ((cutY + cutH) > baseTexture.height)
        {
            cutH = baseTexture.height - cutY;
        }
        var newBaseTexture = new Texture2D(maskTexture.width, maskTexture.height, TextureFormat.ARGB32, false);
        // Output is mask-sized and transparent; pixels outside the overlap stay transparent, and
        // with no overlap the whole image stays transparent.
        newBaseTexture.SetPixels32(new Color32[maskTexture.width * maskTexture.height]);
        if (cutW > 0 && cutH > 0)
        {
            Color[] baseColors = baseTexture.GetPixels(cutX, cutY, cutW, cutH);
            newBaseTexture.SetPixels(startX, startY, cutW, cutH, baseColors);
            newBaseTexture.Apply(false);
        }

        yield return null;

        // ベース画像をファイルに出力
        byte[] bytesBase = newBaseTexture.EncodeToPNG();
        // Written to a fixed name under Globals.basePath, replacing the previous export.
        File.WriteAllBytes(Globals.basePath + "baseTexture.png", bytesBase);
        bytesBase = null;
        yield return null;

        // マスク画像のファイル名を作る
        String maskTexPath = AppManager.Instance.GetAvatarFaceMaskPath(AppManager.Instance.packageSelected, AppManager.Instance.avatarSelected);
        // The mask name is the text after the last '/'; a path without '/' gives the whole string.
        string[] slushToken = maskTexPath.Split(new char[] { '/' });
        String maskTexName = slushToken[slushToken.Length - 1];

        // マスク画像を出力  
        Texture2D maskTex = Utility.LoadTextureFile(maskTexPath);
        yield return null;

        // This mask comes from GetAvatarFaceMaskPath, while the displayed mask came from
        // GetAvatarFaceMaskViewPath.
        byte[] bytesMask = maskTex.EncodeToPNG();
        File.WriteAllBytes(Globals.basePath + "maskTexture.png", bytesMask);
        bytesMask = null;
        maskTex = null;

        yield return null;

        // メモリー解放
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        yield return null;
		
        // Native side gets only the mask file name; both PNGs are already written when this runs.
        AndroidInterface.Instance.MakeMaskedFace(maskTexName);
    }

    public void ShowHelp0()
    {
        // Shows the overlay and the three help panels together; HideHelp hides the same four.
        panelHelpAlpha.SetActive(true);
        panelHelp0Bot_Menu.SetActive(true);
        panelHelp0Center_Face.SetActive(true);
        panelHelp0Top_Btn.SetActive(true);
    }

    public void HideHelp()
    {
        panelHelpAlpha.SetActive(false);
        panelHelp0Bot_Menu.SetActive(false);
        panelHelp0Center_Face.SetActive(false);
        panelHelp0Top_Btn.SetActive(false);
    }

    public void HelpClicked()
    {
        HideHelp();
    }

    private void PopupBtnClicked(GameObject sender)
    {
        // Expects the sender's parent to carry a PopupManager and destroys the UI root it holds.
        GameObject popup = sender.transform.parent.gameObject;
        PopupManager manager = popup.GetComponent<PopupManager>();
        Destroy(manager.uiRoot);
    }

   
}
