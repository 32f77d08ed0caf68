// Stand-in for Unity (not the engine): plain 2D physics, the camera, and components whose
// renderer or sound device is not rebuilt; they only keep their state. Only what the game's
// scripts and its start program call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		bool sleeping;

		public Vector2 position
		{
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		public void AddForce(Vector2 force) => velocity = velocity + force * (Time.deltaTime / mass);

		public void Sleep()
		{
			velocity = Vector2.zero;
			sleeping = true;
		}

		public void WakeUp() => sleeping = false;
		public bool IsSleeping() => sleeping;
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	// No gravity and no pushing apart: bodies move by their velocity, and a pair of colliders that
	// starts to overlap is told so, as a trigger when either is one, else as a collision.
	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step()
		{
			var live = GameObject.Live();
			var bodies = live.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
			var withBody = bodies.Select(b => b.gameObject).ToHashSet();
			foreach (Rigidbody2D body in bodies.Where(b => !b.IsSleeping()))
				body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			var colliders = live.SelectMany(g => g.components.OfType<Collider2D>()).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			// As in Unity, two colliders meet only where at least one of them has a body.
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].gameObject != colliders[j].gameObject && (withBody.Contains(colliders[i].gameObject) || withBody.Contains(colliders[j].gameObject))
						&& Overlap(colliders[i], colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach (var (a, b) in now.Where(p => !touching.Contains(p)))
				if (a.isTrigger || b.isTrigger)
				{
					a.gameObject.Send("OnTriggerEnter2D", b);
					b.gameObject.Send("OnTriggerEnter2D", a);
				}
				else
				{
					a.gameObject.Send("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
					b.gameObject.Send("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
				}
			foreach (var (a, b) in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
				if (a != null && b != null)
				{
					a.gameObject.Send("OnTriggerExit2D", b);
					b.gameObject.Send("OnTriggerExit2D", a);
				}
			touching = now;
		}

		// A box or a circle, scaled by its object's localScale, as half sizes and a rounding radius.
		static (float x, float y, float r) Shape(Collider2D c)
		{
			Vector3 s = c.transform.localScale;
			if (c is BoxCollider2D box)
				return (box.size.x * Math.Abs(s.x) / 2, box.size.y * Math.Abs(s.y) / 2, 0);
			return (0, 0, ((CircleCollider2D)c).radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			var (sa, sb) = (Shape(a), Shape(b));
			Vector3 d = a.transform.position - b.transform.position;
			float gapX = Math.Max(Math.Abs(d.x) - sa.x - sb.x, 0), gapY = Math.Max(Math.Abs(d.y) - sa.y - sb.y, 0);
			return gapX * gapX + gapY * gapY <= (sa.r + sb.r) * (sa.r + sb.r);
		}
	}

	// Orthographic only: the visible rectangle is 2 x orthographicSize high and aspect times as wide.
	public class Camera : Component
	{
		public float orthographicSize = 5, aspect = 16f / 9;

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
	}

	// A unit sprite times the object's localScale.
	public class Renderer : Component
	{
		public Bounds bounds => new Bounds { extents = transform.localScale * 0.5f };
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Animator : Component
	{
		public string trigger;
		public void SetTrigger(string name) => trigger = name;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	// Plays for its duration, then reports isStopped.
	public class ParticleSystem : Component
	{
		public float duration = 1;
		public Color startColor;
		float endsAt = -1;
		public bool isStopped => Time.time >= endsAt;
		public void Play() => endsAt = Time.time + duration;
		public void Stop() => endsAt = -1;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Color color = Color.white;
	}
}
