// Stand-in for NGUI's UIPanel (NGUI not available here): only the clip offset the game moves.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
}
