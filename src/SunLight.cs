/*
 * Turns the scene light between a main-UI angle and a game angle. Start applies the UI angle, and
 * ChangeToGame or ChangeToMainUI runs a coroutine that blends the Euler angles over the camera's
 * change time.
 */
using UnityEngine;
using System.Collections;

public class SunLight : MonoBehaviour {
    public Vector3 UIDirection;
    public Vector3 GameDirection;

    public static SunLight Instance;
    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        transform.eulerAngles = UIDirection;
	}
	
	// Update is called once per frame
	void Update () {
        
	}

	public void ChangeToGame()
    {
        StartCoroutine(ChangeTo(UIDirection, GameDirection));
    }

    public void ChangeToMainUI()
    {
        StartCoroutine(ChangeTo(GameDirection, UIDirection));
    }

	IEnumerator ChangeTo(Vector3 from,Vector3 to)
    {
        float realtimeSinceStart = Time.realtimeSinceStartup;
        float dstTime = SceneCamera.Instance.CameraChangeTime;
        // Timed by realtimeSinceStartup, so the blend ignores Time.timeScale. With a 2 s change
        // time, mul is 0.25 after 0.5 s, and the last line snaps to the exact target.
        while (Time.realtimeSinceStartup - realtimeSinceStart < dstTime)
        {
            float curTime = Time.realtimeSinceStartup - realtimeSinceStart;
            float mul = curTime / dstTime;
            transform.eulerAngles = Vector3.Lerp(from, to, mul);
            yield return null;
        }
        transform.eulerAngles = to;
    }
}
