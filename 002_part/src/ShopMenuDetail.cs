// 상점 상세 화면: 화면 코드는 이 프로젝트에 없어, 부르는 쪽이 쓰는 멤버만 둔다
using UnityEngine;

public class ShopMenuDetail : MonoBehaviour {

	public enum DetailMode
	{
		BuyPackage,
		BuyShopItem
	};

	public GameObject parentView;

	public DetailMode CurDetailMode;
}
