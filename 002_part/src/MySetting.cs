// 설정 화면: 화면 코드는 이 프로젝트에 없어, 부르는 쪽이 쓰는 멤버만 둔다
using UnityEngine;

public class MySetting : MonoBehaviour {

	public GameObject parentView;
}
