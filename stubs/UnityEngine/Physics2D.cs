// Stand-in for Unity 4's 2D physics: bodies that fall, circle colliders that touch, triggers,
// contacts resolved by pushing the moving body out, the layer collision matrix, the pointer raycast
// and the overlap query. No rotation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag;
		public float angularDrag;
		public float gravityScale = 1;
		bool kinematic;

		public bool isKinematic
		{
			get { return kinematic; }
			set
			{
				// as in Box2D, a change of body type drops its contacts, so touches begin anew
				if(kinematic != value)
				{
					Physics2D.contacts.RemoveWhere(p => Physics2D.Body(p.Item1) == this || Physics2D.Body(p.Item2) == this);
				}
				kinematic = value;
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public float radius = 0.5f;
		public bool isTrigger;
		[NonSerialized] internal readonly int id = ++count;
		static int count;

		internal Vector2 centre { get { return transform.position; } }
		internal float size { get { return radius * Math.Abs(transform.localScale.x); } }
	}

	public sealed class Collision2D
	{
		public Collider2D collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public Vector2 point;
		public float fraction;
	}

	public sealed class SpringJoint2D : Component
	{
		public float distance;
		public float dampingRatio;
		public Rigidbody2D connectedBody;
	}

	public static class Physics2D
	{
		internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static readonly Vector2 gravity = new Vector2(0, -9.81f);
		// the project's layer collision matrix: a pair set here neither collides nor triggers
		static readonly bool[,] ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignored[layer1, layer2] = true;
			ignored[layer2, layer1] = true;
		}

		// the nearest body on the collider's object or its parents
		internal static Rigidbody2D Body(Collider2D c)
		{
			for(Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
				if(body != null)
				{
					return body;
				}
			}
			return null;
		}

		static List<T> Live<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach(GameObject go in World.objects)
			{
				if(go.activeInHierarchy)
				{
					foreach(Component c in go.components)
					{
						T t = c as T;
						Behaviour b = c as Behaviour;
						if(t != null && (b == null || b.enabled))
						{
							found.Add(t);
						}
					}
				}
			}
			return found;
		}

		internal static void Step(float dt)
		{
			foreach(Rigidbody2D body in Live<Rigidbody2D>())
			{
				if(!body.isKinematic)
				{
					// Only gravity changes the velocity, because drag and angularDrag are never
					// read. In Unity, drag slows a body each step.
					body.velocity += gravity * body.gravityScale * dt;
					body.transform.position += (Vector3)(body.velocity * dt);
				}
			}
			// The connected body is set straight onto the joint's x and y each step, and distance
			// and dampingRatio go unused. Unity's spring pulls the body toward the given distance,
			// with damping.
			foreach(SpringJoint2D joint in Live<SpringJoint2D>())
			{
				if(joint.connectedBody != null)
				{
					Vector3 p = joint.connectedBody.transform.position;
					p.x = joint.transform.position.x;
					p.y = joint.transform.position.y;
					joint.connectedBody.transform.position = p;
				}
			}

			List<Collider2D> colliders = Live<Collider2D>();
			Rigidbody2D[] bodies = new Rigidbody2D[colliders.Count];
			for(int i = 0; i < colliders.Count; i++)
			{
				bodies[i] = Body(colliders[i]);
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			List<(Collider2D, Collider2D, bool)> enters = new List<(Collider2D, Collider2D, bool)>();
			for(int i = 0; i < colliders.Count; i++)
			{
				for(int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ba = bodies[i], bb = bodies[j];
					if(ba == bb || ignored[a.gameObject.layer, b.gameObject.layer])
					{
						continue;
					}
					float reach = a.size + b.size;
					Vector2 d = a.centre - b.centre;
					if(Math.Abs(d.x) >= reach || Math.Abs(d.y) >= reach || d.magnitude >= reach)
					{
						continue;
					}
					var key = a.id < b.id ? (a, b) : (b, a);
					now.Add(key);
					bool trigger = a.isTrigger || b.isTrigger;
					if(!contacts.Contains(key))
					{
						enters.Add((a, b, trigger));
					}
					if(!trigger)
					{
						Resolve(a, ba, b, bb, reach);
					}
				}
			}

			// Exits are found only for trigger pairs and no Stay messages are sent, so
			// OnCollisionExit2D and the Stay messages never arrive. Unity sends all of them.
			List<(Collider2D, Collider2D)> exits = new List<(Collider2D, Collider2D)>();
			foreach(var key in contacts)
			{
				if(!now.Contains(key) && (key.Item1.isTrigger || key.Item2.isTrigger))
				{
					exits.Add(key);
				}
			}
			contacts = now;

			foreach(var e in enters)
			{
				Message(e.Item1, e.Item2, e.Item3 ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
				Message(e.Item2, e.Item1, e.Item3 ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
			}
			foreach(var e in exits)
			{
				Message(e.Item1, e.Item2, "OnTriggerExit2D");
				Message(e.Item2, e.Item1, "OnTriggerExit2D");
			}
		}

		// the message goes to the collider's object and to its body's object
		static void Message(Collider2D self, Collider2D other, string message)
		{
			object arg = other;
			if(message == "OnCollisionEnter2D")
			{
				Collision2D collision = new Collision2D();
				collision.collider = other;
				arg = collision;
			}
			World.Deliver(self.gameObject, message, arg);
			Rigidbody2D body = Body(self);
			if(body != null && body.gameObject != self.gameObject)
			{
				World.Deliver(body.gameObject, message, arg);
			}
		}

		// moves the free body back out along the line between the centres and stops it
		static void Resolve(Collider2D a, Rigidbody2D ba, Collider2D b, Rigidbody2D bb, float reach)
		{
			bool afree = ba != null && !ba.isKinematic;
			bool bfree = bb != null && !bb.isKinematic;
			if(!afree && !bfree)
			{
				return;
			}
			if(afree && bfree)
			{
				afree = a.centre.y >= b.centre.y;
			}
			Collider2D mover = afree ? a : b;
			Collider2D other = afree ? b : a;
			Rigidbody2D body = afree ? ba : bb;
			Vector2 d = mover.centre - other.centre;
			Vector2 dir = d.magnitude > 1e-5f ? d.normalized : new Vector2(0, 1);
			Vector2 shift = other.centre + dir * reach - mover.centre;
			body.transform.position += (Vector3)shift;
			body.velocity = Vector2.zero;
		}

		// the direction is always zero here: the first collider on a masked layer holding the point
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			foreach(Collider2D c in Live<Collider2D>())
			{
				if((layerMask & (1 << c.gameObject.layer)) != 0 && (c.centre - origin).magnitude <= c.size)
				{
					hit.collider = c;
					hit.rigidbody = Body(c);
					hit.point = origin;
					break;
				}
			}
			return hit;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach(Collider2D c in Live<Collider2D>())
			{
				if((c.centre - point).magnitude < radius + c.size)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}
	}
}
