// A stand-in for the Unity engine, not Unity: objects, components and the scene they live in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		// Clones the original's GameObject with a copy of each component, active and in the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.components.Clear();
			foreach (Component component in source.components)
			{
				Component copy = (Component)component.MemberwiseClone();
				copy.gameObject = clone;
				if (copy is MonoBehaviour behaviour)
					behaviour.started = false;
				clone.components.Add(copy);
			}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return original is GameObject ? clone : clone.GetComponent(original.GetType());
		}

		// The object leaves the scene at the end of the current frame.
		public static void Destroy(Object obj) => ((GameObject)obj).destroyed = true;

		public static T[] FindObjectsOfType<T>() where T : Component =>
			Engine.scene.Where(g => g.active && !g.destroyed).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		public string name;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, destroyed;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];

		// An inactive object, such as a prefab, gets no calls and takes no part in physics.
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type type)
		{
			foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
				if (GetComponent(required.type) == null)
					AddComponent(required.type);
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		internal Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponentAttribute : Attribute
	{
		public readonly Type type;

		public RequireComponentAttribute(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		// Degrees about its own axes, z first, then x, then y.
		public void Rotate(float xAngle, float yAngle, float zAngle) =>
			rotation = rotation * Quaternion.AngleAxis(yAngle, Vector3.up) * Quaternion.AngleAxis(xAngle, Vector3.right) * Quaternion.AngleAxis(zAngle, Vector3.forward);

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public class Rigidbody : Component
	{
		public float mass = 1, drag;
		public bool useGravity = true, freezeRotation;
		public Vector3 velocity;
		internal Vector3 force;

		public Vector3 position
		{
			get => transform.position;
			set => transform.position = value;
		}

		public void AddForce(Vector3 force) => this.force += force;

		public void MovePosition(Vector3 position) => this.position = position;

		// Bodies here never sleep.
		public void WakeUp()
		{
		}
	}

	// The one shape that contacts and raycasts use, centred on its transform.
	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
	}
}
