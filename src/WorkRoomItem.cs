/* ---------------------------------------------
 * 작업실에 배치되는 아이템(옷, 머리, 장식, 텍스트) 하나의 정보와 표시를 관리한다.
 * --------------------------------------------- */
using UnityEngine;

/// <summary>
/// One item placed in the work room: its DItem, loaded texture and child objects. The prefab needs
/// children named "Texture", "CtrlPos" and "SprSelect".
/// </summary>
public class WorkRoomItem : MonoBehaviour
{
    public DItem            designItem;                     // 아이템의 DesignItem 정보
    public Texture2D        itemTexture;                    // 로드된 아이템 텍스쳐
    public GameObject       sprTexture;                     // 텍스쳐(또는 텍스트 라벨)를 표시하는 자식 오브젝트
    public GameObject       ctrlPos;                        // 아이템 컨트롤러가 놓이는 위치 (아이템의 오른쪽 아래 모서리)

    private GameObject      sprSelect;                      // 선택 표시
    private bool            selected = false;

    void Awake()
    {
        sprTexture  = Utility.FindGameObject(this.gameObject, "Texture");
        ctrlPos     = Utility.FindGameObject(this.gameObject, "CtrlPos");
        sprSelect   = Utility.FindGameObject(this.gameObject, "SprSelect");

        sprSelect.SetActive(false);
    }

    void OnDestroy()
    {
        designItem  = null;
        itemTexture = null;
        sprTexture  = null;
        ctrlPos     = null;
        sprSelect   = null;
    }

    public DItem DesignItem
    {
        get { return designItem; }
        set { designItem = value; }
    }

    public bool Selected
    {
        get { return selected; }
        set
        {
            selected = value;
            sprSelect.SetActive(value);
        }
    }

    /// <summary>
    /// 아이템의 크기 (텍스쳐 크기, 텍스트는 충돌 박스 크기)
    /// </summary>
    public Vector2 GetTextureSize()
    {
        if (itemTexture != null)
        {
            return new Vector2(itemTexture.width, itemTexture.height);
        }

        // Text items have no texture, so their size comes from the BoxCollider.
        BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
        return new Vector2(boxCollider.size.x, boxCollider.size.y);
    }

    /// <summary>
    /// 크기가 바뀐 뒤 컨트롤러 위치와 회전 애니메이션의 기준 각도를 맞추는 함수
    /// </summary>
    public void dimenusionUpdate()
    {
        Vector2 size = GetTextureSize();
        // A 200x100 item puts the controller at (100, -50), keeping z.
        ctrlPos.transform.localPosition = new Vector3(size.x / 2.0f, -size.y / 2.0f, ctrlPos.transform.localPosition.z);

        TweenRotation tween = this.gameObject.GetComponent<TweenRotation>();
        // from and to both take the current angle, because the rotate buttons step on from
        // tween.to.
        tween.from      = this.transform.localRotation.eulerAngles;
        tween.to        = tween.from;
        tween.enabled   = false;
    }
}
