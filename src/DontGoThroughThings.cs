using UnityEngine;

/// <summary>
/// Keeps the fast stone from passing through thin colliders between two physics steps: the path
/// from the last position is raycast and the stone is put back at the hit point, less a skin.
/// </summary>
public class DontGoThroughThings : MonoBehaviour
{
    public int layerMask = (1 << 9) | (1 << 10);    // 场景块和转向障碍
    public float skinWidth = 0.1f;                  // 退回的距离占最小半径的比例

    float minimumExtent;
    float partialExtent;
    float sqrMinimumExtent;
    Vector3 previousPosition;

    void Awake()
    {
        Vector3 extents = collider.bounds.extents;
        minimumExtent = Mathf.Min(Mathf.Min(extents.x, extents.y), extents.z);
        partialExtent = minimumExtent * (1.0f - skinWidth);
        sqrMinimumExtent = minimumExtent * minimumExtent;
        previousPosition = transform.position;
    }

    void FixedUpdate()
    {
        // A kinematic stone (menu, flying) is placed by code, not by physics.
        if (!rigidbody.isKinematic)
        {
            Vector3 movementThisStep = transform.position - previousPosition;
            float movementSqrMagnitude = movementThisStep.sqrMagnitude;
            // Only a step longer than the smallest extent can skip over a collider.
            if (movementSqrMagnitude > sqrMinimumExtent)
            {
                float movementMagnitude = Mathf.Sqrt(movementSqrMagnitude);
                RaycastHit hitInfo;
                if (Physics.Raycast(previousPosition, movementThisStep, out hitInfo, movementMagnitude, layerMask))
                {
                    if (hitInfo.collider != null && !hitInfo.collider.isTrigger && hitInfo.collider != collider)
                    {
                        transform.position = hitInfo.point - (movementThisStep / movementMagnitude) * partialExtent;
                    }
                }
            }
        }
        previousPosition = transform.position;
    }

    // 瞬移后调用，忘记上次的位置
    public void Keep()
    {
        previousPosition = transform.position;
    }
}
