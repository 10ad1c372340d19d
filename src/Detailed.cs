using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class Detailed : MonoBehaviour
{
    /// <summary>
    /// Picture currently in view at local (0, 21, -2); replaced by sidePic when a slide finishes.
    /// </summary>
    private GameObject centerPic;
    /// <summary>
    /// Incoming picture of a slide; it is non-null from its creation until the slide's finish
    /// callback, and the swipe handler uses that to refuse a second slide.
    /// </summary>
    private GameObject sidePic;
    private MyAlbum myAlbum;

    void OnDestroy()
    {
        // Releases assets no longer referenced, such as textures of destroyed pictures, and forces
        // a collection when this view goes away.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void Awake()
    {
        // An object named "MyAlbum" must exist when this awakes; otherwise GetComponent is called
        // on null and throws.
        myAlbum = GameObject.Find("MyAlbum").GetComponent<MyAlbum>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        // Subscribing here and removing the same handlers in OnDisable keeps the static EasyTouch
        // events from calling this component while it is disabled.
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    private void UnsubscribeEvent()
    {
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    /// <summary>
    /// Destroys both pictures at once and clears the references, so a following
    /// SetGalleryCenterTexture starts from an empty view.
    /// </summary>
    public void InitDetailed()
    {
        if (centerPic != null)
        {
            DestroyImmediate(centerPic);
            centerPic = null;
        }
        if (sidePic != null)
        {
            DestroyImmediate(sidePic);
            sidePic = null;
        }
    }

    public void SetGalleryCenterTexture()
    {
        // selectedDetailIndex must already be a valid index into galleryFiles; it is used as is.
        StartCoroutine(LoadGalleryCenterTexture(myAlbum.galleryFiles[myAlbum.selectedDetailIndex]));
    }

    private IEnumerator LoadGalleryCenterTexture(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;

        centerPic = Instantiate(Utility.GetPrefab("GalleryDetailPicture"), Vector3.zero, Quaternion.identity) as GameObject;
        centerPic.name = "CenterPicture";
        centerPic.transform.parent = gameObject.transform;
        centerPic.transform.localPosition = new Vector3(0.0f, 21.0f, -2.0f);
        tk2dSpriteFromTexture tk2dTexture = centerPic.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        // The center and side loaders use the same size settings, so a promoted side picture keeps
        // the scale of the center one.
        tk2dTextureSize.pixelsPerMeter = 1.16f;
        tk2dTexture.Create(tk2dTextureSize, www.texture, tk2dBaseSprite.Anchor.MiddleCenter);
    }

    public void SetGalleryPrevTexture()
    {
        // With zero or one file there is nothing to switch to, so the index stays unchanged.
        if (myAlbum.galleryFiles.Count <= 1)
        {
            return;
        }
        --myAlbum.selectedDetailIndex;
        // Wraps to the last file, e.g. with 5 files index 0 becomes -1 and then 4.
        if (myAlbum.selectedDetailIndex < 0)
        {
            myAlbum.selectedDetailIndex = myAlbum.galleryFiles.Count - 1;
        }
        StartCoroutine(LoadGalleryPrevTexture(myAlbum.galleryFiles[myAlbum.selectedDetailIndex]));
    }

    private IEnumerator LoadGalleryPrevTexture(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;

        sidePic = Instantiate(Utility.GetPrefab("GalleryDetailPicture"), Vector3.zero, Quaternion.identity) as GameObject;
        sidePic.name = "PrevPicture";
        sidePic.transform.parent = gameObject.transform;
        // Starts one slot (720 units) left of center so it slides in from the left.
        sidePic.transform.localPosition = new Vector3(-720.0f, 21.0f, -2.0f);
        tk2dSpriteFromTexture tk2dTexture = sidePic.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        tk2dTextureSize.pixelsPerMeter = 1.16f;
        tk2dTexture.Create(tk2dTextureSize, www.texture, tk2dBaseSprite.Anchor.MiddleCenter);
        // Started only after sidePic exists, because the animation reads both pictures.
        PrevTextureAnimation();
    }

    private void PrevTextureAnimation()
    {
        TweenPosition tweenCenter = centerPic.GetComponent<TweenPosition>();
        TweenPosition tweenSide = sidePic.GetComponent<TweenPosition>();
        tweenCenter.from = centerPic.transform.localPosition;
        tweenCenter.to = centerPic.transform.localPosition + new Vector3(720f, 0f, 0f);
        // The outgoing picture reports nothing when done; only the side tween ends the slide.
        tweenCenter.eventReceiver = null;
        tweenCenter.callWhenFinished = null;
        tweenCenter.enabled = true;
        // Enabling plus Reset restarts each tween from its new from value, even if it has run
        // before.
        tweenCenter.Reset();

        tweenSide.from = sidePic.transform.localPosition;
        tweenSide.to = new Vector3(0.0f, 21.0f, -2.0f);
        tweenSide.eventReceiver = gameObject;
        // On finish the tween calls EndPrevTextureAnimation on this object by name; renaming that
        // method breaks the swap.
        tweenSide.callWhenFinished = "EndPrevTextureAnimation";
        tweenSide.enabled = true;
        tweenSide.Reset();
    }
    public void EndPrevTextureAnimation()
    {
        // Old center is destroyed, the slid-in picture becomes the center, and clearing sidePic
        // lets the next swipe through.
        DestroyImmediate(centerPic);
        centerPic = sidePic;
        sidePic = null;
    }


    public void SetGalleryNextTexture()
    {
        if (myAlbum.galleryFiles.Count <= 1)
        {
            return;
        }
        ++myAlbum.selectedDetailIndex;
        // Wraps to the first file, e.g. with 5 files index 4 becomes 5 and then 0.
        if (myAlbum.selectedDetailIndex >= myAlbum.galleryFiles.Count)
        {
            myAlbum.selectedDetailIndex = 0;
        }
        StartCoroutine(LoadGalleryNextTexture(myAlbum.galleryFiles[myAlbum.selectedDetailIndex]));
    }

    private IEnumerator LoadGalleryNextTexture(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;

        sidePic = Instantiate(Utility.GetPrefab("GalleryDetailPicture"), Vector3.zero, Quaternion.identity) as GameObject;
        sidePic.name = "NextPicture";
        sidePic.transform.parent = gameObject.transform;
        // Starts one slot (720 units) right of center so it slides in from the right.
        sidePic.transform.localPosition = new Vector3(720.0f, 21.0f, -2.0f);
        tk2dSpriteFromTexture tk2dTexture = sidePic.GetComponent<tk2dSpriteFromTexture>();
        tk2dSpriteCollectionSize tk2dTextureSize = new tk2dSpriteCollectionSize();
        tk2dTextureSize.pixelsPerMeter = 1.16f;
        tk2dTexture.Create(tk2dTextureSize, www.texture, tk2dBaseSprite.Anchor.MiddleCenter);
        NextTextureAnimation();
    }

    private void NextTextureAnimation()
    {
        TweenPosition tweenCenter = centerPic.GetComponent<TweenPosition>();
        TweenPosition tweenSide = sidePic.GetComponent<TweenPosition>();
        tweenCenter.from = centerPic.transform.localPosition;
        // Outgoing picture moves one slot left while the new one moves in from the right.
        tweenCenter.to = centerPic.transform.localPosition + new Vector3(-720f, 0f, 0f);
        tweenCenter.eventReceiver = null;
        tweenCenter.callWhenFinished = null;
        tweenCenter.enabled = true;
        tweenCenter.Reset();

        tweenSide.from = sidePic.transform.localPosition;
        tweenSide.to = new Vector3(0.0f, 21.0f, -2.0f);
        tweenSide.eventReceiver = gameObject;
        // Same name-based callback as the previous-picture slide, here to EndNextTextureAnimation.
        tweenSide.callWhenFinished = "EndNextTextureAnimation";
        tweenSide.enabled = true;
        tweenSide.Reset();
    }
    public void EndNextTextureAnimation()
    {
        DestroyImmediate(centerPic);
        centerPic = sidePic;
        sidePic = null;
    }

    private void On_SwipeStart(Gesture gesture)
    {
        // Only the first finger (fingerIndex 0) is handled.
        if (gesture.fingerIndex == 0)
        {
            Vector3 vec3 = gesture.GetTouchToWordlPoint(5, false);
        }
    }

    private void On_Swipe(Gesture gesture)
    {
        if (gesture.fingerIndex == 0)
        {
            Vector3 vec3 = gesture.GetTouchToWordlPoint(5, false);
        }
    }

    private void On_SwipeEnd(Gesture gesture)
    {
        if (gesture.fingerIndex == 0)
        {
            float dirAngle = gesture.GetSwipeOrDragAngle();
            // A left swipe shows the next picture and a right swipe the previous one; both are
            // ignored while sidePic exists, from the moment it is created until its slide
            // finishes.
            if (gesture.swipe == EasyTouch.SwipeType.Left)
            {
                if (sidePic == null)
                {
                    SetGalleryNextTexture();
                }

            }
            else if (gesture.swipe == EasyTouch.SwipeType.Right)
            {
                if (sidePic == null)
                {
                    SetGalleryPrevTexture();
                }
                
            }
        }
    }
}
