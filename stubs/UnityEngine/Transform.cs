// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform — a plain hierarchy of
// local position, rotation and scale; world values go through the parents. No layout.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		[NonSerialized] internal Transform parent_;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent => parent_;
		public int childCount => children.Count;
		/// <summary>
		/// A root transform is left where it is here, because only a parent's child list is
		/// reordered, whereas Unity also moves a root object to the end of the scene's root
		/// objects.
		/// </summary>
		public void SetAsLastSibling() { if (parent_ != null && parent_.children.Remove(this)) parent_.children.Add(this); }

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == parent_) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			parent_?.children.Remove(this);
			parent_ = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (go != null && go.live) Engine.SyncTree(go);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 position {
			get => parent_ == null ? localPosition : parent_.TransformPoint(localPosition);
			set => localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parent_ == null ? localRotation : parent_.rotation * localRotation;
			set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
		}
		public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 q = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parent_ == null ? q : parent_.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 q = Quaternion.Inverse(localRotation) * ((parent_ == null ? p : parent_.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}

		public void Translate(Vector3 v) => position += rotation * v;
		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
	}

	// Plain: anchoredPosition is localPosition's x and y; rect is sizeDelta around the pivot.
	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition {
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
