// Stand-in for NGUI's UIButton (NGUI not available here).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    // NGUI switches the button's collider; here the component's own enabled flag stands for it.
    public bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
