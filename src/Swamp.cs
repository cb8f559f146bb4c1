/*
 * Trigger zone that sets the current stone's IsSlowDown flag while the stone is inside and clears
 * it on exit.
 */
using UnityEngine;

public class Swamp : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{

	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 13) { //Stone
			GameManager.Instance.CurrentStone.IsSlowDown = true;
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.gameObject.layer == 13) { //Stone
			GameManager.Instance.CurrentStone.IsSlowDown = false;
		}
	}
}
