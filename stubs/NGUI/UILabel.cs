// Stand-in for NGUI's UILabel (NGUI not available here): keeps the text it is given.
public class UILabel : UIWidget
{
    private string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
