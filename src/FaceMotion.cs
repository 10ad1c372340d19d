/* ---------------------------------------------
 * 얼굴 사진(SprFace)을 터치로 옮기고(한 손가락), 확대/회전한다(두 손가락).
 * --------------------------------------------- */
using UnityEngine;

/// <summary>
/// Each gesture works from the pose captured when the finger count last changed. Adding or lifting
/// a finger therefore restarts the gesture from the current pose instead of jumping.
/// </summary>
public class FaceMotion : MonoBehaviour
{
    public bool             touchEnabled = true;            // false 이면 터치를 무시 (마스크 작업 중)

    private bool            grabbed = false;                // 사진 위에서 터치가 시작되었는지
    private int             prevTouchCount = 0;             // 지난 프레임의 터치 수
    private Vector3         startTouchPos;                  // 동작 시작 시 첫 손가락의 월드 위치
    private Vector3         startPos;
    private Vector3         startScale;
    private Quaternion      startRotation;
    private float           startDist;                      // 두 손가락 사이 거리
    private float           startAngle;                     // 두 손가락이 이루는 각도

    private bool            homeSaved = false;              // 되돌릴 배치가 저장되었는지
    private Vector3         homePos;
    private Vector3         homeScale;
    private Quaternion      homeRotation;

    void Update()
    {
        // Turning touch off counts as no touch, which also drops the grab.
        int count = touchEnabled ? Input.touchCount : 0;

        if (count == 0)
        {
            grabbed = false;
        }
        else if (prevTouchCount == 0)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            // The grab is decided only when touches begin after none. A finger added later keeps
            // that decision.
            grabbed = this.gameObject.GetComponent<BoxCollider>().Raycast(ray, out hit, float.MaxValue);
        }

        if (grabbed)
        {
            // For example, going from one finger to two captures the pose again, so the pinch
            // starts where the drag left the object.
            if (count != prevTouchCount)
            {
                BeginMotion(count);
            }
            else
            {
                ApplyMotion(count);
            }
        }

        prevTouchCount = count;
    }

    private Vector3 TouchToWorld()
    {
        Vector2 p = Input.GetTouch(0).position;
        return Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y, 0.0f));
    }

    private Vector2 TouchSpan()
    {
        return Input.GetTouch(1).position - Input.GetTouch(0).position;
    }

    private void BeginMotion(int count)
    {
        startTouchPos   = TouchToWorld();
        startPos        = this.transform.position;
        startScale      = this.transform.localScale;
        startRotation   = this.transform.localRotation;

        if (count >= 2)
        {
            Vector2 span = TouchSpan();
            // This is zero when both touches are at the same point, and ApplyMotion then skips
            // scaling.
            startDist   = span.magnitude;
            startAngle  = Mathf.Atan2(span.y, span.x) * Mathf.Rad2Deg;
        }
    }

    private void ApplyMotion(int count)
    {
        if (count == 1)
        {
            Vector3 move = TouchToWorld() - startTouchPos;
            // Only x and y follow the finger; z stays at its start value.
            this.transform.position = new Vector3(startPos.x + move.x, startPos.y + move.y, startPos.z);
        }
        else
        {
            Vector2 span = TouchSpan();
            if (startDist > 0.0f)
            {
                // If the fingers start 100 px apart and are now 150 px apart, rate is 1.5, and a
                // scale of (2,2,1) becomes (3,3,1).
                float rate = span.magnitude / startDist;
                this.transform.localScale = new Vector3(startScale.x * rate, startScale.y * rate, startScale.z);
            }
            // The turn is the change in the angle between the two fingers, laid on the start
            // rotation about z. Going from 179 to -179 degrees gives -358, the same turn as +2.
            this.transform.localRotation = startRotation * Quaternion.Euler(0.0f, 0.0f, Mathf.Atan2(span.y, span.x) * Mathf.Rad2Deg - startAngle);
        }
    }

    /// <summary>
    /// 사진을 새로 불러온 뒤(처음 호출) 그 배치를 저장하고, 이후 호출(리셋)에서는 그 배치로 되돌린다.
    /// </summary>
    public void ResetTransform()
    {
        if (homeSaved)
        {
            this.transform.localPosition    = homePos;
            this.transform.localScale       = homeScale;
            this.transform.localRotation    = homeRotation;
        }
        else
        {
            homePos         = this.transform.localPosition;
            homeScale       = this.transform.localScale;
            homeRotation    = this.transform.localRotation;
            homeSaved       = true;
        }

        // An ongoing touch stops moving the object, because the grab is tested again only after
        // every finger has lifted.
        grabbed = false;
    }
}
