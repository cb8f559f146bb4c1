// Stand-in for Unity's Rigidbody, ForceMode and RigidbodyConstraints (engine not available here).
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64
	}

	// A body moved by Physics.Simulate. Forces added between two fixed steps are applied at the next one.
	public class Rigidbody : Component
	{
		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		float m_Mass = 1f;
		bool m_IsKinematic;
		// Accumulated since the last step, by ForceMode (linear, then torque).
		Vector3 m_Force, m_Accel, m_Impulse, m_VelChange;
		Vector3 m_Torque, m_TorqueAccel, m_TorqueImpulse, m_AngVelChange;

		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;
		public float maxAngularVelocity = Physics.maxAngularVelocity;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = Physics.Finite(value); }
		}

		public Vector3 angularVelocity
		{
			get { return m_AngularVelocity; }
			set { m_AngularVelocity = Physics.Finite(value); }
		}

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = MathF.Max(value, 1e-7f); }
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set
			{
				m_IsKinematic = value;
				// As in Unity, a body made kinematic stops: it keeps no velocity of its own.
				if (value)
				{
					ClearForces();
					m_Velocity = Vector3.zero;
					m_AngularVelocity = Vector3.zero;
				}
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (m_IsKinematic) return;
			force = Physics.Finite(force);
			switch (mode)
			{
				case ForceMode.Force: m_Force += force; break;
				case ForceMode.Acceleration: m_Accel += force; break;
				case ForceMode.Impulse: m_Impulse += force; break;
				default: m_VelChange += force; break;
			}
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (m_IsKinematic) return;
			torque = Physics.Finite(torque);
			switch (mode)
			{
				case ForceMode.Force: m_Torque += torque; break;
				case ForceMode.Acceleration: m_TorqueAccel += torque; break;
				case ForceMode.Impulse: m_TorqueImpulse += torque; break;
				default: m_AngVelChange += torque; break;
			}
		}

		// The force acts at the centre (the transform's position) plus the torque of its lever arm.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			if (m_IsKinematic) return;
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}

		// Linear falloff to zero at radius; upwardsModifier lowers the explosion point as Unity does.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			if (m_IsKinematic) return;
			Vector3 center = transform.position;
			Vector3 d = center - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			Vector3 from = explosionPosition;
			from.y -= upwardsModifier;
			Vector3 dir = center - from;
			float len = dir.magnitude;
			dir = len > 1e-6f ? dir / len : Vector3.up;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce(dir * (explosionForce * scale), mode);
		}

		internal void ClearForces()
		{
			m_Force = m_Accel = m_Impulse = m_VelChange = Vector3.zero;
			m_Torque = m_TorqueAccel = m_TorqueImpulse = m_AngVelChange = Vector3.zero;
		}

		// Velocity change from the accumulated forces over dt (gravity and drag are added by Physics).
		internal void TakeForces(float dt, float invInertia, out Vector3 dv, out Vector3 dw)
		{
			float invMass = 1f / m_Mass;
			dv = (m_Force * invMass + m_Accel) * dt + m_Impulse * invMass + m_VelChange;
			dw = (m_Torque * invInertia + m_TorqueAccel) * dt + m_TorqueImpulse * invInertia + m_AngVelChange;
			ClearForces();
		}
	}
}
