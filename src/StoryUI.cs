/*
 * Plays the intro story when enabled and then launches the game. A coroutine slides a strip of
 * images left in two steps, pops and shakes the final image while tinting it red, then fades it
 * out as the background turns from black to white. A screen tap at any point stops the sequence
 * and launches the game at once.
 */
using UnityEngine;
using System.Collections;

public class StoryUI : MonoBehaviour {

	public GameObject stroyImages;
	public GameObject finalStroyImage;
	public UISprite background;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable()
	{
		// The coroutine is started by name.
		StartCoroutine("BeginStroy");
	}
	
	// Update is called once per frame
	void Update () {

		if(ControllerManager.Instance.IsTapScreen())
		{
			// Stopping the coroutine first keeps it from calling LaunchGame a second time after a
			// skip.
			StopAllCoroutines();
			this.gameObject.SetActive(false);
			GameManager.Instance.LaunchGame();
		}
	}
	
	IEnumerator BeginStroy()
	{
		
		stroyImages.transform.localScale = Vector3.one;
		stroyImages.transform.localPosition = Vector3.zero;
		yield return new WaitForSeconds(2);
		float time = 0;
		while(time < 0.3f)
		{
			yield return null;
			// At 2050 units per second for 0.3 seconds, the strip moves about 615 units. The line
			// after the loop then snaps it to exactly -615 to remove frame-timing drift.
			stroyImages.transform.localPosition += new Vector3(-2050 * Time.deltaTime,0,0);
			time += Time.deltaTime;
		}
		stroyImages.transform.localPosition = new Vector3(-615,0,0);
		yield return new WaitForSeconds(2);
		time = 0;
		while(time < 0.3f)
		{
			yield return null;
			stroyImages.transform.localPosition += new Vector3(-2050 * Time.deltaTime,0,0);
			time += Time.deltaTime;
		}
		stroyImages.transform.localPosition = new Vector3(-1230,0,0);

		yield return new WaitForSeconds(0.5f);
		
		time = 0;
		UISprite finalSprite = finalStroyImage.GetComponent<UISprite>();
		finalSprite.color = Color.white;
		while(time < 0.2f)
		{
			yield return null;
			// The scale grows from 1 to 1.15 over 0.2 seconds.
			finalStroyImage.transform.localScale = Vector3.one * (1 + 0.15f*time / 0.2f);
			time += Time.deltaTime;
		}
		

		time = 0;
		Color dstColor = new Color(1,0.5f,0.5f);
		while(time < 1.5f)
		{
			yield return null;
			// The sine of real time makes the image jitter sideways by up to 2 units per frame.
			finalStroyImage.transform.localPosition += new Vector3(Mathf.Sin(Time.realtimeSinceStartup*40)*2,0,0);
			time += Time.deltaTime;
			finalSprite.color = Color.Lerp(Color.white,dstColor,time / 1.5f);
		}

		time = 0;
		while(time < 0.8f)
		{
			yield return null;
			time += Time.deltaTime;
			float tempTime = time / 0.8f;
			finalSprite.color = new Color(dstColor.r,dstColor.g,dstColor.b,1 - tempTime);
			// As tempTime goes from 0 to 1, the final image's alpha falls from 1 to 0 and the
			// background goes from black to white.
			background.color = Color.Lerp(Color.black,Color.white,tempTime);
		}
		
		GameManager.Instance.LaunchGame();
	}
}
