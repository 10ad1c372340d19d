/*
 * Moves the object to a bottom screen corner, eight units in front of the main camera.
 */
using UnityEngine;
[System.Serializable]
public class bord : MonoBehaviour {
    private Camera cam;
    public int type;
    public bord() {}
    public virtual void Start() {
        cam = GameObject.FindGameObjectWithTag("MainCamera").camera;
        // Type 1 is bottom-left and 2 is bottom-right; any other value leaves it unmoved.
        if (type == 1) { this.transform.position = cam.ScreenToWorldPoint(new Vector3(0f, 0f, 8f)); }
        else if (type == 2) { this.transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 8f)); }
    }
    public virtual void  Main() {}
}
