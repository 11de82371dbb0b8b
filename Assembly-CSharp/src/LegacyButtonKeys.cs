using UnityEngine;

/// <summary>
/// Legacy keyboard/controller navigation component. On enable it moves the old
/// click and directional links over to the key navigation settings it inherits.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Keys (Legacy)")]
[ExecuteInEditMode]
public class LegacyButtonKeys : UIKeyNavigation
{
	// Legacy values, kept here so it's possible to upgrade from the obsolete system to the new one
	public LegacyButtonKeys LegacyClickKey;
	public LegacyButtonKeys LegacyUpKey;
	public LegacyButtonKeys LegacyDownKey;
	public LegacyButtonKeys LegacyLeftKey;
	public LegacyButtonKeys LegacyRightKey;

	/// <summary>
	/// Perform an upgrade, if needed.
	/// </summary>

	public void Upgrade ()
	{
		// A legacy link only fills an empty slot; if the new field is already set, the legacy
		// value stays as it is.
		if (onClick == null && LegacyClickKey != null)
		{
			onClick = LegacyClickKey.gameObject;
			// Clearing it stops the old link from refilling onClick if that slot is emptied later.
			LegacyClickKey = null;
			NGUITools.SetDirty(this);
		}

		if (onLeft == null && LegacyLeftKey != null)
		{
			onLeft = LegacyLeftKey.gameObject;
			LegacyLeftKey = null;
			NGUITools.SetDirty(this);
		}

		if (onRight == null && LegacyRightKey != null)
		{
			onRight = LegacyRightKey.gameObject;
			LegacyRightKey = null;
			NGUITools.SetDirty(this);
		}

		if (onUp == null && LegacyUpKey != null)
		{
			onUp = LegacyUpKey.gameObject;
			LegacyUpKey = null;
			NGUITools.SetDirty(this);
		}

		if (onDown == null && LegacyDownKey != null)
		{
			onDown = LegacyDownKey.gameObject;
			LegacyDownKey = null;
			NGUITools.SetDirty(this);
		}
	}

	protected override void OnEnable ()
	{
		// Upgrade runs before base setup, so the base OnEnable already sees the moved links.
		Upgrade();
		base.OnEnable();
	}
}
