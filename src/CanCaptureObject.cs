using UnityEngine;
/// <summary>
/// Prop that reports CanCapture as true.
/// </summary>
public class CanCaptureObject : BaseObject
{
    // Use this for initialization
    public int CaptureObjectIndex;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    protected void Capture()
    {
    }
    protected override bool CanCapture()
    {
        return true;
    }

}
