// Stand-in for Unity's Physics (engine not available here): gravity, raycasts and a plain fixed-step simulation.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		const float ContactOffset = 0.01f;   // contacts are kept while the shapes are this close
		const float Friction = 0.6f;         // Unity's default material friction
		/// <summary>
		/// Passes over every contact pair per step; Unity's default solver iteration count for a
		/// Rigidbody is 6.
		/// </summary>
		const int SolverPasses = 3;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static float maxAngularVelocity { get; set; } = 7f;

		internal static void ResetState()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			maxAngularVelocity = 7f;
			s_Pairs.Clear();
			s_TypeMasks.Clear();
		}

		#region Raycast

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// Nearest hit on an enabled collider of an active object in the mask (triggers count, as in
		// Unity's default). A collider the ray starts inside is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1e-12f || float.IsNaN(len)) return false;
			Vector3 dir = direction / len;
			bool found = false;
			float best = maxDistance;
			Vector3 bestNormal = Vector3.zero;
			Collider bestCollider = null;
			Shape s = s_RayShape;
			s_World.Clear();
			foreach (GameObject go in EngineHost.AllObjects)
			{
				if (((1 << go.layer) & layerMask) == 0 || !go.activeInHierarchy) continue;
				foreach (Component comp in go.components)
				{
					Collider c = comp as Collider;
					// This stub's raycast finds only SphereCollider and BoxCollider, because
					// ComputeFrame returns false for every other type; Unity's raycast also hits
					// capsule, mesh, terrain and other colliders.
					if (c == null || !c.enabled || !ComputeFrame(c, s)) continue;
					float t;
					Vector3 n;
					if (RayShape(origin, dir, s, out t, out n) && t <= best)
					{
						found = true;
						best = t;
						bestNormal = n;
						bestCollider = c;
					}
				}
			}
			if (!found) return false;
			hitInfo.point = origin + dir * best;
			hitInfo.normal = bestNormal;
			hitInfo.collider = bestCollider;
			return true;
		}

		static readonly Shape s_RayShape = new Shape();

		static bool RayShape(Vector3 o, Vector3 d, Shape s, out float t, out Vector3 n)
		{
			t = 0f;
			n = Vector3.zero;
			if (s.sphere)
			{
				Vector3 m = o - s.center;
				float c = Vector3.Dot(m, m) - s.radius * s.radius;
				if (c <= 0f) return false; // starts inside
				float b = Vector3.Dot(m, d);
				if (b > 0f) return false;
				float disc = b * b - c;
				if (disc < 0f) return false;
				t = -b - MathF.Sqrt(disc);
				n = (o + d * t - s.center).normalized;
				return true;
			}
			// Slab test in the box's frame (rotation only; the half extents are in world units).
			Vector3 lo = new Vector3(Vector3.Dot(o - s.center, s.ax), Vector3.Dot(o - s.center, s.ay), Vector3.Dot(o - s.center, s.az));
			Vector3 ld = new Vector3(Vector3.Dot(d, s.ax), Vector3.Dot(d, s.ay), Vector3.Dot(d, s.az));
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = lo[i], di = ld[i], h = s.half[i];
				if (MathF.Abs(di) < 1e-12f)
				{
					if (oi < -h || oi > h) return false;
					continue;
				}
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				float sg = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false; // behind, or starts inside
			t = tmin;
			n = (axis == 0 ? s.ax : axis == 1 ? s.ay : s.az) * sign;
			return true;
		}

		#endregion

		#region Shapes and bodies

		// One collider's world frame for the current step.
		internal sealed class Shape
		{
			public Collider collider;
			public GameObject go;
			public Body body;
			public bool sphere, trigger;
			public Vector3 center, ax, ay, az, half;
			public float radius;
			public Vector3 min, max;
		}

		internal sealed class Body
		{
			public Rigidbody rb;
			public bool dynamic;
			public float invMass, invInertia;
			public Vector3 com, v, w, moved;
			public RigidbodyConstraints constraints;
			public readonly List<Shape> shapes = new List<Shape>();
		}

		// World frame from the transform's position, rotation and lossy scale. False for a
		// collider type this stand-in does not know.
		internal static bool ComputeFrame(Collider c, Shape s)
		{
			World wt = GetWorld(c.transform);
			Vector3 pos = wt.pos;
			Quaternion rot = wt.rot;
			Vector3 sc = wt.scale;
			s.collider = c;
			s.ax = rot * new Vector3(1f, 0f, 0f);
			s.ay = rot * new Vector3(0f, 1f, 0f);
			s.az = rot * new Vector3(0f, 0f, 1f);
			SphereCollider sphere = c as SphereCollider;
			if (sphere != null)
			{
				s.sphere = true;
				s.center = pos + rot * Vector3.Scale(sc, sphere.center);
				s.radius = MathF.Abs(sphere.radius) * MathF.Max(MathF.Abs(sc.x), MathF.Max(MathF.Abs(sc.y), MathF.Abs(sc.z)));
				Vector3 r = new Vector3(s.radius, s.radius, s.radius);
				s.half = r;
				s.min = s.center - r;
				s.max = s.center + r;
				return true;
			}
			BoxCollider box = c as BoxCollider;
			if (box != null)
			{
				s.sphere = false;
				s.center = pos + rot * Vector3.Scale(sc, box.center);
				Vector3 h = Vector3.Scale(sc, box.size) * 0.5f;
				s.half = new Vector3(MathF.Abs(h.x), MathF.Abs(h.y), MathF.Abs(h.z));
				Vector3 e = new Vector3(Project(s, Vector3.right), Project(s, Vector3.up), Project(s, Vector3.forward));
				s.min = s.center - e;
				s.max = s.center + e;
				return true;
			}
			s.center = s.min = s.max = pos;
			s.half = Vector3.zero;
			return false;
		}

		// World position, rotation and scale of a transform, computed as Transform does but with
		// every parent computed once per pass (s_World is cleared whenever transforms may move).
		internal struct World { public Vector3 pos, scale; public Quaternion rot; }
		static readonly Dictionary<Transform, World> s_World = new Dictionary<Transform, World>(RefComparer<Transform>.Instance);

		static World GetWorld(Transform t)
		{
			World w;
			if (s_World.TryGetValue(t, out w)) return w;
			Transform p = t.parent;
			if (p == null)
			{
				w.pos = t.localPosition;
				w.rot = t.localRotation;
				w.scale = t.localScale;
			}
			else
			{
				World pw = GetWorld(p);
				w.pos = pw.pos + pw.rot * Vector3.Scale(pw.scale, t.localPosition);
				w.rot = pw.rot * t.localRotation;
				w.scale = Vector3.Scale(pw.scale, t.localScale);
			}
			s_World[t] = w;
			return w;
		}

		internal static void ForgetTransforms() { s_World.Clear(); }

		/// <summary>
		/// One scalar moment from the first solid shape only, ignoring further shapes and their
		/// offsets, whereas Unity builds a full inertia tensor from all attached colliders. A box
		/// takes the mean of its three principal moments: a 1 by 1 by 1 box of mass 6 gives 6 * 3 /
		/// 18 = 1.
		/// </summary>
		static float Inertia(Body b)
		{
			float m = b.rb.mass;
			foreach (Shape s in b.shapes)
			{
				if (s.trigger) continue;
				if (s.sphere) return 0.4f * m * s.radius * s.radius;
				Vector3 size = s.half * 2f;
				return m * (size.x * size.x + size.y * size.y + size.z * size.z) / 18f;
			}
			return 0.1f * m; // no solid collider: a sphere of radius 0.5
		}

		#endregion

		#region Simulation

		static readonly List<Shape> s_Shapes = new List<Shape>();
		static readonly List<Shape> s_ShapePool = new List<Shape>();
		static readonly List<Body> s_Bodies = new List<Body>();
		static readonly List<Body> s_BodyPool = new List<Body>();
		static readonly Dictionary<GameObject, Body> s_BodyByObject = new Dictionary<GameObject, Body>(RefComparer<GameObject>.Instance);
		static readonly List<Candidate> s_Candidates = new List<Candidate>();
		static float[] s_SortKeys = new float[0];
		static Shape[] s_SortItems = new Shape[0];

		internal struct Candidate { public Shape a, b; }
		static Dictionary<PairKey, Contact> s_Pairs = new Dictionary<PairKey, Contact>();
		static Dictionary<PairKey, Contact> s_NewPairs = new Dictionary<PairKey, Contact>();
		static readonly List<Contact> s_Order = new List<Contact>();

		internal static void Simulate(float dt)
		{
			if (dt <= 0f) return;
			Gather();
			s_World.Clear();
			Integrate(dt);
			s_World.Clear();
			foreach (Shape s in s_Shapes) ComputeFrame(s.collider, s);
			BroadPhase();
			Solve();
			foreach (Body b in s_Bodies)
			{
				if (!b.dynamic) continue;
				if (b.moved != Vector3.zero) b.rb.transform.position = b.rb.transform.position + b.moved;
				b.rb.velocity = b.v;
				b.rb.angularVelocity = b.w;
			}
			Triggers();
			s_World.Clear();
			SendMessages();
		}

		static void Gather()
		{
			s_Shapes.Clear();
			s_Bodies.Clear();
			s_BodyByObject.Clear();
			int shapeCount = 0, bodyCount = 0;
			foreach (GameObject go in EngineHost.AllObjects)
			{
				Rigidbody rb = null;
				bool hasCollider = false;
				foreach (Component comp in go.components)
				{
					if (comp.destroyed) continue;
					if (rb == null) rb = comp as Rigidbody;
					if (comp is Collider) hasCollider = true;
				}
				if ((rb == null && !hasCollider) || !go.activeInHierarchy) continue;
				if (rb != null)
				{
					if (bodyCount == s_BodyPool.Count) s_BodyPool.Add(new Body());
					Body b = s_BodyPool[bodyCount++];
					b.rb = rb;
					b.shapes.Clear();
					b.dynamic = !rb.isKinematic;
					b.moved = Vector3.zero;
					s_Bodies.Add(b);
					s_BodyByObject[go] = b;
				}
				foreach (Component comp in go.components)
				{
					Collider c = comp as Collider;
					// Only sphere and box colliders take part in the simulation; capsule, mesh and
					// other colliders that Unity would simulate are left out entirely.
					if (c == null || c.destroyed || !c.enabled || !(c is SphereCollider || c is BoxCollider)) continue;
					if (shapeCount == s_ShapePool.Count) s_ShapePool.Add(new Shape());
					Shape s = s_ShapePool[shapeCount++];
					s.collider = c;
					s.go = go;
					s.trigger = c.isTrigger;
					s.body = null;
					s_Shapes.Add(s);
				}
			}
			// A collider belongs to the rigidbody on its object or the nearest parent.
			foreach (Shape s in s_Shapes)
			{
				Transform t = s.go.transform;
				while (t != null)
				{
					Body b;
					if (s_BodyByObject.TryGetValue(t.gameObject, out b)) { s.body = b; b.shapes.Add(s); break; }
					t = t.parent;
				}
			}
		}

		/// <summary>
		/// Motion is stepped discretely, so a fast body can pass through a thin collider within one
		/// step; this stub has no counterpart to Unity's continuous collision detection.
		/// </summary>
		static void Integrate(float dt)
		{
			Vector3 g = gravity;
			// Bodies never sleep here, whereas Unity stops simulating a body whose energy stays
			// under its sleep threshold.
			foreach (Body b in s_Bodies)
			{
				Rigidbody rb = b.rb;
				b.constraints = rb.constraints;
				if (!b.dynamic)
				{
					rb.ClearForces();
					b.invMass = 0f;
					b.invInertia = 0f;
					b.v = b.w = Vector3.zero;
					b.com = rb.transform.position;
					continue;
				}
				foreach (Shape s in b.shapes) ComputeFrame(s.collider, s);
				b.invMass = 1f / rb.mass;
				b.invInertia = 1f / MathF.Max(Inertia(b), 1e-7f);
				Vector3 dv, dw;
				rb.TakeForces(dt, b.invInertia, out dv, out dw);
				Vector3 v = rb.velocity + dv;
				Vector3 w = rb.angularVelocity + dw;
				if (rb.useGravity) v += g * dt;
				v *= MathF.Max(0f, 1f - rb.drag * dt);
				w *= MathF.Max(0f, 1f - rb.angularDrag * dt);
				v = FreezeLinear(v, b.constraints);
				w = FreezeAngular(w, b.constraints);
				float maxW = MathF.Max(0f, rb.maxAngularVelocity);
				float wm = w.magnitude;
				if (wm > maxW) w *= maxW / wm;
				b.v = Finite(v);
				b.w = Finite(w);

				Transform tr = rb.transform;
				Vector3 pos = tr.position + b.v * dt;
				tr.position = pos;
				// Rotation and contact lever arms use the transform's position as the centre of
				// mass, whereas Unity uses the Rigidbody's centre of mass derived from its
				// colliders.
				b.com = pos;
				float angle = b.w.magnitude * dt;
				if (angle > 1e-9f)
				{
					Vector3 axis = b.w.normalized;
					float sin = MathF.Sin(angle * 0.5f);
					Quaternion dq = new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, MathF.Cos(angle * 0.5f));
					tr.rotation = Normalize(dq * tr.rotation);
				}
			}
		}

		// Sweep and prune on the axis where the shapes are spread widest; keeps the pairs that can
		// interact: solid-solid with a moving body, or anything with a trigger and a rigidbody.
		static void BroadPhase()
		{
			s_Candidates.Clear();
			int n = s_Shapes.Count;
			if (n < 2) return;
			Vector3 lo = s_Shapes[0].center, hi = lo;
			foreach (Shape s in s_Shapes)
			{
				lo = new Vector3(MathF.Min(lo.x, s.center.x), MathF.Min(lo.y, s.center.y), MathF.Min(lo.z, s.center.z));
				hi = new Vector3(MathF.Max(hi.x, s.center.x), MathF.Max(hi.y, s.center.y), MathF.Max(hi.z, s.center.z));
			}
			Vector3 spread = hi - lo;
			int axis = spread.x >= spread.y && spread.x >= spread.z ? 0 : (spread.y >= spread.z ? 1 : 2);
			if (s_SortKeys.Length < n) { s_SortKeys = new float[n * 2]; s_SortItems = new Shape[n * 2]; }
			for (int i = 0; i < n; i++) { s_SortItems[i] = s_Shapes[i]; s_SortKeys[i] = s_Shapes[i].min[axis]; }
			Array.Sort(s_SortKeys, s_SortItems, 0, n);
			for (int i = 0; i < n; i++) s_Shapes[i] = s_SortItems[i];
			const float m = 0.05f;
			for (int i = 0; i < n; i++)
			{
				Shape a = s_Shapes[i];
				float end = a.max[axis] + m;
				for (int j = i + 1; j < n; j++)
				{
					Shape b = s_Shapes[j];
					if (b.min[axis] > end) break;
					if (a.min.x > b.max.x + m || b.min.x > a.max.x + m ||
						a.min.y > b.max.y + m || b.min.y > a.max.y + m ||
						a.min.z > b.max.z + m || b.min.z > a.max.z + m) continue;
					// Layers play no part in pairing: the layer collision matrix and
					// IgnoreCollision settings that Unity applies are not consulted, so every
					// layer collides with every other.
					if (a.body != null && a.body == b.body) continue;
					bool dynA = a.body != null && a.body.dynamic, dynB = b.body != null && b.body.dynamic;
					if (a.trigger || b.trigger)
					{
						if (a.body == null && b.body == null) continue;
					}
					else if (!dynA && !dynB) continue;
					s_Candidates.Add(new Candidate { a = a, b = b });
				}
			}
		}

		// Contacts between solid shapes: push apart along the normal (split by mass between two
		// moving bodies), remove the approaching velocity, and apply Coulomb friction at the
		// contact point, which turns a sphere on a slope into a roll.
		static void Solve()
		{
			s_NewPairs.Clear();
			s_Order.Clear();
			for (int pass = 0; pass < SolverPasses; pass++)
			{
				foreach (Candidate cand in s_Candidates)
				{
					Shape a = cand.a, b = cand.b;
					if (a.trigger || b.trigger) continue;
					// A is the moving one, so the normal points from B to A.
					if (a.body == null || !a.body.dynamic) { Shape t = a; a = b; b = t; }
					Vector3 normal, point;
					float depth;
					if (!Narrow(a, b, ContactOffset, out normal, out point, out depth)) continue;
					PairKey key = new PairKey(a.collider, b.collider);
					if (!s_NewPairs.ContainsKey(key))
					{
						Contact c = NewContact(a, b, false);
						c.normal = normal;
						c.point = point;
						s_NewPairs[key] = c;
						s_Order.Add(c);
					}
					if (depth > 0f) Resolve(a.body, b.body, normal, point, depth);
				}
			}
		}

		static Vector3 VelocityAt(Body b, Vector3 p)
		{
			if (b == null || !b.dynamic) return Vector3.zero;
			return b.v + Vector3.Cross(b.w, p - b.com);
		}

		static void Resolve(Body A, Body B, Vector3 n, Vector3 p, float depth)
		{
			bool dynB = B != null && B.dynamic;
			float imA = A.invMass, imB = dynB ? B.invMass : 0f;
			float iiA = A.invInertia, iiB = dynB ? B.invInertia : 0f;
			float sum = imA + imB;
			if (sum <= 0f) return;
			MoveBody(A, n * (depth * imA / sum));
			if (dynB) MoveBody(B, n * (-depth * imB / sum));

			Vector3 rA = p - A.com, rB = dynB ? p - B.com : Vector3.zero;
			Vector3 rel = VelocityAt(A, p) - VelocityAt(B, p);
			float vn = Vector3.Dot(rel, n);
			// Only the approaching normal speed is removed, so contacts never bounce; Unity adds
			// restitution from the colliders' bounciness.
			if (vn >= 0f) return;
			float k = imA + iiA * Vector3.Cross(rA, n).sqrMagnitude + imB + iiB * Vector3.Cross(rB, n).sqrMagnitude;
			float jn = -vn / k;
			ApplyImpulse(A, B, n * jn, rA, rB);

			rel = VelocityAt(A, p) - VelocityAt(B, p);
			Vector3 vt = rel - n * Vector3.Dot(rel, n);
			float slip = vt.magnitude;
			if (slip < 1e-6f) return;
			Vector3 tdir = vt / slip;
			float kt = imA + iiA * Vector3.Cross(rA, tdir).sqrMagnitude + imB + iiB * Vector3.Cross(rB, tdir).sqrMagnitude;
			// The same Friction constant serves every pair, for both sticking and sliding; no
			// collider material is read here, unlike Unity, which combines each collider's static
			// or dynamic friction.
			float jt = MathF.Min(slip / kt, Friction * jn);
			ApplyImpulse(A, B, tdir * -jt, rA, rB);
		}

		static void ApplyImpulse(Body A, Body B, Vector3 P, Vector3 rA, Vector3 rB)
		{
			A.v = FreezeLinear(A.v + P * A.invMass, A.constraints);
			A.w = FreezeAngular(A.w + Vector3.Cross(rA, P) * A.invInertia, A.constraints);
			if (B != null && B.dynamic)
			{
				B.v = FreezeLinear(B.v - P * B.invMass, B.constraints);
				B.w = FreezeAngular(B.w - Vector3.Cross(rB, P) * B.invInertia, B.constraints);
			}
		}

		static void MoveBody(Body b, Vector3 delta)
		{
			delta = FreezeLinear(delta, b.constraints);
			b.moved += delta;
			b.com += delta;
			foreach (Shape s in b.shapes)
			{
				s.center += delta;
				s.min += delta;
				s.max += delta;
			}
		}

		static void Triggers()
		{
			foreach (Candidate cand in s_Candidates)
			{
				Shape a = cand.a, b = cand.b;
				if (!a.trigger && !b.trigger) continue;
				Vector3 normal, point;
				float depth;
				if (!Narrow(a, b, 0f, out normal, out point, out depth)) continue;
				Contact c = NewContact(a, b, true);
				s_NewPairs[new PairKey(a.collider, b.collider)] = c;
				s_Order.Add(c);
			}
		}

		static Contact NewContact(Shape a, Shape b, bool trigger)
		{
			return new Contact
			{
				ca = a.collider, cb = b.collider,
				ra = a.body != null ? a.body.rb : null, rb = b.body != null ? b.body.rb : null,
				trigger = trigger
			};
		}

		#endregion

		#region Narrow phase

		// Contact between A and B when their gap is under margin. normal points from B to A,
		// point lies on B's surface, depth is the overlap (negative for a gap).
		static bool Narrow(Shape A, Shape B, float margin, out Vector3 normal, out Vector3 point, out float depth)
		{
			if (A.sphere && B.sphere) return SphereSphere(A, B, margin, out normal, out point, out depth);
			if (A.sphere) return SphereBox(A, B, margin, out normal, out point, out depth);
			if (B.sphere)
			{
				bool hit = SphereBox(B, A, margin, out normal, out point, out depth);
				// The point was on A's surface; move it to B's.
				point -= normal * depth;
				normal = -normal;
				return hit;
			}
			return BoxBox(A, B, margin, out normal, out point, out depth);
		}

		static bool SphereSphere(Shape A, Shape B, float margin, out Vector3 normal, out Vector3 point, out float depth)
		{
			Vector3 d = A.center - B.center;
			float dist = d.magnitude;
			depth = A.radius + B.radius - dist;
			normal = dist > 1e-6f ? d / dist : Vector3.up;
			point = B.center + normal * B.radius;
			return depth > -margin;
		}

		// Sphere A against oriented box B.
		static bool SphereBox(Shape A, Shape B, float margin, out Vector3 normal, out Vector3 point, out float depth)
		{
			Vector3 d = A.center - B.center;
			float lx = Vector3.Dot(d, B.ax), ly = Vector3.Dot(d, B.ay), lz = Vector3.Dot(d, B.az);
			float cx = Math.Clamp(lx, -B.half.x, B.half.x);
			float cy = Math.Clamp(ly, -B.half.y, B.half.y);
			float cz = Math.Clamp(lz, -B.half.z, B.half.z);
			if (cx != lx || cy != ly || cz != lz)
			{
				point = B.center + B.ax * cx + B.ay * cy + B.az * cz;
				Vector3 off = A.center - point;
				float dist = off.magnitude;
				depth = A.radius - dist;
				normal = dist > 1e-7f ? off / dist : B.ay;
				return depth > -margin;
			}
			// Centre inside the box: out through the nearest face.
			float px = B.half.x - MathF.Abs(lx), py = B.half.y - MathF.Abs(ly), pz = B.half.z - MathF.Abs(lz);
			if (px <= py && px <= pz)
			{
				normal = B.ax * (lx < 0f ? -1f : 1f);
				depth = A.radius + px;
			}
			else if (py <= pz)
			{
				normal = B.ay * (ly < 0f ? -1f : 1f);
				depth = A.radius + py;
			}
			else
			{
				normal = B.az * (lz < 0f ? -1f : 1f);
				depth = A.radius + pz;
			}
			point = A.center + normal * (depth - A.radius);
			return true;
		}

		static readonly Vector3[] s_Corners = new Vector3[8];

		// Separating-axis test on the six face axes; the contact point is the middle of the
		// corners that reach deepest into the other box.
		static bool BoxBox(Shape A, Shape B, float margin, out Vector3 normal, out Vector3 point, out float depth)
		{
			normal = Vector3.up;
			point = B.center;
			depth = float.PositiveInfinity;
			Vector3 d = A.center - B.center;
			bool fromA = false;
			for (int i = 0; i < 6; i++)
			{
				Shape owner = i < 3 ? A : B;
				Vector3 axis = (i % 3) == 0 ? owner.ax : (i % 3) == 1 ? owner.ay : owner.az;
				float ra = Project(A, axis), rb = Project(B, axis);
				float dist = Vector3.Dot(d, axis);
				float overlap = ra + rb - MathF.Abs(dist);
				if (overlap <= -margin) return false;
				if (overlap < depth - 1e-5f)
				{
					depth = overlap;
					normal = dist < 0f ? -axis : axis;
					fromA = i < 3;
				}
			}
			// Corners of the box that dips into the other, averaged over the deepest ones.
			Shape src = fromA ? B : A;
			Vector3 dir = fromA ? normal : -normal;
			Corners(src);
			float best = float.NegativeInfinity;
			for (int i = 0; i < 8; i++) best = MathF.Max(best, Vector3.Dot(s_Corners[i], dir));
			float tol = 0.02f * MathF.Max(src.half.x, MathF.Max(src.half.y, src.half.z)) + 1e-4f;
			Vector3 sum = Vector3.zero;
			int cnt = 0;
			for (int i = 0; i < 8; i++)
			{
				if (Vector3.Dot(s_Corners[i], dir) >= best - tol) { sum += s_Corners[i]; cnt++; }
			}
			point = sum / cnt;
			if (!fromA) point += normal * depth; // A's corners lie inside B: lift onto B's surface
			return true;
		}

		static float Project(Shape s, Vector3 axis)
		{
			return s.half.x * MathF.Abs(Vector3.Dot(s.ax, axis)) + s.half.y * MathF.Abs(Vector3.Dot(s.ay, axis)) + s.half.z * MathF.Abs(Vector3.Dot(s.az, axis));
		}

		static void Corners(Shape s)
		{
			int k = 0;
			for (int x = -1; x <= 1; x += 2)
				for (int y = -1; y <= 1; y += 2)
					for (int z = -1; z <= 1; z += 2)
						s_Corners[k++] = s.center + s.ax * (x * s.half.x) + s.ay * (y * s.half.y) + s.az * (z * s.half.z);
		}

		#endregion

		#region Messages

		internal sealed class Contact
		{
			public Collider ca, cb;
			public Rigidbody ra, rb;
			public bool trigger;
			public Vector3 normal, point;
		}

		const int EnterBit = 1, StayBit = 2, ExitBit = 4, TEnterBit = 8, TStayBit = 16, TExitBit = 32;
		static readonly string[] s_MessageNames = { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit", "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };
		static readonly Dictionary<Type, int> s_TypeMasks = new Dictionary<Type, int>();
		static readonly Dictionary<GameObject, int> s_ObjectMasks = new Dictionary<GameObject, int>(RefComparer<GameObject>.Instance);
		static readonly List<Contact> s_Exits = new List<Contact>();

		// Enter on the first step of a contact, Stay while it lasts, Exit when it ends (not when a
		// side was destroyed, disabled or deactivated, as in Unity), to both sides.
		static void SendMessages()
		{
			s_ObjectMasks.Clear();
			s_Exits.Clear();
			foreach (KeyValuePair<PairKey, Contact> kv in s_Pairs)
			{
				Contact now;
				if (s_NewPairs.TryGetValue(kv.Key, out now) && now.trigger == kv.Value.trigger) continue;
				if (Alive(kv.Value.ca) && Alive(kv.Value.cb)) s_Exits.Add(kv.Value);
			}
			Dictionary<PairKey, Contact> old = s_Pairs;
			s_Pairs = s_NewPairs;
			s_NewPairs = old;

			foreach (Contact c in s_Exits)
			{
				if (c.trigger) SendTrigger(c, TExitBit);
				else SendCollision(c, ExitBit, false);
			}
			foreach (Contact c in s_Order)
			{
				Contact prev;
				bool wasThere = old.TryGetValue(new PairKey(c.ca, c.cb), out prev) && prev.trigger == c.trigger;
				if (c.trigger) SendTrigger(c, wasThere ? TStayBit : TEnterBit);
				else SendCollision(c, wasThere ? StayBit : EnterBit, true);
			}
			old.Clear();
		}

		static bool Alive(Collider c)
		{
			return c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;
		}

		static void SendCollision(Contact c, int bit, bool withContacts)
		{
			Collider ca = c.ca, cb = c.cb;
			Rigidbody ra = c.ra, rb = c.rb;
			// Each collision carries exactly one ContactPoint here, while Unity can report several
			// contact points for one collision pair.
			ContactPoint[] forA = withContacts ? new[] { new ContactPoint(c.point, c.normal) } : new ContactPoint[0];
			ContactPoint[] forB = withContacts ? new[] { new ContactPoint(c.point, -c.normal) } : new ContactPoint[0];
			Deliver(ca, ra, bit, new Collision(cb, rb, forA));
			Deliver(cb, rb, bit, new Collision(ca, ra, forB));
		}

		static void SendTrigger(Contact c, int bit)
		{
			Deliver(c.ca, c.ra, bit, c.cb);
			Deliver(c.cb, c.rb, bit, c.ca);
		}

		// To the collider's object and, when it is another one, the rigidbody's object.
		static void Deliver(Collider self, Rigidbody body, int bit, object arg)
		{
			if (self == null) return;
			GameObject go = self.gameObject;
			Send(go, bit, arg);
			if (body != null && body.gameObject != go) Send(body.gameObject, bit, arg);
		}

		static void Send(GameObject go, int bit, object arg)
		{
			if (go == null || (ReceiverMask(go) & bit) == 0) return;
			go.SendMessage(s_MessageNames[Log2(bit)], arg, SendMessageOptions.DontRequireReceiver);
		}

		static int Log2(int bit)
		{
			int i = 0;
			while ((bit >>= 1) != 0) i++;
			return i;
		}

		// Which of the six messages some behaviour on the object declares (so SendMessage is only
		// called where it can reach a method).
		static int ReceiverMask(GameObject go)
		{
			int mask;
			if (s_ObjectMasks.TryGetValue(go, out mask)) return mask;
			mask = 0;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb == null) continue;
				Type t = mb.GetType();
				int tm;
				if (!s_TypeMasks.TryGetValue(t, out tm))
				{
					tm = 0;
					for (int i = 0; i < s_MessageNames.Length; i++)
						if (EngineHost.FindMethods(t, s_MessageNames[i]).Length > 0) tm |= 1 << i;
					s_TypeMasks[t] = tm;
				}
				mask |= tm;
			}
			s_ObjectMasks[go] = mask;
			return mask;
		}

		#endregion

		#region Helpers

		// An unordered pair of colliders, compared by reference.
		internal struct PairKey : IEquatable<PairKey>
		{
			readonly Collider ca, cb;

			public PairKey(Collider a, Collider b)
			{
				ca = a;
				cb = b;
			}

			public bool Equals(PairKey o)
			{
				return (ReferenceEquals(ca, o.ca) && ReferenceEquals(cb, o.cb)) || (ReferenceEquals(ca, o.cb) && ReferenceEquals(cb, o.ca));
			}

			public override bool Equals(object obj) { return obj is PairKey && Equals((PairKey)obj); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(ca) ^ RuntimeHelpers.GetHashCode(cb); }
		}

		sealed class RefComparer<T> : IEqualityComparer<T> where T : class
		{
			public static readonly RefComparer<T> Instance = new RefComparer<T>();
			public bool Equals(T x, T y) { return ReferenceEquals(x, y); }
			public int GetHashCode(T o) { return RuntimeHelpers.GetHashCode(o); }
		}

		static Vector3 FreezeLinear(Vector3 v, RigidbodyConstraints c)
		{
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			return v;
		}

		static Vector3 FreezeAngular(Vector3 w, RigidbodyConstraints c)
		{
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			return w;
		}

		internal static Vector3 Finite(Vector3 v)
		{
			if (float.IsNaN(v.x) || float.IsInfinity(v.x)) v.x = 0f;
			if (float.IsNaN(v.y) || float.IsInfinity(v.y)) v.y = 0f;
			if (float.IsNaN(v.z) || float.IsInfinity(v.z)) v.z = 0f;
			return v;
		}

		static Quaternion Normalize(Quaternion q)
		{
			float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (m < 1e-12f || float.IsNaN(m)) return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		#endregion
	}
}
