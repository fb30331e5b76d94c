// Stand-in for the Unity engine: Transform and RectTransform, the hierarchy and the placement values.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal readonly List<Transform> children_ = new List<Transform>();
		private Vector3 localPosition_ = Vector3.zero;
		private Quaternion localRotation_ = Quaternion.identity;
		private Vector3 localScale_ = Vector3.one;

		public bool hasChanged { get; set; } = true;

		public virtual Vector3 localPosition
		{
			get => localPosition_;
			set { localPosition_ = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get => localRotation_;
			set { localRotation_ = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get => localScale_;
			set { localScale_ = value; hasChanged = true; }
		}

		public Vector3 position
		{
			get => parent_ == null ? localPosition : parent_.TransformPoint(localPosition);
			set => localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parent_ == null ? localRotation_ : parent_.rotation * localRotation_;
			set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
		}

		public Vector3 lossyScale => parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_);

		public Vector3 up => rotation * Vector3.up;

		/// <summary>
		/// This stub applies lossyScale, then the world rotation, then the position. Unity
		/// multiplies the full local-to-world matrices of the chain instead, so results differ when
		/// a rotated parent has non-uniform scale, which gives a skew that this stub cannot
		/// represent.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x != 0f ? local.x / s.x : 0f, s.y != 0f ? local.y / s.y : 0f, s.z != 0f ? local.z / s.z : 0f);
		}

		/// <summary>
		/// This stub adds the translation in world space. Unity's Translate without a Space
		/// argument moves the transform along its own local axes, so once the transform is rotated
		/// the two give different positions.
		/// </summary>
		public void Translate(Vector3 translation) => position += translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Rotate(Vector3 eulers) => localRotation = localRotation_ * Quaternion.Euler(eulers);
		public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

		public Transform parent
		{
			get => parent_;
			set => SetParent(value);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parent_ != null)
				{
					t = t.parent_;
				}
				return t;
			}
		}

		public int childCount => children_.Count;

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays) => Engine.SetParent(this, parent, worldPositionStays);

		internal void SetLocalValues(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			localPosition = position;
			localRotation_ = rotation;
			localScale_ = scale;
		}

		public Transform GetChild(int index) => children_[index];

		public int GetSiblingIndex() => parent_ != null ? parent_.children_.IndexOf(this) : Engine.RootIndex(gameObject);

		public void SetSiblingIndex(int index) => Engine.SetSiblingIndex(this, index);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parent_)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children_.ToArray())
			{
				child.SetParent(null);
			}
		}

		// Finds a child by name or by a path of names separated by '/'.
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.children_)
				{
					if (child.gameObject_.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator() => children_.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		public enum Edge
		{
			Left = 0,
			Right = 1,
			Top = 2,
			Bottom = 3
		}

		private Vector2 anchorMin_ = new Vector2(0.5f, 0.5f);
		private Vector2 anchorMax_ = new Vector2(0.5f, 0.5f);
		private Vector2 pivot_ = new Vector2(0.5f, 0.5f);
		private Vector2 sizeDelta_ = new Vector2(100f, 100f);

		private Vector2 anchoredPosition_ = Vector2.zero;
		private float z_;

		public Vector2 anchorMin { get => anchorMin_; set { anchorMin_ = value; hasChanged = true; } }
		public Vector2 anchorMax { get => anchorMax_; set { anchorMax_ = value; hasChanged = true; } }
		public Vector2 pivot { get => pivot_; set { pivot_ = value; hasChanged = true; } }
		public Vector2 sizeDelta { get => sizeDelta_; set { sizeDelta_ = value; hasChanged = true; } }

		// The anchored position is the pivot's offset from the anchor reference point in the parent's rect;
		// the local position follows from it.
		public Vector2 anchoredPosition
		{
			get => anchoredPosition_;
			set { anchoredPosition_ = value; hasChanged = true; }
		}

		public override Vector3 localPosition
		{
			get
			{
				Vector2 p = AnchorReference() + anchoredPosition_;
				return new Vector3(p.x, p.y, z_);
			}
			set
			{
				anchoredPosition_ = (Vector2)value - AnchorReference();
				z_ = value.z;
				hasChanged = true;
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
		}

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(sizeDelta_, pivot_);
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDelta = sizeDelta_ - offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot_);
			}
		}

		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(sizeDelta_, Vector2.one - pivot_);
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDelta = sizeDelta_ + offset;
				anchoredPosition += Vector2.Scale(offset, pivot_);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 size = Vector2.Scale(ParentSize(), anchorMax_ - anchorMin_) + sizeDelta_;
				return new Rect(-pivot_.x * size.x, -pivot_.y * size.y, size.x, size.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 delta = sizeDelta_;
			delta[i] = size - ParentSize()[i] * (anchorMax_[i] - anchorMin_[i]);
			sizeDelta = delta;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			Vector2 min = anchorMin_, max = anchorMax_;
			min[axis] = end ? 1f : 0f;
			max[axis] = end ? 1f : 0f;
			anchorMin_ = min;
			anchorMax_ = max;
			Vector2 delta = sizeDelta_;
			delta[axis] = size;
			sizeDelta_ = delta;
			Vector2 pos = anchoredPosition;
			pos[axis] = end ? -inset - size * (1f - pivot_[axis]) : inset + size * pivot_[axis];
			anchoredPosition = pos;
		}

		// Fills corners with bottom-left, top-left, top-right and bottom-right in world space.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		private Vector2 ParentSize()
		{
			return parent_ is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
		}

		private Vector2 AnchorReference()
		{
			if (!(parent_ is RectTransform p))
			{
				return Vector2.zero;
			}
			Rect pr = p.rect;
			Vector2 anchor = anchorMin_ + Vector2.Scale(anchorMax_ - anchorMin_, pivot_);
			return pr.min + Vector2.Scale(pr.size, anchor);
		}
	}
}
