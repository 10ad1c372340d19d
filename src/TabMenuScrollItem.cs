/* ---------------------------------------------
 * 작업실 탭 메뉴의 스크롤 아이템 (썸네일, 잠김, 새 아이템 표시).
 * 클릭하면 targetObject 에 TabMenuScrollItemClicked(아이템) 을 보낸다.
 * --------------------------------------------- */
using UnityEngine;

/// <summary>
/// Base tab-menu item. Subclasses change only ClickFunction and call base.Awake first.
/// </summary>
public class TabMenuScrollItem : MonoBehaviour
{
    public const float      THUMB_SIZE = 100.0f;            // 썸네일이 들어가는 정사각형 크기

    public GameObject       targetObject;                   // 클릭 메시지를 받는 오브젝트
    public DItem            designItem;                     // 아이템 정보 (스프라이트 아이템은 null)

    private GameObject      texThumb;                       // 파일 썸네일 (UITexture)
    private GameObject      sprThumb;                       // 아틀라스 썸네일 (UISprite)
    private GameObject      sprLock;
    private GameObject      sprNew;
    private bool            locked = false;

    protected virtual void Awake()
    {
        texThumb    = Utility.FindGameObject(this.gameObject, "TexThumb");
        sprThumb    = Utility.FindGameObject(this.gameObject, "SprThumb");
        sprLock     = Utility.FindGameObject(this.gameObject, "SprLock");
        sprNew      = Utility.FindGameObject(this.gameObject, "SprNew");

        sprLock.SetActive(false);
        sprNew.SetActive(false);
    }

    protected virtual void OnDestroy()
    {
        // References are dropped on destroy so the item no longer holds the receiver or the item
        // data.
        targetObject    = null;
        designItem      = null;
    }

    public bool Locked
    {
        get { return locked; }
        set
        {
            locked = value;
            sprLock.SetActive(value);
        }
    }

    public bool NewFeatured
    {
        set { sprNew.SetActive(value); }
    }

    /// <summary>
    /// 아틀라스의 스프라이트로 표시하는 아이템 (없음, 패턴 만들기 ...)
    /// </summary>
    public void SetDesignItem(string spriteName)
    {
        // A null designItem marks a sprite-only item, so receivers can tell these apart from file
        // items.
        designItem = null;

        texThumb.SetActive(false);
        sprThumb.SetActive(true);

        UISprite sprite = sprThumb.GetComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
    }

    /// <summary>
    /// 아이템 파일을 썸네일 크기로 맞춰 표시하는 아이템
    /// </summary>
    public void SetDesignItem(DItem di)
    {
        designItem = di;

        sprThumb.SetActive(false);
        texThumb.SetActive(true);

        // The file is read synchronously, and a new texture is made on every call.
        Texture2D tex = Utility.LoadTextureFile(di.itemPath + di.itemName);
        texThumb.GetComponent<UITexture>().mainTexture = tex;

        // Fits the longer side to THUMB_SIZE and keeps the aspect. For example, a 200x50 file
        // gives rate 0.5 and a 100x25 thumbnail.
        float rate = THUMB_SIZE / Mathf.Max(tex.width, tex.height);
        texThumb.transform.localScale = new Vector3(tex.width * rate, tex.height * rate, 1.0f);
    }

    protected virtual string ClickFunction
    {
        get { return "TabMenuScrollItemClicked"; }
    }

    /// <summary>
    /// Called by NGUI on click. With no target nothing is sent.
    /// </summary>
    protected void OnClick()
    {
        if (targetObject != null)
        {
            targetObject.SendMessage(ClickFunction, this.gameObject);
        }
    }
}
