using UnityEngine;

/// <summary>
/// Spins around the screen normal. showTime counts from the last enable.
/// </summary>
public class LoadingCircle : MonoBehaviour {

	public float RotationSpeed = 100;
	public float MinLoadingCircleShowTime = 1;
	float showTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Scaled time, so the spinner stops while time scale is zero.
		transform.Rotate(Vector3.forward,RotationSpeed * Time.deltaTime);
		showTime += Time.deltaTime;
		
	}

	void OnEnable()
	{
		showTime = 0;
	}


}
