/* ---------------------------------------------
 * 색칠하기 팔레트(SprPalette)에 붙는 스크립트. 색 선택은 ColoringMenu 에서 처리한다.
 * --------------------------------------------- */
using UnityEngine;

/// <summary>
/// Declares no members, so attaching it adds no behaviour by itself.
/// </summary>
public class PaletteMotion : MonoBehaviour
{
}
