using UnityEngine;

public class ChargeRuby : MonoBehaviour {

	public GameObject parentView;
}
