/*
 * Empty component; its constructor and Main both have empty bodies.
 */
using UnityEngine;
[System.Serializable]
public class JSApplication : MonoBehaviour {
    public JSApplication() {}
    public virtual void  Main() {}
}
