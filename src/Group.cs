/*
 * Links props that share a group so that a hit on one reaches them all. Members register through
 * AddObject, and Collision passes a stone hit or a destroyed-prop hit to each of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Group : MonoBehaviour
{
    public int GroupIndex;
    public float GroupProbability = 0.3f;
    private List<BaseObject> AllObjects = new List<BaseObject>();
    // Use this for initialization
    void Start()
    {
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    public void AddObject(BaseObject baseObject)
    {
        AllObjects.Add(baseObject);
    }

    //一旦有碰撞，group里面的其他都将碰撞
    public void Collision(bool hitFromStone)
    {
        foreach (var obj in AllObjects)
        {
            if (hitFromStone)
            {
                obj.NotifyStoneCollision(obj.transform.position);
            }
            else
            {
                obj.NotifyDestroyedPropCollision();
            }
        }

        // Clearing the list means a second Collision call notifies nobody.
        AllObjects.Clear();
    }
}
