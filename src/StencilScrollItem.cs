/* ---------------------------------------------
 * 스텐실 화면의 패턴 스크롤 아이템. 클릭하면 StencilPatternScrollItemClicked(아이템),
 * 삭제 버튼은 StencilPatternScrollItemDeleteClicked(아이템) 을 targetObject 에 보낸다.
 * --------------------------------------------- */
using UnityEngine;

/// <summary>
/// Stencil screen scroll item that reuses the base thumbnail handling, renames the click message
/// and adds a delete button.
/// </summary>
public class StencilScrollItem : TabMenuScrollItem
{
    private GameObject      btnDelete;                      // 내 패턴 삭제 버튼

    protected override void Awake()
    {
        base.Awake();

        btnDelete = Utility.FindGameObject(this.gameObject, "BtnDelete");

        UIButtonMessage btnMsg = btnDelete.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "DeleteClicked";

        // The delete button starts hidden; setting Deleted to true shows it and false hides it.
        btnDelete.SetActive(false);
    }

    public bool Deleted
    {
        set { btnDelete.SetActive(value); }
    }

    public void SetStencilItem(string spriteName)
    {
        SetDesignItem(spriteName);
    }

    public void SetStencilPattern(DItem di)
    {
        SetDesignItem(di);
    }

    protected override string ClickFunction
    {
        // The base OnClick sends this name instead of TabMenuScrollItemClicked.
        get { return "StencilPatternScrollItemClicked"; }
    }

    private void DeleteClicked(GameObject sender)
    {
        // Nothing is sent when targetObject is null, as in the base OnClick.
        if (targetObject != null)
        {
            targetObject.SendMessage("StencilPatternScrollItemDeleteClicked", this.gameObject);
        }
    }
}
