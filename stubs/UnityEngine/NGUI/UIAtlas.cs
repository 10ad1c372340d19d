// Stand-in for NGUI's UIAtlas (not NGUI): the sprite sheet a UISprite draws from; the stand-in keeps no sprite data.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
