using UnityEngine;

/// <summary>
/// MonoBehaviour with no behaviour of its own.
/// </summary>
public class Capture : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
