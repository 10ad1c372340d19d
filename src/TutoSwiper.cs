/* ---------------------------------------------
 * 튜토리얼 페이지를 보여주고 좌우 버튼/스와이프로 넘긴다 (앨범 상세보기와 같은 방식).
 * --------------------------------------------- */
using UnityEngine;
using System.Text;

/// <summary>
/// Keeps one visible page and at most one incoming page. While sidePic is set, further slides are
/// refused, so only one transition runs at a time.
/// </summary>
public class TutoSwiper : MonoBehaviour
{
    /// <summary>
    /// The incoming page starts this far left or right, and the visible page moves the same
    /// distance out.
    /// </summary>
    private const float     PAGE_WIDTH = 720.0f;            // 옆 페이지가 놓이는 거리
    private GameObject      centerPic;                      // 보이는 페이지
    private GameObject      sidePic;                        // 들어오는 중인 페이지
    private Tutorial        tutorial;
    private StringBuilder   sb = new StringBuilder();

    void OnDestroy()
    {
        centerPic   = null;
        sidePic     = null;
        tutorial    = null;
    }

    void OnEnable()
    {
        // Subscribed only while enabled. OnDisable removes the handler so the static event does
        // not call a disabled or destroyed swiper.
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
    }

    void OnDisable()
    {
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    /// <summary>
    /// 첫 페이지 (Tutorial.Start 에서 호출되므로 이때 Tutorial 을 찾는다)
    /// </summary>
    public void SetGalleryCenterTexture()
    {
        // GameObject.Find only sees active objects, so the Tutorial object must be active at this
        // point.
        tutorial = GameObject.Find("Tutorial").GetComponent<Tutorial>();
        centerPic = CreatePage("CenterPicture", tutorial.selectedDetailIndex, 0.0f);
    }

    public void SetGalleryPrevTexture()
    {
        // With one page or fewer there is nothing to flip. While a slide is running, a second one
        // is ignored.
        if (tutorial.TUTO_FILE_MAX <= 1 || sidePic != null)
        {
            return;
        }
        // Wraps below zero to the last page; with 9 pages, index 0 goes to 8.
        --tutorial.selectedDetailIndex;
        if (tutorial.selectedDetailIndex < 0)
        {
            tutorial.selectedDetailIndex = tutorial.TUTO_FILE_MAX - 1;
        }
        // The previous page enters from -720 while the current one slides +720 to the right.
        sidePic = CreatePage("PrevPicture", tutorial.selectedDetailIndex, -PAGE_WIDTH);
        SlidePages(PAGE_WIDTH);
    }

    public void SetGalleryNextTexture()
    {
        if (tutorial.TUTO_FILE_MAX <= 1 || sidePic != null)
        {
            return;
        }
        ++tutorial.selectedDetailIndex;
        if (tutorial.selectedDetailIndex >= tutorial.TUTO_FILE_MAX)
        {
            // Wraps past the last page back to 0.
            tutorial.selectedDetailIndex = 0;
        }
        sidePic = CreatePage("NextPicture", tutorial.selectedDetailIndex, PAGE_WIDTH);
        SlidePages(-PAGE_WIDTH);
    }

    /// <summary>
    /// 페이지 텍스쳐 (Resources/Tutorial/tuto_1, 한국어 외에는 tuto_eng_1 ...)
    /// </summary>
    private GameObject CreatePage(string name, int index, float x)
    {
        string language = Utility.GetLanguage();

        // The shared builder is cleared before each path is built.
        sb.Remove(0, sb.Length);
        sb.Append("Tutorial/tuto_");
        // Builds, for page index 0, "Tutorial/tuto_1" for Korean and "Tutorial/tuto_eng_1" for
        // English. GetTexture then prefixes "Textures/". Files are numbered from 1.
        if (language != "kor")
        {
            sb.Append(language);
            sb.Append("_");
        }
        sb.Append(index + 1);

        GameObject page = Instantiate(Utility.GetPrefab("GalleryDetailPicture"), Vector3.zero, Quaternion.identity) as GameObject;
        page.name = name;
        page.transform.parent = gameObject.transform;
        page.transform.localPosition = new Vector3(x, 0.0f, -2.0f);
        tk2dSpriteFromTexture tk2dTexture = page.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        // One pixel per unit keeps the sprite the same size as the texture in pixels.
        tk2dTextureSize.pixelsPerMeter = 1.0f;
        tk2dTexture.Create(tk2dTextureSize, Utility.GetTexture(sb.ToString()), tk2dBaseSprite.Anchor.MiddleCenter);
        return page;
    }

    private void SlidePages(float dx)
    {
        TweenPosition tweenCenter = centerPic.GetComponent<TweenPosition>();
        TweenPosition tweenSide = sidePic.GetComponent<TweenPosition>();
        tweenCenter.from = centerPic.transform.localPosition;
        tweenCenter.to = centerPic.transform.localPosition + new Vector3(dx, 0f, 0f);
        // Only the incoming page's tween reports its end. Clearing the receiver on the centre
        // tween keeps EndSlidePages to one call per slide.
        tweenCenter.eventReceiver = null;
        tweenCenter.callWhenFinished = null;
        tweenCenter.enabled = true;
        tweenCenter.Reset();

        tweenSide.from = sidePic.transform.localPosition;
        tweenSide.to = new Vector3(0.0f, 0.0f, -2.0f);
        tweenSide.eventReceiver = gameObject;
        tweenSide.callWhenFinished = "EndSlidePages";
        tweenSide.enabled = true;
        tweenSide.Reset();
    }

    public void EndSlidePages()
    {
        // The old page is destroyed at once and the incoming one becomes the centre. Clearing
        // sidePic re-enables navigation.
        DestroyImmediate(centerPic);
        centerPic = sidePic;
        sidePic = null;
    }

    private void On_SwipeEnd(Gesture gesture)
    {
        // Only the first finger counts, and swipes before the first page exists are ignored. A
        // left swipe shows the next page.
        if (gesture.fingerIndex == 0 && centerPic != null)
        {
            if (gesture.swipe == EasyTouch.SwipeType.Left)
            {
                SetGalleryNextTexture();
            }
            else if (gesture.swipe == EasyTouch.SwipeType.Right)
            {
                SetGalleryPrevTexture();
            }
        }
    }
}
