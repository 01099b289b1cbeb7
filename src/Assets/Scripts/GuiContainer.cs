using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A GUI object holding others, kept sorted by z: the closest first.
/// </summary>
public class GuiContainer : GuiObject
{
	private readonly List<GuiObject> children = new List<GuiObject>();

	public GuiContainer(Rect rect) : base(rect)
	{
	}

	/// <summary>
	/// Set when a child's z index changed: the children are sorted again before their next use.
	/// </summary>
	public bool NeedsSort
	{
		get;
		set;
	}

	public void Add(GuiObject child)
	{
		child.Parent = this;
		this.children.Add(child);
		this.NeedsSort = true;
	}

	private void SortIfNeeded()
	{
		if (this.NeedsSort)
		{
			this.children.Sort();
			this.NeedsSort = false;
		}
	}

	public override void UpdateObject()
	{
		base.UpdateObject();
		SortIfNeeded();
		foreach (var child in this.children)
		{
			child.UpdateObject();
		}
	}

	public override void Draw()
	{
		SortIfNeeded();
		for (int i = this.children.Count - 1; i >= 0; i--)
		{
			if (this.children[i].IsDrawn)
			{
				this.children[i].Draw();
			}
		}
	}

	public override GuiObject GetClickableOnPosition(Vector2 pos)
	{
		if (!this.IsDrawn)
		{
			return null;
		}

		SortIfNeeded();
		foreach (var child in this.children)
		{
			var found = child.GetClickableOnPosition(pos);
			if (found != null)
			{
				return found;
			}
		}

		return base.GetClickableOnPosition(pos);
	}
}
