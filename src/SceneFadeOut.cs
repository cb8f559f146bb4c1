/*
 * Darkens a black sprite's alpha from 0 up to DestTransparent over the scene's fade time, then
 * deactivates itself.
 */
using UnityEngine;

public class SceneFadeOut : MonoBehaviour {

	public UISprite blackSprite;
	float timeStart;
	public float DestTransparent = 0.8196078f;

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable()
	{
		timeStart = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {

		float timeScene = Time.realtimeSinceStartup - timeStart;
		if(timeScene < Scene.Instance.SceneFadeOutTime)
		{
			// Halfway through the fade, the alpha is 0.5 × 0.8196078, about 0.41.
			blackSprite.color = new Color(0,0,0,timeScene/Scene.Instance.SceneFadeOutTime *DestTransparent);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
