/*
 * Relays collisions on a child collider to ParentObject, which must be set.
 */
using UnityEngine;

public class StoneCollision : MonoBehaviour
{
	public BaseObject ParentObject = null;

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.layer == 13) { //Stone
			ParentObject.NotifyStoneCollision(collision.contacts[0].point);
		}  else if (collision.gameObject.layer == 16)//Braoken Stone
		{
			ParentObject.NotifyBrokenStoneCollision();
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 13) { //Stone
			Group group = ParentObject.GetGroup();
			if (group != null)
			{
				group.Collision(true);
			}
			else
			{
				Vector3 Position = other.gameObject.transform.position;
				// With no contact point, the hit is placed on the stone's surface toward this
				// collider, flattened to horizontal: stone at origin, bounds centre (3,1,4),
				// radius 2 gives direction (0.6,0,0.8) and point (1.2,0,1.6).
				Vector3 CollisionDir = collider.bounds.center - Position;
				CollisionDir.y = 0;
				CollisionDir.Normalize();
				Vector3 CollisionPosition = Position + CollisionDir*GameManager.Instance.CurrentStone.GetRadius();
				ParentObject.NotifyStoneCollision(CollisionPosition);
			}
		} else if (other.gameObject.layer == 14) //Stone Collider
		{
			Group group = ParentObject.GetGroup();
			if (group != null)
			{
			}
			else
			{
				ParentObject.NotifyDestroyedPropCollision();
			}
		}  else if (other.gameObject.layer == 16)//Braoken Stone
		{
			ParentObject.NotifyBrokenStoneCollision();
		}
	}
}
