using UnityEngine;
using System.Collections;


public class ScoreUI : MonoBehaviour {
    private const float LifeTime = 1f;
    private const float ScaleAnimTime = 0.3f;
    private const float MinScale = 1f;
    private const float MaxSclae = 2.5f;

    public UILabel scoreLabel;

    private Color MinColor = Color.white;
    private Color MaxColor = Color.yellow;
    private Vector3 startScale = new Vector3 (0.1f, 0.1f, 1);

    // Use this for initialization
    void Start () {
        
    }

    void OnEnable() {

    }

    /// <summary>
    /// Disabling a pop-up destroys it, so one is never pooled or shown twice.
    /// </summary>
    void OnDisable() {
        Destroy(this.gameObject);
    }

    public void Show(Vector3 position, int score, int propScore) {
        this.transform.parent = UIManager.Instance.gameUI.transform;
        Utility.SetUIPosition(position, this.gameObject);
        scoreLabel.text = score.ToString();
        StartCoroutine(StartLife());
        // Starting at one tenth size, the label tweens up to its final scale over 0.3 seconds.
        transform.localScale = startScale;
        Color toColor;
        float toScale;
        CalScoreSizeAndColor (propScore, out toColor, out toScale);
        TweenScale.Begin (gameObject, ScaleAnimTime, new Vector3 (toScale, toScale, 1));
        scoreLabel.color = toColor;
    }

    /// <summary>
    /// Calculate adaptive score label size and color: the higher the score (out of 100), the more yellow
    /// and the larger the label, from 1 to 2.5 times its normal size.
    /// </summary>
    private void CalScoreSizeAndColor(int score, out Color color, out float Scale) {
        float percent = 0f;

        // The cast avoids integer division. Lerp clamps to 0..1, so 40 gives scale 1.6, while 100
        // or more gives 2.5 and full yellow.
        percent = (float)score / 100;
        color = Color.Lerp(MinColor, MaxColor, percent);
        Scale = Mathf.Lerp(MinScale, MaxSclae, percent);
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Removes the pop-up after one second, whether or not the tween has finished.
    /// </summary>
    IEnumerator StartLife()
    {
        yield return new WaitForSeconds(LifeTime);
        Destroy(this.gameObject);
    }
}
