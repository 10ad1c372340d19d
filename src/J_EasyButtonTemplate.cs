/*
 * Holds no fields or logic; Main and the constructor do nothing.
 */
using UnityEngine;
[System.Serializable]
public class J_EasyButtonTemplate : MonoBehaviour {
    public J_EasyButtonTemplate() {}
    public virtual void  Main() {}
}
