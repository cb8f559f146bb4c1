using UnityEngine;

public class Star : MonoBehaviour {
    public GameObject Bg;
    public GameObject Fg;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// With onlyBack true only the background shows, e.g. an unearned star.
    /// </summary>
    public void Show(bool onlyBack)
    {
        gameObject.SetActive(true);
        Bg.SetActive(true);
        Fg.SetActive(!onlyBack);
    }
}
