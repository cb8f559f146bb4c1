// Stand-in for NGUI's UISprite (NGUI not available here): the sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName;
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
