// Stand-in for Unity's Collider, BoxCollider, SphereCollider, Collision, ContactPoint and RaycastHit (engine not available here).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				Transform t = transform;
				while (t != null)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
					t = t.parent;
				}
				return null;
			}
		}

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
		Collider m_This, m_Other;
		float m_Separation;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
		{
			m_Point = point;
			m_Normal = normal;
			m_This = thisCollider;
			m_Other = otherCollider;
			m_Separation = separation;
		}

		public Vector3 point { get { return m_Point; } }
		// Points away from the other collider, towards the object that receives the message.
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
		public float separation { get { return m_Separation; } }
	}

	// What OnCollisionEnter/Stay/Exit receive: the other side of the contact.
	public class Collision
	{
		readonly Collider m_Collider;
		readonly Rigidbody m_Rigidbody;
		readonly ContactPoint[] m_Contacts;
		readonly Vector3 m_RelativeVelocity;

		internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] contacts, Vector3 relativeVelocity)
		{
			m_Collider = other;
			m_Rigidbody = otherBody;
			m_Contacts = contacts;
			m_RelativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public int contactCount { get { return m_Contacts.Length; } }
		public ContactPoint GetContact(int index) { return m_Contacts[index]; }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}

	public struct RaycastHit
	{
		Collider m_Collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		public Collider collider
		{
			get { return m_Collider; }
			internal set { m_Collider = value; }
		}

		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

		public Transform transform
		{
			get
			{
				if (m_Collider == null) return null;
				Rigidbody rb = m_Collider.attachedRigidbody;
				return rb != null ? rb.transform : m_Collider.transform;
			}
		}
	}
}
