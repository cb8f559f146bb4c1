/*
 * Pickup that spins its mesh and, with the sucking buff, drifts toward the stone; a stone or
 * broken stone entering its trigger runs OnCollison, which subclasses extend.
 */
using UnityEngine;

public class ValuableObject : BaseObject
{
    public float RoteSpeed = 30f;
    public float SuckSpeed = 30f;

    protected virtual void BaseUpdate()
    {
        if (isShow)
        {
            MeshRendererGO.transform.Rotate(Vector3.up, RoteSpeed * Time.deltaTime);

            if (BuffManager.Instance.CanSuck())
            {
                float distance = BuffManager.Instance.GetCoinSuckerDistance();
                Vector3 dir = GameManager.Instance.CurrentStone.Position - transform.position;
                float tempDistance = dir.sqrMagnitude;
                // Compares squared lengths, e.g. a 5-unit radius tests against 25; inside it the
                // pickup moves SuckSpeed units per second straight at the stone.
                if (tempDistance < distance * distance)
                {
                    dir.Normalize();
                    Vector3 newPosition = transform.position + dir * Time.deltaTime * SuckSpeed;
                    transform.position = newPosition;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 13 || other.gameObject.layer == 16)  //Stone
        {
            OnCollison();
        }
    }

    public override Group GetGroup()
    {
        return null;
    }

    //Only Stone
    protected virtual void OnCollison()
    {
        MakeSound(transform.position);
        // Returning to the pool deactivates the object, so it cannot trigger again until it is
        // reused.
        PropManager.Instance.DestroyProp(this);
    }
}
