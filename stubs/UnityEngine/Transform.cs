// Stand-in for Unity's engine (UnityEngine), written for this project; not the real engine.
// Transform: local position/rotation/scale, world values through the parent chain, children.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each transform's own position, rotation and scale, and gets world values by walking up
	/// the parent chain, applying each parent's transform to the local one.
	/// </summary>
	public sealed class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		/// <summary>
		/// World scale here is the plain per-axis product of the scales up the chain, ignoring
		/// rotation; Unity's lossyScale comes from the full world matrix and differs under rotated,
		/// unevenly scaled parents.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// Keeps the world position, rotation and scale, as Unity's parent setter does.
		void SetParent(Transform newParent) {
			if (newParent == parentT) {
				return;
			}
			for (Transform t = newParent; t != null; t = t.parentT) {
				if (t == this) {
					return;
				}
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			if (parentT != null) {
				parentT.children.Remove(this);
			}
			parentT = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
			position = p;
			rotation = r;
			Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
			localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			if (gameObject.activeInHierarchy != wasActive) {
				Engine.HierarchyChanged(gameObject, !wasActive);
			}
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? inParent : parentT.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			Vector3 s = localScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		// About the axis in the object's own space.
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
	}
}
