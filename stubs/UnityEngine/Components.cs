// Stand-in for the engine's built-in components and physics: flags and values that the scripts set and
// read, no drawing and no sound output. A non-trigger collider is a box: its transform's position,
// with its localScale as size.
using System;

namespace UnityEngine
{
	public class Renderer : Component { public bool enabled = true; }
	public class Collider : Component { public bool enabled = true; public bool isTrigger; }
	public class GUIText : Behaviour { public string text = ""; }
	public class TextMesh : Component { public string text = ""; }
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying, mute;
		public float volume = 1;
		public AudioClip clip;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animation : Behaviour
	{
		string playing;
		public bool isPlaying => playing != null;
		public void Play() { playing = "default"; }
		public void Stop() { playing = null; }
		public bool IsPlaying(string clip) => playing == clip;
		public void Blend(string clip) { playing = clip; }
	}

	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;
		public static Camera main
		{
			get
			{
				GameObject g = Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() is Camera c && c.enabled);
				return g?.GetComponent<Camera>();
			}
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity)
		{
			hit = new RaycastHit { distance = distance };
			direction = direction.normalized;
			foreach (GameObject g in Engine.objects)
			{
				Collider c = g.collider;
				if (c == null || !c.enabled || c.isTrigger || !g.activeInHierarchy) { continue; }
				Vector3 centre = g.transform.position, size = g.transform.localScale;
				float near = float.NegativeInfinity, far = hit.distance;
				for (int i = 0; i < 3; i++)
				{
					float a = (centre[i] - size[i] / 2 - origin[i]) / direction[i], b = (centre[i] + size[i] / 2 - origin[i]) / direction[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				// A box that holds the origin is not hit, as in the engine.
				if (near >= 0 && near <= far) { hit = new RaycastHit { transform = g.transform, point = origin + direction * near, distance = near }; }
			}
			return hit.transform != null;
		}
	}

	public class CharacterController : Behaviour
	{
		public bool isGrounded;
		public Vector3 velocity, center;
		public float radius = 0.5f;
		const float height = 2;

		// Moves and lets him fall onto, and stand on, the highest box under him.
		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			RaycastHit hit;
			isGrounded = Physics.Raycast(p + center, -Vector3.up, out hit) && hit.point.y >= p.y + center.y - height / 2;
			if (isGrounded) { p.y = hit.point.y - center.y + height / 2; }
			velocity = (p - transform.position) / Time.deltaTime;
			transform.position = p;
		}
	}
}
