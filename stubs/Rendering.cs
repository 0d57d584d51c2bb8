// Stand-in for the Unity engine's rendering, physics and sound (Material, Renderer, Camera, Skybox,
// Light, Collider, Physics, Screen, AudioClip, AudioSource): written here from what the game's scripts
// call. Nothing is drawn or heard: materials, clips and skies are named blank placeholders, bounds are
// boxes around their objects, and what plays is noted for the example to print. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Material : Object {
		public Color color = Color.white;
		public Material (string name) { this.name = name; }
		public Material (Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component {
		public Vector3 size = Vector3.one;
		public Material sharedMaterial;
		bool ownMaterial;

		/// <summary>The renderer's own copy, made on first use while it shares one.</summary>
		public Material material {
			get {
				if (!ownMaterial && sharedMaterial != null) {
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				ownMaterial = false;
			}
		}

		public Bounds bounds { get { return BoxAround(size); } }

		/// <summary>When its bounds are in front of Camera.main and within its view.</summary>
		public bool isVisible {
			get { return gameObject.activeInHierarchy && Camera.main != null && Camera.main.Sees(bounds); }
		}

		internal override Component CopyFor (GameObject owner) {
			Renderer c = (Renderer)base.CopyFor(owner);
			c.ownMaterial = false;
			return c;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public Vector3 size = Vector3.one;
		public Bounds bounds { get { return BoxAround(size); } }
	}

	public static class Physics {
		/// <summary>The nearest enabled collider of an active object on the ray.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject go in Engine.SceneObjects()) {
				foreach (Collider c in go.components.OfType<Collider>()) {
					if (c.enabled && c.bounds.IntersectRay(ray, out float distance) && distance < hitInfo.distance) {
						hitInfo = new RaycastHit { transform = c.transform, distance = distance };
					}
				}
			}
			return hitInfo.transform != null;
		}
	}

	public static class Screen {
		public static int width = 800, height = 600;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, nearClipPlane = 0.3f;

		/// <summary>The camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.SceneObjects()) {
					Camera camera = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && camera != null && camera.enabled) {
						return camera;
					}
				}
				return null;
			}
		}

		float tanHalfHeight { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float tanHalfWidth { get { return tanHalfHeight * Screen.width / Screen.height; } }

		public Ray ScreenPointToRay (Vector3 pos) {
			Vector3 local = new Vector3((pos.x / Screen.width * 2 - 1) * tanHalfWidth, (pos.y / Screen.height * 2 - 1) * tanHalfHeight, 1);
			return new Ray(transform.position, transform.rotation * local);
		}

		internal bool Sees (Bounds b) {
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			for (int i = 0; i < 9; i++) {
				Vector3 corner = i == 8 ? b.center : b.center + Vector3.Scale(b.extents, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1));
				Vector3 p = inverse * (corner - transform.position);
				if (p.z > nearClipPlane && Math.Abs(p.x) <= p.z * tanHalfWidth && Math.Abs(p.y) <= p.z * tanHalfHeight) {
					return true;
				}
			}
			return false;
		}
	}

	public class Skybox : Behaviour {
		public Material material;
	}

	public class Light : Behaviour { }

	public class AudioClip : Object {
		public AudioClip (string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		/// <summary>The stand-in's own: names of the clips played, for the example to print.</summary>
		public static List<string> played = new List<string>();
		public AudioClip clip;
		public bool mute;

		public void PlayOneShot (AudioClip clip) {
			if (!mute) {
				played.Add(clip.name);
			}
		}
	}
}
