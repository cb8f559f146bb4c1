using UnityEngine;

/// <summary>
/// 石头光环效果
/// </summary>
public class StoneRingEffect:MonoBehaviour {
    private Quaternion rot = Quaternion.identity;
    void Start() {
    }
    void Update() {
        Stone stone = GameManager.Instance.CurrentStone;
        this.transform.position = stone.Position;
        Vector3 temp = stone.rigidbody.angularVelocity;
        float speed = temp.magnitude * Mathf.Rad2Deg;
        Vector3 velocity = stone.rigidbody.velocity;
        // Only horizontal motion steers the ring; without zeroing y, a bounce or fall would tilt
        // it toward the ground.
        velocity.y = 0;
        // LookRotation of a zero vector is undefined, so a stone at rest keeps its last rotation
        // and spin.
        if (velocity == Vector3.zero)
            return;
        // Spin accumulates at the stone's own angular speed in degrees, e.g. 3.14 rad/s adds about
        // 180 degrees per second. It is composed, not read back as Euler angles, so it turns full
        // circles.
        rot *= Quaternion.Euler(speed * Time.deltaTime, 0, 0);
        transform.rotation = Quaternion.LookRotation(velocity) * rot;
    }
}

/// <summary>
/// 石头拖尾
/// </summary>
public class StoneTrackEffect : MonoBehaviour {
    public Vector3 direction;
    public Vector3 Offset=Vector3.zero;    
    void Start() {
        direction.Normalize();
    }
    // Update is called once per frame
    void Update() {
        Stone stone = GameManager.Instance.CurrentStone;
        Vector3 pos = stone.Position;
        // Sits on the stone's surface along the normalized direction, so the trail scales with the
        // stone's radius before the fixed offset.
        pos += direction * stone.GetRadius();
        pos += Offset;
        this.transform.position = pos;
    }
}
