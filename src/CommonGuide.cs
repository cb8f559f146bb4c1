/*
 * Shows a help panel that pauses the game. ShowGuide pauses, fills in the title, sprite and
 * description, and stores a method name. OnContinue unpauses, hides the panel and sends that name
 * as a message to the GameManager object, so the caller learns when the player dismisses the
 * guide.
 */
using UnityEngine;

public class CommonGuide : MonoBehaviour {
    public UILabel GuideTitle;
    public UISprite GuideSprite;
    public UILabel GuideDesc;
    public static CommonGuide Instance;

    private string EndMethod;
    public CommonGuide()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
	
	}
	
    void OnContinue()
    {
        GameManager.Instance.Pause(false);
        gameObject.SetActive(false);
        if (EndMethod != null && EndMethod != string.Empty)
        {
            GameManager.Instance.gameObject.SendMessage(EndMethod);
        }
    }
    //show help 
    public void ShowGuide(string guideTitle, string guideSpriteName, string guideDesc
        ,string endMethod)
    {
        GameManager.Instance.Pause(true);
        gameObject.SetActive(true);
        GuideTitle.text = guideTitle;
        // An empty sprite name leaves the sprite from the previous guide in place.
        if (guideSpriteName != string.Empty)
        {
            GuideSprite.spriteName = guideSpriteName;
            GuideSprite.MakePixelPerfect();
        }
        GuideDesc.text = guideDesc;
        EndMethod = endMethod;
        SoundManager.Instance.PlayOpenUISound(true);
    }
}
