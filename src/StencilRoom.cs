/*
 * Shows a stencil image with a movable pattern image behind it, then bakes the part of the pattern
 * under the stencil into a texture the size of the stencil. Awake caches cameras and child objects
 * by name, and Start loads either the stencil alone or a saved stencil and pattern pair from
 * AppManager's selected item. The pattern loaders record the item in patternDesignItem and set
 * patternUpdated. MakeMaskedStencil saves the pattern's transform back to the selected item,
 * scales, pads, rotates and crops the pattern, writes two PNGs and then calls AndroidInterface.
 * Coroutines yield between heavy steps so the work is spread over several frames.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.IO;

public class StencilRoom : MonoBehaviour
{
    StringBuilder sb;

    Camera camera;
    Camera nguiCamera;

    GameObject pattern;
    GameObject stencil;
    GameObject sprBackground;
    GameObject sprBackgroundDeco;

    GameObject patternTexObject;
    GameObject stencilTexObject;

    DItem stencilDesignItem;
    DItem patternDesignItem;

    /// <summary>
    /// Only Awake sets this to false; every pattern load or change sets it to true.
    /// </summary>
    public bool patternUpdated;

    /// <summary>
    /// Clears the cached references before UnloadUnusedAssets so that textures held only through
    /// these objects can be released.
    /// </summary>
    void OnDestroy()
    {
        camera = null;
        nguiCamera = null;
        pattern = null;
        stencil = null;
        sprBackground = null;
        sprBackgroundDeco = null;
        patternTexObject = null;
        stencilTexObject = null;
        stencilDesignItem = null;
        patternDesignItem = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// The "Texture" children of Pattern and Stencil hold the tk2d sprite and renderer that the
    /// loaders and MakeMaskedStencil read.
    /// </summary>
    void Awake()
    {
        sb = new StringBuilder();

        camera = GameObject.Find("tk2dCamera").camera;
        nguiCamera = Utility.FindGameObject(GameObject.Find("StencilRoomMenu"), "Camera").camera;
        pattern = Utility.FindGameObject(gameObject, "Pattern");
        stencil = Utility.FindGameObject(gameObject, "Stencil");
        sprBackground = Utility.FindGameObject(gameObject, "SprBackground");
        sprBackgroundDeco = Utility.FindGameObject(gameObject, "SprBackgroundDeco");
        patternTexObject = Utility.FindGameObject(pattern, "Texture");
        stencilTexObject = Utility.FindGameObject(stencil, "Texture");

        patternUpdated = false;
    }

    void Start()
    {
        // A saved item restores both images and the pattern's transform, while a fresh item loads
        // only the stencil and leaves the pattern empty.
        if (AppManager.Instance.stencilSelectedItem.isSavedStencilPattern)
        {
            AddStencilAndPatternTexture(AppManager.Instance.stencilSelectedItem);
        } else
        {
            AddStencilTexture(AppManager.Instance.stencilSelectedItem);
        }
    }

    void Update()
    {
    }

    public void ChangePattern(DItem di)
    {
        // MakeMaskedStencil builds the saved pattern path from this item, so it must be set before
        // the texture loads.
        patternDesignItem = DItem.CreateItem(di);
        if (!patternUpdated) patternUpdated = true;
        StartCoroutine(ChangePatternTexture("file://" + di.itemPath + di.itemName));
    }

    public void ChangePattern(string path, string filename)
    {
        Debug.Log("ChangePattern - path = " + path + filename);
        patternDesignItem = DItem.CreateItem(path + filename);
        if (!patternUpdated) patternUpdated = true;
        StartCoroutine(ChangePatternTexture("file://" + path + filename));
    }

    IEnumerator ChangePatternTexture(string url)
    {
        WWW www = new WWW(url);

        yield return www;

        tk2dSpriteFromTexture tk2dTexture = patternTexObject.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        // At one pixel per meter, the sprite's world size equals its pixel size. The crop
        // arithmetic in MakeMaskedStencil relies on this.
        tk2dTextureSize.pixelsPerMeter = 1.0f;
        Texture tex = www.texture;
        tk2dTexture.Create(tk2dTextureSize, tex, tk2dBaseSprite.Anchor.MiddleCenter);

        // The BoxCollider is sized a frame later to the texture's pixel size. For example, a
        // 512x256 texture gives a collider of 512x256x1.
        yield return null;

        BoxCollider itemColider = pattern.GetComponent<BoxCollider>();
        itemColider.size = new Vector3(tex.width, tex.height, 1);
    }

    public static Vector3 GetWorldPos(Vector2 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        // Solves origin.z + t * direction.z = 0, so the returned point lies on the z = 0 plane.
        // For example, origin z -10 and direction z 1 give t = 10.
        float t = -ray.origin.z / ray.direction.z;
        return ray.GetPoint(t);
    }

    public void AddStencilTexture(DItem di)
    {
        stencilDesignItem = di;
        // Unlike the pattern loaders, the stencil load sets no collider size.
        StartCoroutine(LoadStencilTexture(stencil, di.itemPath + di.itemName));
    }

    IEnumerator LoadStencilTexture(GameObject item, string filepath)
    {
        Texture2D tex = Utility.LoadTextureFile(filepath);

        tk2dSpriteFromTexture tk2dTexture = Utility.FindGameObject(item, "Texture").GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        tk2dTextureSize.pixelsPerMeter = 1.0f;
        tk2dTexture.Create(tk2dTextureSize, tex, tk2dBaseSprite.Anchor.MiddleCenter);

        yield return null;
    }

    public void AddStencilAndPatternTexture(DItem di)
    {
        StartCoroutine(LoadStencilAndPatternTexture(di));
    }

    IEnumerator LoadStencilAndPatternTexture(DItem di)
    {
        DItem stencilItem = DItem.CreateItem(di.saved_stencil_path);
        DItem patternItem = DItem.CreateItem(di.saved_stencil_pattern_path);

        // The stencil loads first and the pattern a frame later. The saved position, scale and
        // rotation are applied only after both loads have started, so they land on the loaded
        // pattern.
        AddStencilTexture(stencilItem);
        yield return null;
        AddPatternTexture(patternItem);
        yield return null;
        pattern.transform.localPosition = di.saved_stencil_pattern_pos;
        pattern.transform.localScale = di.saved_stencil_pattern_scale;
        pattern.transform.localRotation = di.saved_stencil_pattern_rotate;
    }

    public void AddPatternTexture(DItem di)
    {
        Debug.Log("AddPatternTexture : " + di.itemPath + di.itemName);
        patternDesignItem = DItem.CreateItem(di);
        if (!patternUpdated) patternUpdated = true;
        StartCoroutine(LoadPatternTexture(pattern, di.itemPath + di.itemName));
    }

    IEnumerator LoadPatternTexture(GameObject item, string filepath)
    {
        Texture2D tex = Utility.LoadTextureFile(filepath);

        tk2dSpriteFromTexture tk2dTexture = Utility.FindGameObject(item, "Texture").GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        tk2dTextureSize.pixelsPerMeter = 1.0f;
        tk2dTexture.Create(tk2dTextureSize, tex, tk2dBaseSprite.Anchor.MiddleCenter);

        yield return null;

        BoxCollider itemColider = item.GetComponent<BoxCollider>();
        itemColider.size = new Vector3(tex.width, tex.height, 1);
    }

    public IEnumerator MakeMaskedStencil()
    {
        // Shows the progress indicator only if it is not already showing, then yields one frame so
        // it can appear before the heavy work.
        if (!AppManager.Instance.IsProgressing())
        {
            AppManager.Instance.ShowProgressing();
            yield return null;
        }

        int cutW, cutH, cutX, cutY;

        tk2dSpriteFromTexture tk2dPatternTexture = patternTexObject.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteFromTexture tk2dStencilTexture = stencilTexObject.GetComponent<tk2dSpriteFromTexture>();

        Texture2D base2Texture = patternTexObject.renderer.material.mainTexture as Texture2D;
        Texture2D maskTexture = stencilTexObject.renderer.material.mainTexture as Texture2D;
        Texture2D baseTexture;
        Texture2D newBaseTexture;

        //for save info about pattern and texture
        AppManager.Instance.stencilSelectedItem.saved_stencil_path = stencilDesignItem.itemPath + stencilDesignItem.itemName;
        AppManager.Instance.stencilSelectedItem.saved_stencil_pattern_path = patternDesignItem.itemPath + patternDesignItem.itemName;
        AppManager.Instance.stencilSelectedItem.saved_stencil_pattern_pos = pattern.transform.localPosition;
        AppManager.Instance.stencilSelectedItem.saved_stencil_pattern_scale = pattern.transform.localScale;
        AppManager.Instance.stencilSelectedItem.saved_stencil_pattern_rotate = pattern.transform.localRotation;

        // Resamples the pattern to its displayed size, which is its pixel size times the local
        // scale. For example, 400x300 at scale 1.5 becomes 600x450.
        Color32[] scaledColors = ScaleUnityTexture.ScaleLanczos(base2Texture.GetPixels32(), base2Texture.width,
            (int)(pattern.transform.localScale.x * base2Texture.width), (int)(pattern.transform.localScale.y * base2Texture.height));

        yield return null;

        Texture2D base3Texture = new Texture2D((int)(pattern.transform.localScale.x * base2Texture.width),
            (int)(pattern.transform.localScale.y * base2Texture.height), TextureFormat.RGBA32, false);

        base3Texture.SetPixels32(scaledColors);
        base3Texture.Apply();

        yield return null;

        // The square side is 1.2 times the longer side, for example 600x450 gives 720. This leaves
        // a margin around the pattern before rotation.
        int texSize;
        if (base3Texture.height > base3Texture.width) {
            texSize = (int) (base3Texture.height * 1.2f);
        }
        else {
            texSize = (int) (base3Texture.width * 1.2f);
        }

        Texture2D base4Texture = new Texture2D(texSize, texSize, TextureFormat.ARGB32, false);
        // A default Color32 has all channels at zero, so the square starts fully transparent.
        base4Texture.SetPixels32(new Color32[texSize * texSize]);
        Color[] base3Colors = base3Texture.GetPixels(0, 0, base3Texture.width, base3Texture.height);
        // Centres the scaled pattern in the square. For 600x450 in 720, the offset is (60, 135).
        base4Texture.SetPixels(base4Texture.width / 2 - base3Texture.width / 2,
            base4Texture.height / 2 - base3Texture.height / 2, base3Texture.width, base3Texture.height, base3Colors);
        base4Texture.Apply();
        yield return null;

        float angle = 0;
        Vector3 axis = Vector3.zero;
        // Only the z component of the axis scales the angle, so a rotation about -z turns the
        // texture the opposite way.
        pattern.transform.localRotation.ToAngleAxis(out angle, out axis);

        baseTexture = TextureHelper.RotateTexture(base4Texture, -angle * axis.z);
        yield return null;

        int startX = 0;
        int startY = 0;

        // Puts the mask-sized crop window at the rotated texture's centre, shifted against the
        // pattern's world x. For example, 720/2 - 500/2 - 20 = 90.
        cutX = (int)(baseTexture.width / 2 - maskTexture.width / 2 - pattern.transform.position.x);
        // A negative start such as -30 is clamped to 0, and startX = 30 moves the copy into the
        // destination by that amount instead.
        if (cutX < 0)
        {
            startX = -cutX;
            cutX = 0;
        }

        // Same as x, but the pattern's world y is reduced by 60 first.
        cutY = (int)(baseTexture.height / 2 - maskTexture.height / 2 - (pattern.transform.position.y - 60));
        if (cutY < 0)
        {
            startY = -cutY;
            cutY = 0;
        }

        // Trims the copy width so it neither overruns the mask past startX nor reads past the
        // rotated texture's right edge.
        cutW = maskTexture.width - startX;
        if (cutX + cutW > baseTexture.width)
        {
            cutW = baseTexture.width - cutX;
        }

        // Height gets the same trim against the mask and the rotated texture's top edge.
        cutH = maskTexture.height - startY;
        if (cutY + cutH > baseTexture.height)
        {
            cutH = baseTexture.height - cutY;
        }

        // Pixels not covered by the copy stay transparent. When the pattern does not overlap the
        // stencil at all, the result is completely transparent.
        newBaseTexture = new Texture2D(maskTexture.width, maskTexture.height, TextureFormat.ARGB32, false);
        newBaseTexture.SetPixels32(new Color32[maskTexture.width * maskTexture.height]);

        if (cutW > 0 && cutH > 0)
        {
            Color[] baseColors = baseTexture.GetPixels(cutX, cutY, cutW, cutH);
            newBaseTexture.SetPixels(startX, startY, cutW, cutH, baseColors);
            newBaseTexture.Apply(false);
        }

        yield return null;
        #region save test
        // Writes the cropped pattern as baseTexture.png under Globals.basePath.
        byte[] bytesBase = newBaseTexture.EncodeToPNG();
        File.WriteAllBytes(Globals.basePath + "baseTexture.png", bytesBase);
        bytesBase = null;
        yield return null;
        // The mask is read from a mask subfolder under the stencil's path, using the stencil's
        // file name, and is rewritten as maskTexture.png.
        Texture2D maskTex = Utility.LoadTextureFile(stencilDesignItem.itemPath + "/mask/" + stencilDesignItem.itemName);
        byte[] bytesMask = maskTex.EncodeToPNG();
        File.WriteAllBytes(Globals.basePath + "maskTexture.png", bytesMask);
        bytesMask = null;
        maskTex = null;

        yield return null;
        // Frees the intermediate textures before the native call. That call receives only the
        // stencil file name and reads the two PNGs written above.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        AndroidInterface.Instance.MakeMaskedPattern(stencilDesignItem.itemName);
        #endregion
    }
}
