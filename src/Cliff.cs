/*
 * Marks this collider as a trigger on layer 17; anything on layer 13 entering it resets the game
 * to normal and makes the stone HopelessDead.
 */
using UnityEngine;

public class Cliff : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        collider.isTrigger = true;
        gameObject.layer = 17;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 13)
        {
            GameManager.Instance.ChangeToNormal();
            GameManager.Instance.CurrentStone.TheStoneStatus = StoneStatus.HopelessDead;
        }
    }
}
