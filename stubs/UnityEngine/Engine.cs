// A stand-in for the Unity engine, not Unity: the frame loop, a small sphere physics, time and input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	// The host's side: runs the scene frame by frame as the engine would.
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();

		public static void Step(int frames)
		{
			for (int frame = 0; frame < frames; frame++)
			{
				// Each frame takes Time.deltaTime of real time, since the scripts time themselves with DateTime.Now.
				DateTime end = DateTime.Now.AddSeconds(Time.deltaTime);
				// One made during this frame starts in the next.
				MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
				foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
				foreach (MonoBehaviour behaviour in behaviours)
					Send(behaviour, "FixedUpdate");
				Physics.Simulate(Time.deltaTime);
				foreach (MonoBehaviour behaviour in behaviours)
					Send(behaviour, "Update");
				scene.RemoveAll(g => g.destroyed);
				TimeSpan rest = end - DateTime.Now;
				if (rest > TimeSpan.Zero)
					Thread.Sleep(rest);
			}
		}

		// Empties the scene and the Input it was fed.
		public static void Clear()
		{
			scene.Clear();
			Physics.contacts.Clear();
			Input.Clear();
		}

		// The scripts' messages are private methods, found by name.
		internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : arguments, null);
		}
	}

	public static class Physics
	{
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		// Spheres this close count as touching, so a body resting on another stays in contact.
		const float contactOffset = 0.02f;
		internal static HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();

		internal static void Simulate(float deltaTime)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body.useGravity)
					body.velocity += gravity * deltaTime;
				body.velocity += body.force * (deltaTime / body.mass);
				body.velocity *= 1 / (1 + body.drag * deltaTime);
				body.position += body.velocity * deltaTime;
				body.force = Vector3.zero;
			}
			SphereCollider[] spheres = Object.FindObjectsOfType<SphereCollider>();
			var touching = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < spheres.Length; i++)
				for (int j = i + 1; j < spheres.Length; j++)
				{
					SphereCollider a = spheres[i], b = spheres[j];
					Rigidbody bodyA = a.rigidbody, bodyB = b.rigidbody;
					Vector3 apart = a.transform.position - b.transform.position;
					float depth = a.radius + b.radius - apart.magnitude;
					if ((bodyA == null && bodyB == null) || depth < -contactOffset)
						continue;
					touching.Add((a, b));
					if (depth > 0)
					{
						// Each Rigidbody is pushed out of the other sphere, half each when both move.
						float share = bodyA != null && bodyB != null ? depth / 2 : depth;
						PushOut(bodyA, apart.normalized, share);
						PushOut(bodyB, -apart.normalized, share);
					}
				}
			foreach (var pair in touching.Except(contacts))
				SendBoth(pair, "OnCollisionEnter");
			foreach (var pair in contacts.Except(touching))
				SendBoth(pair, "OnCollisionExit");
			contacts = touching;
		}

		// Moves the body out along the normal and takes away its velocity into the other sphere.
		static void PushOut(Rigidbody body, Vector3 normal, float depth)
		{
			if (body == null)
				return;
			body.position += normal * depth;
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0)
				body.velocity -= normal * into;
		}

		static void SendBoth((SphereCollider, SphereCollider) pair, string message)
		{
			foreach (GameObject owner in new[] { pair.Item1.gameObject, pair.Item2.gameObject })
				if (owner.active && !owner.destroyed)
					foreach (MonoBehaviour behaviour in owner.components.OfType<MonoBehaviour>().ToArray())
						Engine.Send(behaviour, message, new Collision());
		}

		// True when a sphere lies within maxDistance along the ray, skipping one that the ray starts inside.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			foreach (SphereCollider sphere in Object.FindObjectsOfType<SphereCollider>())
			{
				Vector3 toCentre = sphere.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				float missBy = Vector3.Dot(toCentre, toCentre) - along * along;
				float radius2 = sphere.radius * sphere.radius;
				if (toCentre.magnitude > sphere.radius && along > 0 && missBy <= radius2 && along - Mathf.Sqrt(radius2 - missBy) <= maxDistance)
					return true;
			}
			return false;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
	}

	public static class Time
	{
		public static float deltaTime => 0.02f;
	}

	public enum KeyCode
	{
		None = 0,
		Space = 32
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	// Read by the scripts; the host feeds it through the setters.
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Touch[] touches = new Touch[0];

		public static Vector3 acceleration { get; set; }
		public static int touchCount => touches.Length;

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static Touch GetTouch(int index) => touches[index];

		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		public static void SetTouches(params Touch[] current) => touches = current;

		internal static void Clear()
		{
			axes.Clear();
			keys.Clear();
			touches = new Touch[0];
			acceleration = Vector3.zero;
		}
	}
}
