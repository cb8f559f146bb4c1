using UnityEngine;

public class UIRotation : MonoBehaviour {

    public float RotationSpeed = 60.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Spins about local z at RotationSpeed degrees per second of scaled time.
        transform.Rotate(Vector3.forward,RotationSpeed * Time.deltaTime);
	}
}
