/*
 * Shows one tier's pair of passive skill choices and reports which one the player clicks. Init
 * stores the group and callback, fills the title and both skill slots, tints the frame, then
 * applies tier and passive state. The click handlers pass the stored group back to that callback,
 * so Init must run before them.
 */
using UnityEngine;
public class TierOptionPanel : MonoBehaviour
{
	public UILabel titleLabel;
	public UISprite primaryBadge;
	public UISprite primaryIcon;
	public UILabel primaryLabel;
	public UISprite secondaryBadge;
	public UISprite secondaryIcon;
	public UILabel secondaryLabel;
	public UISprite frameTint;
	private GroupData groupData;
	private TierOptionPanel.SelectionCallback selectionCallback;
	public void SetPassive(int passiveIndex)
	{
		// Index 0 highlights the primary slot and greys the secondary, and index 1 does the
		// reverse. Any other value, such as -1, hides both badges and greys both labels.
		if (passiveIndex == 0)
		{
			this.primaryBadge.gameObject.SetActive(true);
			this.primaryLabel.color = Color.green;
			this.secondaryBadge.gameObject.SetActive(false);
			this.secondaryLabel.color = Color.gray;
		}
		else if (passiveIndex == 1)
		{
			this.primaryBadge.gameObject.SetActive(false);
			this.primaryLabel.color = Color.gray;
			this.secondaryBadge.gameObject.SetActive(true);
			this.secondaryLabel.color = Color.green;
		}
		else
		{
			this.primaryBadge.gameObject.SetActive(false);
			this.primaryLabel.color = Color.gray;
			this.secondaryBadge.gameObject.SetActive(false);
			this.secondaryLabel.color = Color.gray;
		}
	}
	public void Init(bool isActive, int passiveIndex, GroupData group, TierOptionPanel.SelectionCallback callback)
	{
		this.groupData = group;
		this.selectionCallback = callback;
		this.titleLabel.text = GameContext.GetLocalizeString("#CLASSPANEL_TIER") + " " + this.groupData.GroupId.ToString();
		// GroupId is one-based here, so GroupId 3 reads grade color 2. Skills needs at least two
		// entries.
		this.titleLabel.color = GameDataTables.Instance.GetGradeColor(this.groupData.GroupId - 1);
		this.primaryIcon.spriteName = this.groupData.Skills[0].SkillName;
		this.primaryLabel.text = GameContext.GetLocalizeString(this.groupData.Skills[0].IconPath);
		this.secondaryIcon.spriteName = this.groupData.Skills[1].SkillName;
		this.secondaryLabel.text = GameContext.GetLocalizeString(this.groupData.Skills[1].IconPath);
		if (isActive)
		{
			this.frameTint.color = new Color(1f, 0.5f, 0f);
		}
		else
		{
			this.frameTint.color = Color.white;
		}
		// This call keeps the title color set above when the tier is active, or replaces it with
		// gray when it is not.
		this.SetActiveTier(isActive);
		this.SetPassive(passiveIndex);
	}
	public void OnClickPassive0()
	{
		// Slot 0 always reports index 0, matching SetPassive's primary case.
		this.selectionCallback.Invoke(this.groupData, 0);
	}
	public void SetActiveTier(bool isActive)
	{
		// This reads groupData, so it needs a prior Init.
		if (isActive)
		{
			this.titleLabel.color = GameDataTables.Instance.GetGradeColor(this.groupData.GroupId - 1);
		}
		else
		{
			this.titleLabel.color = Color.gray;
		}
	}
	public void OnClickPassive1()
	{
		this.selectionCallback.Invoke(this.groupData, 1);
	}
	public delegate void SelectionCallback(GroupData group, int passiveIndex);
}
