// Stand-in for NGUI's UITexture (NGUI not available here): a widget showing one texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
}
