/*
 * A trigger that marks the current stone as rushing while a layer 13 object is inside it. While
 * that flag is set, Stone drops its stick force and skips re-sticking when it leaves a block.
 */
using UnityEngine;

//冲刺到驾驶舱里面
public class StoneRush : MonoBehaviour {

	// Use this for initialization
	void Start () {
        collider.isTrigger = true;
	}
	
	void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 13)
        {
            GameManager.Instance.CurrentStone.IsRushing = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 13)
        {
            GameManager.Instance.CurrentStone.IsRushing = false;
        }
    }
}
