/*
 * A MonoBehaviour whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class MultiColor : MonoBehaviour
{

	void Start ()
	{
	
	}

    void Update()
    {
	
	}
}
