// Stand-in for Unity's 2D physics: bodies move under force and gravity, boxes and circles overlap,
// and the first frame of an overlap sends OnTriggerEnter2D or OnCollisionEnter2D. Solids do not push apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public float mass = 1;
		internal Vector2 force;

		// The force is applied at the next physics step.
		public void AddForce(Vector2 f) => force += f;
	}

	/// <summary>A box of the given size around the object's position plus offset.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		public bool isTrigger;

		internal Vector2 center => (Vector2)transform.position + offset;

		internal virtual bool Touches(Collider2D other)
		{
			if (other is CircleCollider2D) return other.Touches(this);
			return Math.Abs(center.x - other.center.x) < (size.x + other.size.x) / 2 && Math.Abs(center.y - other.center.y) < (size.y + other.size.y) / 2;
		}

		internal virtual bool TouchesCircle(Vector2 point, float radius)
		{
			Vector2 nearest = new Vector2(Math.Clamp(point.x, center.x - size.x / 2, center.x + size.x / 2), Math.Clamp(point.y, center.y - size.y / 2, center.y + size.y / 2));
			return (point - nearest).magnitude < radius;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override bool Touches(Collider2D other) => other.TouchesCircle(center, radius);
		internal override bool TouchesCircle(Vector2 point, float r) => (point - center).magnitude < r + radius;
	}

	/// <summary>
	/// Empty in this stub, so a handler learns nothing of the other collider or the contacts, which
	/// Unity's Collision2D reports.
	/// </summary>
	public class Collision2D { }

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
		{
			int count = 0;
			foreach (Collider2D c in Engine.All<Collider2D>())
			{
				if (count < results.Length && (layerMask & (1 << c.gameObject.layer)) != 0 && c.TouchesCircle(point, radius)) results[count++] = c;
			}
			return count;
		}

		/// <summary>Moves every body, then checks its colliders against every other active collider.</summary>
		internal static void Step(float dt)
		{
			List<Rigidbody2D> bodies = Engine.All<Rigidbody2D>().ToList();
			foreach (Rigidbody2D body in bodies)
			{
				body.velocity += (body.force / body.mass + gravity * body.gravityScale) * dt;
				body.force = Vector2.zero;
				body.transform.position += (Vector3)(body.velocity * dt);
			}
			List<Collider2D> colliders = Engine.All<Collider2D>().ToList();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Rigidbody2D body in bodies)
			{
				// Only colliders on the body's own object count here; Unity also attaches child
				// colliders that lack their own Rigidbody2D to the parent's body.
				foreach (Collider2D mine in colliders.Where(c => c.gameObject == body.gameObject))
				{
					foreach (Collider2D other in colliders)
					{
						if (other.gameObject != body.gameObject && mine.Touches(other)) now.Add((mine, other));
					}
				}
			}
			// Unity also sends Stay and Exit messages for an overlap; here neither is ever sent.
			foreach ((Collider2D mine, Collider2D other) in now.Where(p => !touching.Contains(p)).ToList())
			{
				if (mine.isTrigger || other.isTrigger)
				{
					mine.gameObject.SendMessage("OnTriggerEnter2D", other);
					other.gameObject.SendMessage("OnTriggerEnter2D", mine);
				}
				else
				{
					mine.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
					other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
				}
			}
			touching = now;
		}
	}
}
