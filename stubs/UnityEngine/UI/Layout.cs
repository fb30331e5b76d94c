// Stand-in for the Unity engine's UnityEngine.UI layout (LayoutGroup, GridLayoutGroup, LayoutRebuilder): places children when asked, draws nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		protected RectOffset m_Padding = new RectOffset();
		protected DrivenRectTransformTracker m_Tracker;
		private readonly List<RectTransform> rectChildren_ = new List<RectTransform>();
		private Vector2 totalMinSize_ = Vector2.zero;
		private Vector2 totalPreferredSize_ = Vector2.zero;
		private Vector2 totalFlexibleSize_ = Vector2.zero;

		public RectOffset padding
		{
			get { return m_Padding; }
			set { SetProperty(ref m_Padding, value); }
		}

		protected RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		protected List<RectTransform> rectChildren
		{
			get { return rectChildren_; }
		}

		// Collects the active children that the group places.
		public virtual void CalculateLayoutInputHorizontal()
		{
			rectChildren_.Clear();
			for (int i = 0; i < rectTransform.childCount; i++)
			{
				RectTransform child = rectTransform.GetChild(i) as RectTransform;
				// Here a child whose layout element sets ignoreLayout is still placed, whereas
				// Unity's LayoutGroup skips it.
				if (child != null && child.gameObject.activeInHierarchy)
				{
					rectChildren_.Add(child);
				}
			}
			m_Tracker.Clear();
		}

		public abstract void CalculateLayoutInputVertical();
		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();

		// Children start at the upper left corner, inside the padding.
		protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
		{
			// The requiredSpaceWithoutPadding argument is ignored here, where Unity uses it with
			// childAlignment.
			return axis == 0 ? padding.left : padding.top;
		}

		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			if (rect == null)
			{
				return;
			}
			m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | (axis == 0
				? DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.SizeDeltaX
				: DrivenTransformProperties.AnchoredPositionY | DrivenTransformProperties.SizeDeltaY));
			rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
		}

		protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
		{
			totalMinSize_[axis] = totalMin;
			totalPreferredSize_[axis] = totalPreferred;
			totalFlexibleSize_[axis] = totalFlexible;
		}

		protected void SetProperty<T>(ref T currentValue, T newValue)
		{
			if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
			{
				return;
			}
			currentValue = newValue;
			SetDirty();
		}

		protected void SetDirty()
		{
			if (!IsActive())
			{
				return;
			}
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}

		// Runs the four layout steps in the engine's order.
		internal void Rebuild()
		{
			CalculateLayoutInputHorizontal();
			SetLayoutHorizontal();
			CalculateLayoutInputVertical();
			SetLayoutVertical();
		}
	}

	// Cells of cellSize, left to right then top to bottom, as many per row as the width holds.
	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField]
		protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField]
		protected Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { SetProperty(ref m_CellSize, value); }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { SetProperty(ref m_Spacing, value); }
		}

		/// <summary>
		/// Unity's GridLayoutGroup computes its minimum and preferred height here; this stub
		/// computes none.
		/// </summary>
		public override void CalculateLayoutInputVertical()
		{
		}

		public override void SetLayoutHorizontal()
		{
			SetCells(0);
		}

		public override void SetLayoutVertical()
		{
			SetCells(1);
		}

		private void SetCells(int axis)
		{
			float width = rectTransform.rect.width - padding.horizontal;
			int columns = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
			for (int i = 0; i < rectChildren.Count; i++)
			{
				int cell = axis == 0 ? i % columns : i / columns;
				SetChildAlongAxis(rectChildren[i], axis, GetStartOffset(axis, 0f) + (m_CellSize[axis] + m_Spacing[axis]) * cell, m_CellSize[axis]);
			}
		}
	}

	public static class LayoutRebuilder
	{
		// Nothing waits for a drawn frame here, so the layout groups of the rect place their children at once.
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			if (rect == null)
			{
				return;
			}
			foreach (LayoutGroup group in rect.GetComponents<LayoutGroup>())
			{
				if (group.IsActive())
				{
					group.Rebuild();
				}
			}
		}
	}
}
