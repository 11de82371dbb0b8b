using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button that swaps its sprite according to its state.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class SpriteButton : UIButtonColor
{
	/// <summary>
	/// Button whose click callbacks are currently being executed.
	/// </summary>

	public static SpriteButton ActiveInstance;

	/// <summary>
	/// Whether drag events are handled even when this button was not the one pressed.
	/// </summary>

	public bool DragAlways = false;

	/// <summary>
	/// Optional sprite used for the hover state.
	/// </summary>

	public string HoverSpriteName;

	/// <summary>
	/// Optional sprite used for the pressed state.
	/// </summary>

	public string PressedSpriteName;

	/// <summary>
	/// Optional sprite used for the disabled state.
	/// </summary>

	public string DisabledSpriteName;
	public Sprite HoverSprite;
	public Sprite PressedSprite;
	public Sprite DisabledSprite;

	/// <summary>
	/// Whether the sprite is made pixel-perfect after it changes.
	/// </summary>

	public bool PixelPerfect = false;

	/// <summary>
	/// Callbacks triggered when the button is clicked.
	/// </summary>

	public List<EventDelegate> OnClickDelegates = new List<EventDelegate>();

	[System.NonSerialized]
	private UISprite mIconView;

	[System.NonSerialized]
	private UI2DSprite mTexture;

	/// <summary>
	/// Cached name of the sprite used in the normal state.
	/// </summary>

	[System.NonSerialized]
	private string mNormalSpriteName;

	/// <summary>
	/// Cached sprite used in the normal state.
	/// </summary>

	[System.NonSerialized]
	private Sprite mNormalSprite;

	/// <summary>
	/// Whether the button can be interacted with. Toggling it will activate or disable the collider.
	/// </summary>

	public override bool IsEnabled
	{
		get
		{
			// A button that is enabled but has no enabled 3D or 2D collider reports false here, so
			// it cannot be clicked or dragged.
			if (!base.enabled)
				return false;
			Collider c = gameObject.GetComponent<Collider>();
			if (c && c.enabled)
				return true;
			Collider2D c2d = GetComponent<Collider2D>();
			return c2d && c2d.enabled;
		}
		set
		{
			if (IsEnabled != value)
			{
				Collider c = gameObject.GetComponent<Collider>();
				if (c != null)
				{
					c.enabled = value;
					// Every SpriteButton on this GameObject shares the collider, so each one
					// switches its image together.
					SpriteButton[] widgets = GetComponents<SpriteButton>();
					foreach (SpriteButton w in widgets) w.SetState(value ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
				}
				else
				{
					Collider2D c2d = GetComponent<Collider2D>();
					if (c2d != null)
					{
						c2d.enabled = value;
						SpriteButton[] widgets = GetComponents<SpriteButton>();
						foreach (SpriteButton w in widgets) w.SetState(value ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
					}
					else
					{
						base.enabled = value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Name of the sprite used in the normal state.
	/// </summary>

	public string SpriteName
	{
		get
		{
			// Lazy init lets these properties work before OnInit has run.
			if (!mInit)
			{
				OnInit();
			}
			return mNormalSpriteName;
		}
		set
		{
			if (!mInit)
			{
				OnInit();
			}
			// Only when the widget still shows the old normal name is the new one applied at once
			// and the widget marked dirty. Otherwise a hover, pressed or disabled image stays
			// until the button returns to Normal.
			if (mIconView != null && !string.IsNullOrEmpty(mNormalSpriteName) && mNormalSpriteName == mIconView.spriteName)
			{
				mNormalSpriteName = value;
				SetSprite(value);
				NGUITools.SetDirty(mIconView);
			}
			else
			{
				mNormalSpriteName = value;
				if (state == UIButtonColor.State.Normal)
				{
					SetSprite(value);
				}
			}
		}
	}

	/// <summary>
	/// Sprite used in the normal state.
	/// </summary>

	public Sprite Sprite
	{
		get
		{
			if (!mInit)
			{
				OnInit();
			}
			return mNormalSprite;
		}
		set
		{
			if (!mInit)
			{
				OnInit();
			}
			// This is the same rule as SpriteName: apply now only if the texture still shows the
			// old normal sprite.
			if (mTexture != null && mNormalSprite == mTexture.sprite)
			{
				mNormalSprite = value;
				SetSprite(value);
				NGUITools.SetDirty(mTexture);
			}
			else
			{
				mNormalSprite = value;
				if (state == UIButtonColor.State.Normal)
				{
					SetSprite(value);
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the hover state, or shows the disabled state.
	/// </summary>

	protected override void OnEnable()
	{
		if (IsEnabled)
		{
			// Hover is rechecked because the pointer may have moved while the button was disabled.
			if (mInit) OnHover(UICamera.hoveredObject == gameObject);
		}
		else SetState(UIButtonColor.State.Disabled, true);
	}

	/// <summary>
	/// Caches the target widget and its normal sprite.
	/// </summary>

	protected override void OnInit()
	{
		base.OnInit();
		mIconView = mWidget as UISprite;
		mTexture = mWidget as UI2DSprite;

		if (mIconView != null) mNormalSpriteName = mIconView.spriteName;
		if (mTexture != null) mNormalSprite = mTexture.sprite;
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>

	protected virtual void OnClick() { if (ActiveInstance == null && IsEnabled) { ActiveInstance = this; EventDelegate.Execute(OnClickDelegates); ActiveInstance = null; } }

	/// <summary>
	/// Dragging away from the button removes its highlight.
	/// </summary>

	protected override void OnDragOut()
	{
		if (IsEnabled)
		{
			// Unless DragAlways is set, only a drag that started on this button changes its
			// highlight.
			if (DragAlways || UICamera.currentTouch.pressed == gameObject) base.OnDragOut();
		}
	}

	/// <summary>
	/// Dragging back onto the button restores its highlight.
	/// </summary>

	protected override void OnDragOver()
	{
		if (IsEnabled)
		{
			if (DragAlways || UICamera.currentTouch.pressed == gameObject)
				base.OnDragOver();
		}
	}

	/// <summary>
	/// Changes the visual state and swaps the sprite to match.
	/// </summary>

	public override void SetState(UIButtonColor.State state, bool instant)
	{
		base.SetState(state, instant);
		// When the target is a UISprite, the names are used and the Sprite fields are ignored.
		if (mIconView != null)
		{
			switch (state)
			{
				case UIButtonColor.State.Normal:
					SetSprite(mNormalSpriteName);
					break;

				case UIButtonColor.State.Hover:
					// Without a hover name, hovering shows the normal image.
					SetSprite(string.IsNullOrEmpty(HoverSpriteName) ? mNormalSpriteName : HoverSpriteName);
					break;

				case UIButtonColor.State.Pressed:
					// Pressed and Disabled have no fallback. An empty name leaves the current
					// image in place because SetSprite ignores it.
					SetSprite(PressedSpriteName);
					break;

				case UIButtonColor.State.Disabled:
					SetSprite(DisabledSpriteName);
					break;
			}
		}
		else if (mTexture != null)
		{
			switch (state)
			{
				case UIButtonColor.State.Normal:
					SetSprite(mNormalSprite);
					break;

				case UIButtonColor.State.Hover:
					SetSprite((HoverSprite == null) ? mNormalSprite : HoverSprite);
					break;

				case UIButtonColor.State.Pressed:
					SetSprite(PressedSprite);
					break;

				case UIButtonColor.State.Disabled:
					SetSprite(DisabledSprite);
					break;
			}
		}
	}

	/// <summary>
	/// Sets the sprite shown by the 2D texture target.
	/// </summary>

	protected void SetSprite(Sprite sp)
	{
		// A null sprite is ignored. Assigning the same sprite is skipped, so MakePixelPerfect runs
		// only on a real change.
		if (sp != null && mTexture != null && mTexture.sprite != sp)
		{
			mTexture.sprite = sp;
			if (PixelPerfect)
			{
				mTexture.MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Sets the sprite name shown by the icon target.
	/// </summary>

	protected void SetSprite(string spriteName)
	{
		if (mIconView != null && !string.IsNullOrEmpty(spriteName) && mIconView.spriteName != spriteName)
		{
			mIconView.spriteName = spriteName;
			if (PixelPerfect)
			{
				mIconView.MakePixelPerfect();
			}
		}
	}
}
