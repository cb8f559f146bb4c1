using UnityEngine;

/// <summary>
/// Guide arrow that stays on the guided object and bobs up and down. Runs on real time, since the
/// game is paused while a guide shows.
/// </summary>
public class GuideArrow : MonoBehaviour
{
    public GameObject trackObject;      // 指向的物体
    public float BobHeight = 20f;       // 上下跳动的高度（UI单位）
    public float BobSpeed = 6f;

    void Update()
    {
        if (trackObject == null)
        {
            return;
        }
        transform.position = trackObject.transform.position;
        Vector3 pos = transform.localPosition;
        pos.y += BobHeight * Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * BobSpeed));
        pos.z = 0;
        transform.localPosition = pos;
    }
}
