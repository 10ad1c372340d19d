/* ---------------------------------------------
 * 선택된 작업실 아이템의 컨트롤러 (ItemController).
 * 컨트롤러를 끌면 아이템의 크기와 회전이 바뀌고, 아이템을 끌면 작업 영역 안에서 옮겨진다.
 * --------------------------------------------- */
using UnityEngine;

public class ItemController : MonoBehaviour
{
	private WorkRoom		workRoom;
	private GameObject		grabbed;						// 터치가 시작된 대상 (컨트롤러 또는 선택된 아이템)
	private int				prevTouchCount = 0;				// 지난 프레임의 터치 수
	private Vector3			startTouchPos;					// 터치 시작 시 월드 위치
	private Vector3			startPos;						// 터치 시작 시 대상의 위치
	private Vector3			startCtrlPos;					// 터치 시작 시 컨트롤러의 위치

	void Awake()
	{
		workRoom = GameObject.Find("WorkRoom").GetComponent<WorkRoom>();
	}

	void Update()
	{
		// Disabled touch counts as zero touches, which releases any grab.
		int count = workRoom.touchEnabled ? Input.touchCount : 0;

		if (count == 0)
		{
			grabbed = null;
		}
		else if (prevTouchCount == 0)
		{
			grabbed = null;
			// The grab target is picked only on the first touching frame; the controller is tested
			// first so it wins over an overlapping item.
			if (Touched(this.gameObject))
			{
				grabbed = this.gameObject;
			}
			else if (Touched(workRoom.curSelectedWorkItem))
			{
				grabbed = workRoom.curSelectedWorkItem;
			}

			if (grabbed != null)
			{
				startTouchPos	= TouchToWorld();
				startPos		= grabbed.transform.position;
				startCtrlPos	= this.transform.position;
			}
		}
		else if (grabbed == this.gameObject)
		{
			Vector3 move = TouchToWorld() - startTouchPos;
			this.transform.position = new Vector3(startCtrlPos.x + move.x, startCtrlPos.y + move.y, startCtrlPos.z);
			workRoom.ApplyScale(this.transform.position);
			workRoom.ApplyRotation(this.transform.position);
		}
		else if (grabbed != null)
		{
			// 아이템 이동: 작업 영역 (Point1 - Point2) 안으로 제한, 컨트롤러도 같이 이동
			Vector3 move	= TouchToWorld() - startTouchPos;
			Vector3 p1		= workRoom.pointTopLeft.transform.position;
			Vector3 p2		= workRoom.pointBotRight.transform.position;
			// Clamp takes min then max; top-left has the larger y, so the y bounds are p2 then p1.
			Vector3 pos		= new Vector3(Mathf.Clamp(startPos.x + move.x, p1.x, p2.x), Mathf.Clamp(startPos.y + move.y, p2.y, p1.y), startPos.z);
			grabbed.transform.position	= pos;
			// Shift the controller by the clamped displacement so it keeps its offset from the
			// item.
			this.transform.position		= startCtrlPos + (pos - startPos);
		}

		prevTouchCount = count;
	}

	private bool Touched(GameObject go)
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
		return go.GetComponent<BoxCollider>().Raycast(ray, out hit, float.MaxValue);
	}

	private Vector3 TouchToWorld()
	{
		Vector2 p = Input.GetTouch(0).position;
		return Camera.main.ScreenToWorldPoint(new Vector3(p.x, p.y, 0.0f));
	}
}
