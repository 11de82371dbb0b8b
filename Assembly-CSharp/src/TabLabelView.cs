using UnityEngine;

/// Tab button of the collection panel; a tap selects its tab on the panel.
public class TabLabelView : MonoBehaviour
{
	public enum TabIndex
	{
		WeaponA, WeaponB, WeaponC, SubWeapon, ElementA, ElementB, ElementC, ElementD, ElementE,
		Resistance, Costume, Special, Skill, Max
	}

	private CollectionPanel panel;
	private TabIndex tab;

	public TabIndex Tab { get { return tab; } }

	public void Init(CollectionPanel owner, TabIndex index)
	{
		panel = owner;
		tab = index;
	}

	public void OnClick()
	{
		if (panel != null)
			panel.OnClickTab(tab);
	}
}
