using UnityEngine;

public class MySetting : MonoBehaviour {

	public GameObject parentView;
}
