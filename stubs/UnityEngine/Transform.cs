// Stand-in for Unity's Transform and RectTransform (UnityEngine): the hierarchy and stored positions, sizes,
// scales and anchors (no layout engine). A RectTransform's local position follows its anchors in the parent's rect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[SerializeField] internal Vector3 m_LocalPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public virtual Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Scale(parentValue.lossyScale, localScale); }
		}

		static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(scale.x == 0 ? 0 : local.x / scale.x, scale.y == 0 ? 0 : local.y / scale.y, scale.z == 0 ? 0 : local.z / scale.z);
		}

		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentValue)
				return;
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			parentValue?.children.Remove(this);
			parentValue = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
				position = world;
			Engine.ActiveChanged(gameObject, wasActive);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null)
					return null;
			}
			return current;
		}

		public int GetSiblingIndex()
		{
			return parentValue == null ? Engine.RootIndex(gameObject) : parentValue.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place, unlike Unity, which reorders the scene's root
			// objects.
			if (parentValue == null)
				return;
			parentValue.children.Remove(this);
			parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		Rect ParentRect
		{
			get { return parentValue is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); }
		}

		Vector2 AnchorReference
		{
			get
			{
				Rect p = ParentRect;
				return new Vector2(p.x + p.width * Mathf.LerpUnclamped(anchorMin.x, anchorMax.x, pivot.x),
					p.y + p.height * Mathf.LerpUnclamped(anchorMin.y, anchorMax.y, pivot.y));
			}
		}

		public override Vector3 localPosition
		{
			get
			{
				Vector2 reference = AnchorReference;
				return new Vector3(reference.x + anchoredPosition.x, reference.y + anchoredPosition.y, m_LocalPosition.z);
			}
			set
			{
				Vector2 reference = AnchorReference;
				anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
				m_LocalPosition.z = value.z;
			}
		}

		public Rect rect
		{
			get
			{
				Rect p = ParentRect;
				float width = p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x;
				float height = p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				return new Rect(-pivot.x * width, -pivot.y * height, width, height);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDelta -= offset;
				anchoredPosition += new Vector2(offset.x * (1 - pivot.x), offset.y * (1 - pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y)); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDelta += offset;
				anchoredPosition += new Vector2(offset.x * pivot.x, offset.y * pivot.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect p = ParentRect;
			if (axis == Axis.Horizontal)
				sizeDelta.x = size - p.width * (anchorMax.x - anchorMin.x);
			else
				sizeDelta.y = size - p.height * (anchorMax.y - anchorMin.y);
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// Ignores the camera and the rect's plane: the world point is the screen point with the
		/// rect's z, and it always returns true, whereas Unity casts a ray through the camera onto
		/// the rect's plane and returns false when it misses.
		/// </summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			return true;
		}
	}
}
