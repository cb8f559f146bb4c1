/*
 * Plays SpriteNames as a flipbook on the attached UISprite: it waits AnimInterval seconds, shows
 * each name SpriteInterval seconds apart, then repeats.
 */
using UnityEngine;
using System.Collections;

public class SparkUI : MonoBehaviour {

    public string[] SpriteNames;
    private UISprite sprite;
    public float SpriteInterval = 0.1f;
    public float AnimInterval = 3.0f;
    private bool EndAnimSprite = true;

	// Use this for initialization
	void Start () {

        sprite = this.gameObject.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
        // The flag lets only one cycle coroutine run at a time; it is cleared when a cycle starts
        // and set again when it ends.
        if (this.EndAnimSprite == true)
        {
            StartCoroutine(animSprite());
        }

	}

    void OnEnable()
    {
        // Deactivating the object stops its coroutines mid-cycle with the flag still false, so it
        // is reset here to let Update start a new cycle.
        EndAnimSprite = true;
    }

    IEnumerator animSprite()
    {
        EndAnimSprite = false;
        yield return new WaitForSeconds(AnimInterval);
        for (int i = 0; i < SpriteNames.Length; ++i)
        {
            yield return new WaitForSeconds(SpriteInterval);
            sprite.spriteName = SpriteNames[i];
        }
        EndAnimSprite = true;
    }
}
