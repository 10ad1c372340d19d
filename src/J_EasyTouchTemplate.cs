/*
 * Contains no state; both its constructor and Main are empty.
 */
using UnityEngine;
[System.Serializable]
public class J_EasyTouchTemplate : MonoBehaviour {
    public J_EasyTouchTemplate() {}
    public virtual void  Main() {}
}
