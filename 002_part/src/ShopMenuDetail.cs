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
