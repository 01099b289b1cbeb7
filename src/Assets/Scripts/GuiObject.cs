using System;
using UnityEngine;

/// <summary>
/// Represents base class for all GUI object.
/// </summary>
public abstract class GuiObject : IComparable<GuiObject>
{
	/// <summary>
	/// Default amount of seconds it takes to fade in/out the GUI object.
	/// </summary>
	public const float DefaultFadeTime = 0.4f;

	/// <summary>
	/// The rect.
	/// </summary>
	protected Rect rect;

	/// <summary>
	/// The z index.
	/// </summary>
	protected int zIndex;

	/// <summary>
	/// The fading.
	/// </summary>
	protected bool fading;

	/// <summary>
	/// The fade speed.
	/// </summary>
	protected float fadeSpeed;

	/// <summary>
	/// The opacity.
	/// </summary>
	protected float opacity;

	/// <summary>
	/// Initializes a new instance of the <see cref="GuiObject"/> class.
	/// </summary>
	/// <param name="rect">Rect.</param>
	public GuiObject(Rect rect)
	{
		this.rect = rect;
		this.zIndex = 0;
		this.opacity = 1.0f;
		this.fading = false;
		
		this.Enabled = true;
		this.Visible = true;
	}
	
	/// <summary>
	/// Gets or sets the parent.
	/// </summary>
	/// <value>The parent.</value>
	public GuiContainer Parent
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets the rect.
	/// </summary>
	/// <value>The rect.</value>
	public Rect Rect
	{
		get
		{
			return this.rect;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GuiObject"/> is enabled.
	/// </summary>
	/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
	public bool Enabled
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GuiObject"/> is visible.
	/// </summary>
	/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
	public bool Visible
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GuiObject"/> is click through.
	/// </summary>
	/// <value><c>true</c> if this instance is click through; otherwise, <c>false</c>.</value>
	public bool IsClickThrough
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets the GUI skin.
	/// </summary>
	/// <value>The GUI skin.</value>
	public GUISkin GuiSkin
	{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets the index of the z.
	/// </summary>
	/// <value>The index of the z.</value>
	public int ZIndex
	{
		get
		{
			return this.zIndex;
		}
		set
		{
			if (this.zIndex != value)
			{
				this.zIndex = value;

				// Mark for sort
				if (this.Parent != null)
				{
					this.Parent.NeedsSort = true;
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the opacity.
	/// </summary>
	/// <value>The opacity.</value>
	public float Opacity
	{
		get
		{
			return this.opacity;
		}
		set
		{
			this.opacity = Mathf.Clamp01(value);
		}
	}

	public bool IsDrawn
	{
		get
		{
			return ( this.Visible && this.Opacity > 0.0f );
		}
	}

	/// <summary>
	/// Tries to handle input and return whether was handled.
	/// </summary>
	/// <returns><c>true</c>, if input was handled, <c>false</c>otherwise.</returns>
	/// <param name="gesture">Gesture.</param>
	public virtual bool HandleInput(Gesture gesture)
	{
		return false;
	}

	/// <summary>
	/// Gets the clickable object on position.
	/// </summary>
	/// <returns>The clickable object on position.</returns>
	/// <param name="pos">Position.</param>
	public virtual GuiObject GetClickableOnPosition(Vector2 pos)
	{
		if (!this.IsClickThrough && this.IsDrawn && this.Contains(pos))
		{
			return this;
		}

		return null;
	}
	
	/// <summary>
	/// Updates the GUI object.
	/// </summary>
	public virtual void UpdateObject() 
	{
		if (this.fading) 
		{
			this.Opacity += CustomTime.guiDeltaTime * this.fadeSpeed;

			if (this.Opacity == 0.0f || this.Opacity == 1.0f) 
			{
				this.fading = false;
			}
		}
	}
	
	/// <summary>
	/// Draw the GUI object.
	/// </summary>
	public virtual void Draw() 
	{
	}

	/// <summary>
	/// Determines if point is located inside object.
	/// </summary>
	/// <returns><c>true</c> if this instance contains the specified pos; otherwise, <c>false</c>.</returns>
	/// <param name="pos">Position.</param>
	public virtual bool Contains(Vector2 pos)
	{
		return rect.Contains(pos);
	}

	/// <summary>
	/// Fades in the GUI object.
	/// </summary>
	/// <param name="time">Time.</param>
	public void FadeIn(float time = DefaultFadeTime)
	{
		if (this.Opacity == 1.0f)
		{
			this.fading = false;
			return;
		}

		this.fadeSpeed = 1.0f / time;
		this.fading = true;
	}

	/// <summary>
	/// Fades out the GUI object.
	/// </summary>
	/// <param name="time">Time.</param>
	public void FadeOut(float time = DefaultFadeTime)
	{
		if (this.Opacity == 0.0f)
		{
			this.fading = false;
			return;
		}

		this.fadeSpeed = -1.0f / time;
		this.fading = true;
	}
	
	/// <summary>
	/// Compares to other object in z buffer.
	/// </summary>
	/// <returns>0 if equal, -1 if this object is closer, 1 if other object is closer.</returns>
	/// <param name="other">Other.</param>
	public int CompareTo(GuiObject other)
	{
		return this.ZIndex.CompareTo(other.ZIndex);
	}
}
