/*
 * Swings the object's local position back and forth through its starting point, between plus and
 * minus MoveVector.
 */
using UnityEngine;

public class ShakeLocalPosition : MonoBehaviour {
    public Vector3 MoveVector;
    public float Frequency;

    private Vector3 from;
    private Vector3 to;
    // Use this for initialization
    void Start () {
        from = transform.localPosition + MoveVector;
        to = transform.localPosition - MoveVector;
    }
    
    // Update is called once per frame
    void Update () {
       // Cosine mapped to 0..1, so one full swing takes 2π/Frequency seconds of time unaffected by
       // Time.timeScale.
       float alpha = Mathf.Cos(Time.realtimeSinceStartup * Frequency) * 0.5f + 0.5f;
       this.transform.localPosition = Vector3.Lerp(from, to, alpha);
    }
}
