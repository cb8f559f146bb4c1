/*
 * Slides a UI element into place each time it is enabled and can slide it out and deactivate it.
 * Awake caches the element's local position, and both animations are measured from that cached
 * position. FadeIn starts the element MoveVector away and tweens it past the rest point by Offset
 * along the normalized direction, then settles it back. FadeOut tweens it the other way and then
 * turns the object off.
 */
using UnityEngine;
using System.Collections;

public class FadeInUI : MonoBehaviour {
	
	public Vector3 MoveVector;
	public float FadeTime = 0.3f;
	public float Offset = 20;
	public float OffsetTime = 0.1f;
	public float FadeOutTime = 0.5f;
	public float FadeOutSpeed = 200;
	Vector3 originalPosition;
	Vector3 moveDir;
	// Use this for initialization
	void Awake () {

		originalPosition = gameObject.transform.localPosition;
		moveDir = MoveVector.normalized;
	}

	void Start () {
	
	}

	void Update () {
		
	}
	
	void OnEnable()
	{
		StartCoroutine(FadeIn());
	}
	
	IEnumerator FadeIn()
	{
		Vector3 pos = originalPosition;
		pos = pos - MoveVector;
		gameObject.transform.localPosition = pos;
		// The overshoot uses the normalized direction, so a MoveVector of (0,-300,0) with Offset
		// 20 ends the first tween 20 units below the rest point, not 300.
		Vector3 targetPos = originalPosition + moveDir * Offset;
		TweenPosition.Begin(gameObject, FadeTime, targetPos);
		yield return StartCoroutine( Utility.WaitForSecond(FadeTime) );
		TweenPosition.Begin(gameObject, OffsetTime, originalPosition);
	}

	public void FadeOut()
	{
		StartCoroutine(_FadeOut());
	}

	IEnumerator _FadeOut()
	{
		// The distance is time multiplied by speed, so the defaults of 0.5 and 200 move the
		// element 100 units.
		Vector3 fadeTargetPos = originalPosition - moveDir*(FadeOutTime * FadeOutSpeed);
		TweenPosition.Begin(gameObject, FadeOutTime, fadeTargetPos);
		yield return StartCoroutine( Utility.WaitForSecond(FadeOutTime) );
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(false);
	}
}
