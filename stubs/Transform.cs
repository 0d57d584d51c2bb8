// Stand-in for the Unity engine's Transform: local position, rotation and scale under a parent, and
// the world values, moves and turns that the game's scripts call. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// This stub multiplies lossyScale axis by axis and ignores rotation, while Unity takes it from
	/// the world matrix, so the two differ under a rotated parent with unequal scale.
	/// </summary>
	public class Transform : Component {
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void SetParent (Transform p, bool worldPositionStays) {
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null) {
				p.children.Add(this);
			}
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
			}
		}

		static float Divide (float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			if (parentTransform != null) {
				p = parentTransform.InverseTransformPoint(p);
			}
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
		}

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		public void Translate (Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate (Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate (Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public void LookAt (Transform target) { LookAt(target.position); }

		public void LookAt (Vector3 worldPosition) {
			Vector3 direction = worldPosition - position;
			if (direction.magnitude > 1e-5f) {
				rotation = Quaternion.LookRotation(direction);
			}
		}
	}
}
