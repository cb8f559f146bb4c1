/*
 * Each frame, moves the sky to the main camera's position, lowered by HeightOffset on the y axis.
 */
using UnityEngine;

public class Sky : MonoBehaviour {

    public Camera MainCamera;
    public float HeightOffset;

    public static Sky Instance;

    void Start()
    {
        Instance = this;
    }

    void Update()
    {
        Vector3 skyPos = MainCamera.transform.position;
        skyPos.y -= HeightOffset;
        transform.position = skyPos;
    }
}
