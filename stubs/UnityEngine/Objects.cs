// Stand-in for the engine's objects, components, transforms and scripts: only the members that the
// scripts and the host call. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }

	public class Object
	{
		public virtual string name { get; set; }

		// A destroyed component leaves its object.
		public static void Destroy(Object o)
		{
			// In this stub only components are removed, and at once. A GameObject passed here
			// stays in the scene, unlike Unity, which destroys objects too and does so at the end
			// of the frame.
			if (o is Component c) { c.gameObject.components.Remove(c); }
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// No OnEnable or OnDisable is sent here, unlike Unity, which sends them to the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake is not called here, unlike Unity, which calls it during AddComponent on an
			// active object; Engine.Load sends it instead.
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>()
		{
			T c = GetComponent<T>();
			foreach (Transform child in transform.children)
			{
				if (c == null && child.gameObject.activeInHierarchy) { c = child.gameObject.GetComponentInChildren<T>(); }
			}
			return c;
		}

		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public GUIText guiText => GetComponent<GUIText>();

		// Reaches disabled scripts too, as the engine's trigger messages do.
		public void SendMessage(string method, object value = null)
		{
			// A method that no script has is skipped silently in this stub, while Unity by default
			// logs an error.
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList()) { m.Call(method, value); }
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set
			{
				localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
				if (parent != null) { localPosition = new Vector3(localPosition.x / parent.localScale.x, localPosition.y / parent.localScale.y, localPosition.z / parent.localScale.z); }
			}
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public Vector3 TransformDirection(Vector3 v) => rotation * v;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(localScale, p);
		public void LookAt(Vector3 p) { rotation = Quaternion.LookRotation(p - position); }
		public void LookAt(Transform t) { LookAt(t.position); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Console.WriteLine(message); }

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal object Call(string method, object value = null) => Run(GetType().GetMethod(method, Any), value);

		object Run(MethodInfo m, object value)
		{
			if (m == null) { return null; }
			ParameterInfo[] p = m.GetParameters();
			return m.Invoke(this, p.Length == 0 ? null : new[] { Convert.ChangeType(value, p[0].ParameterType) });
		}

		// A void method just runs; an IEnumerator runs to its first yield and goes on frame by frame.
		public void StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = GetType().GetMethod(methodName, Any);
			if (m == null)
			{
				Console.WriteLine("Coroutine '" + methodName + "' couldn't be started!");
			}
			else if (Run(m, value) is IEnumerator e)
			{
				Engine.Step(new Engine.Routine { owner = this, name = methodName, steps = e });
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Engine.Routine r in Engine.routines.Where(r => r.owner == this && r.name == methodName)) { r.stopped = true; }
		}
	}
}
