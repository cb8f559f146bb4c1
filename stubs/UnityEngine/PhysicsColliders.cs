// Stand-in for Unity's Collider, BoxCollider, SphereCollider, Collision, ContactPoint and RaycastHit (engine not available here).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// World axis-aligned box around the collider.
		public Bounds bounds
		{
			get
			{
				Physics.Shape s = new Physics.Shape();
				Physics.ForgetTransforms();
				Physics.ComputeFrame(this, s);
				return new Bounds((s.min + s.max) * 0.5f, s.max - s.min);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
	}

	public struct ContactPoint
	{
		Vector3 m_Point, m_Normal;

		internal ContactPoint(Vector3 point, Vector3 normal)
		{
			m_Point = point;
			m_Normal = normal;
		}

		public Vector3 point { get { return m_Point; } }
		// Points away from the other collider, towards the object that receives the message.
		public Vector3 normal { get { return m_Normal; } }
	}

	// What OnCollisionEnter/Stay/Exit receive: the other side of the contact.
	public class Collision
	{
		readonly Collider m_Collider;
		readonly Rigidbody m_Rigidbody;
		readonly ContactPoint[] m_Contacts;

		internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] contacts)
		{
			m_Collider = other;
			m_Rigidbody = otherBody;
			m_Contacts = contacts;
		}

		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public struct RaycastHit
	{
		Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }

		public Collider collider
		{
			get { return m_Collider; }
			internal set { m_Collider = value; }
		}
	}
}
