// Stand-in for NGUI's UIScrollView (NGUI not available here).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    // There are no scroll bars in the stand-in, so nothing needs to follow the content.
    public void UpdateScrollbars(bool recalculateBounds)
    {
    }
}
