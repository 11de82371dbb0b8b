/*
 * Configures a crafting panel for one action mode and refreshes its counts and state view. Init
 * clears the selected materials and hides the optional roots and buttons, then one branch per mode
 * sets the title, description, cost icon and colour, confirm-button position and target slot, and
 * finally calls UpdateState. UpdateState writes the held count of the chosen material to
 * CountLabel and runs the handler in stateHandlers that matches currentState. OnEnable subscribes
 * to the making-result and auto-making events and clears isBusy. OnProgressPlaying switches the
 * panel into its playing look, and the sacrifice-stone click check decides whether the CoPlaying
 * coroutine may start.
 */
using UnityEngine;

public partial class MakingPanel : MonoBehaviour
{
	/// <summary>
	/// Rebuilds the panel for the given mode. Only the TestWeapon, TestCostume and TestHealBelt2
	/// branches read itemId, so every other mode ignores it. A mode that matches no branch gets
	/// only the resets below and the closing UpdateState call.
	/// </summary>
	public void Init(global::ActionLabel.ActionMode mode, int itemId = 0)
	{
		this.makingMode = mode;
		// The material ids and the counter are cleared first, so UpdateState at the end shows a
		// count only if a branch sets an id again. EventSkull does this directly with materialId.
		this.materialId = 0;
		this.SelectedMaterialId = 0;
		this.secondaryMaterialId = 0;
		this.materialCounter.Value = 0;
		// This is the default key. FUNC_EVENTBELT2 and every belt-making branch (FUNC_GEMPARTS
		// through FUNC_PSYCHOEGG) replace it with "#MAKINGPANEL_BELTMAKINGLEVEL".
		this.LocalizeKey = "#MAKINGPANEL_SELECTITEM";
		this.MaterialRoot.SetActive(false);
		this.ItemRoot.SetActive(false);
		// Both extra buttons start hidden. Only MAT_SACRIFICESTONE, MAT_MAGICDAMAGE and
		// MAT_PHYSICALDAMAGE show them again, and OnProgressPlaying hides them once more.
		this.ButtonC.SetActive(false);
		this.ButtonD.SetActive(false);
		this.SetCallback();
		// The modes are tested in order and at most one branch runs. Init never resets the icon
		// atlas or the active state of ActionLabel, CountLabel, selectedIcon and BonusText up
		// front, so a branch that leaves them alone keeps whatever the previous Init left behind.
		if (this.makingMode == global::ActionLabel.ActionMode.MAT_SACRIFICESTONE)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.ButtonC.SetActive(true);
			this.ButtonD.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			// Most branches put the confirm object at the same centred spot. EventSkull is the one
			// branch that moves it sideways.
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			// This call uses the overload that takes a string. The event, test and belt-making
			// branches use the overload that takes a bool.
			this.SetTargetSlotItem(900004, "0");
			this.SetHelpItem(900004, Color.white);
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_ATTRSACRIFICE");
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_ATTRSACRIFICE_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.MAT_WEAPONTOMATERIAL)
		{
			// Unlike MAT_SACRIFICESTONE, this branch does not set ActionLabel, CountLabel or
			// selectedIcon active. Their visibility therefore carries over from the earlier Init
			// call. The target slot is emptied rather than preset.
			this.ChangeCurIconAtlas(true);
			this.CountLabel.color = Color.white;
			this.BonusText.gameObject.SetActive(false);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_WEAPONTOMATERIAL");
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.DescriptionLabel.text = string.Empty;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.EmptyTargetSlot();
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_EVENTBELT)
		{
			this.BonusText.gameObject.SetActive(true);
			this.TitleLabel.color = Color.white;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTBELT");
			this.CostIcon.spriteName = "gem";
			this.CostLabel.color = GameDataTables.BlueColor;
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTBELT_DESC");
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.EmptyTargetSlot();
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.EventSkull)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			// Only this branch sets materialId inside Init, so the closing UpdateState shows the
			// held count of this material in CountLabel.
			this.materialId = 900013;
			this.selectedIcon.spriteName = "material_900013";
			this.gradeIcon.color = GameDataTables.Instance.GetGradeColor(4);
			this.ActionLabel.spriteName = "material_900013";
			this.CountLabel.color = Color.white;
			this.BonusText.text = "0";
			this.TitleLabel.color = GameDataTables.PinkColor;
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_900013");
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			// The confirm object moves to x=130 and AutoMakingObject moves to x=-130, so the two
			// controls sit side by side on the same row.
			this.ConfirmObject.transform.localPosition = new Vector3(130f, -237f, 0f);
			// The second cost display (ExtraText and AmountLabel) takes the gem sprite and blue
			// colour. The main cost stays gold.
			this.ExtraText.spriteName = "gem";
			this.AmountLabel.color = GameDataTables.BlueColor;
			this.AutoMakingObject.transform.localPosition = new Vector3(-130f, -237f, 0f);
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTSKULL_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.EventCostume)
		{
			this.ChangeCurIconAtlas(false);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.ActionLabel.spriteName = "legend_shard";
			this.CountLabel.color = GameDataTables.OrangeColor;
			this.SetTargetSlotItem(800030, false);
			this.TitleLabel.color = Color.white;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTCOSTUME");
			this.CostIcon.spriteName = "legend_shard";
			this.CostLabel.color = GameDataTables.OrangeColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTCOSTUME_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.EventSet)
		{
			// EventSet hides the count widgets and does not call SetTargetSlotItem or
			// ChangeCurIconAtlas. The slot and atlas stay as the previous Init left them.
			this.ActionLabel.gameObject.SetActive(false);
			this.CountLabel.gameObject.SetActive(false);
			this.selectedIcon.gameObject.SetActive(false);
			this.TitleLabel.color = Color.white;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTSET");
			this.CostIcon.spriteName = "gem";
			this.CostLabel.color = GameDataTables.BlueColor;
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTSET_DESC");
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_SPECIALWEAPON)
		{
			this.ChangeCurIconAtlas(false);
			this.ActionLabel.gameObject.SetActive(false);
			this.CountLabel.gameObject.SetActive(false);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.ActionLabel.spriteName = "legend_shard";
			this.CountLabel.color = GameDataTables.OrangeColor;
			this.SetTargetSlotItem(10018, false);
			this.TitleLabel.color = Color.white;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_WEAPON_10018");
			this.CostIcon.spriteName = "legend_shard";
			this.CostLabel.color = GameDataTables.OrangeColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_WEAPON_10018_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.EventSpecialNumber)
		{
			this.ChangeCurIconAtlas(true);
			this.CountLabel.color = Color.white;
			this.BonusText.gameObject.SetActive(false);
			this.TitleLabel.color = Color.white;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTSPECIALNUMBER");
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.DescriptionLabel.text = string.Empty;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.EmptyTargetSlot();
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_EVENTBELT2)
		{
			// This branch uses the belt-making key but sets its own labels instead of calling
			// SetDefaultUIBeltMaking.
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.ChangeCurIconAtlas(false);
			this.ActionLabel.gameObject.SetActive(false);
			this.CountLabel.gameObject.SetActive(false);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.SetTargetSlotItem(450009, false);
			this.TitleLabel.color = Color.white;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTHALLOWEENBELT");
			this.CostIcon.spriteName = "legend_shard";
			this.CostLabel.color = GameDataTables.OrangeColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTHALLOWEENBELT_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_EVENTHALLOWEENCOSTUME)
		{
			this.ChangeCurIconAtlas(false);
			this.ActionLabel.gameObject.SetActive(false);
			this.CountLabel.gameObject.SetActive(false);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.SetTargetSlotItem(800032, false);
			this.TitleLabel.color = Color.white;
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTHALLOWEENCOSTUME");
			this.CostIcon.spriteName = "gem";
			this.CostLabel.color = GameDataTables.BlueColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_EVENTHALLOWEENCOSTUME_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.MAT_MAGICDEFENCE)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "legend_shard";
			this.CostLabel.color = GameDataTables.OrangeColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.SetTargetSlotItem(900007, "0");
			this.SetHelpItem(900007, Color.white);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_900007");
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_LESSERBELTPIECE_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.MAT_PHYSICALDEFENCE)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "legend_shard";
			this.CostLabel.color = GameDataTables.OrangeColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.SetTargetSlotItem(900008, "0");
			this.SetHelpItem(900008, Color.white);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_900008");
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_GREATERBELTPIECE_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.MAT_WEAPONMATERIALTOSACRIFICESTONE)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.SetTargetSlotItem(900004, "0");
			this.SetHelpItem(900004, Color.white);
			this.TitleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_WEAPONMATERIALTOSACRIFICESTONE");
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_WEAPONMATERIALTOSACRIFICESTONE_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.MAT_MAGICDAMAGE)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.ButtonC.SetActive(true);
			this.ButtonD.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.SetTargetSlotItem(900011, "0");
			this.SetHelpItem(900011, Color.white);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_900011");
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_ATTRSACRIFICE_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.MAT_PHYSICALDAMAGE)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.ButtonC.SetActive(true);
			this.ButtonD.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			this.SetTargetSlotItem(900010, "0");
			this.SetHelpItem(900010, Color.white);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_900010");
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_ATTRSACRIFICE_DESC");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_GEMPARTS)
		{
			// Each belt-making branch follows the same four steps with a different item id: set
			// the key, apply the shared defaults, set the target slot, then set the title from
			// that item's name key.
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450002, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450002");
			// The title is set just before this line because the description embeds
			// TitleLabel.text. The title is wrapped in NGUI colour markup, so "[ffb400]Name[-]"
			// shows only the name in that colour inside the localized format string.
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_QUIVER)
		{
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450003, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450003");
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_BELT)
		{
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450004, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450004");
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_PENDANT)
		{
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450005, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450005");
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_MANTLE)
		{
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450006, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450006");
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_RING)
		{
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450007, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450007");
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_AMULET)
		{
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450008, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450008");
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.FUNC_PSYCHOEGG)
		{
			this.LocalizeKey = "#MAKINGPANEL_BELTMAKINGLEVEL";
			this.SetDefaultUIBeltMaking();
			this.SetTargetSlotItem(450010, false);
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_450010");
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_BELTMAKING_DESC"), "[ffb400]" + this.TitleLabel.text + "[-]");
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.TestHealBelt)
		{
			this.ActionLabel.gameObject.SetActive(false);
			this.CountLabel.gameObject.SetActive(false);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			// This branch never sets the title itself. The description below therefore embeds
			// whatever TitleLabel.text holds after this SetTargetSlotItem call.
			this.SetTargetSlotItem(459999, true);
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_HEALBELT_TESTA_DESC"), this.TitleLabel.text);
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.TestWeapon)
		{
			this.ActionLabel.gameObject.SetActive(false);
			this.CountLabel.gameObject.SetActive(false);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			// The target item is whatever the caller passes. With the default itemId of 0, the
			// slot is given id 0.
			this.SetTargetSlotItem(itemId, true);
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_WEAPON_TESTA_DESC"), this.TitleLabel.text);
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.TestCostume)
		{
			this.ChangeCurIconAtlas(false);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.ActionLabel.spriteName = "legend_shard";
			this.CountLabel.color = GameDataTables.OrangeColor;
			// TestCostume shares EventCostume's shard icon and orange colours but uses a pink
			// title.
			this.TitleLabel.color = GameDataTables.PinkColor;
			this.CostIcon.spriteName = "legend_shard";
			this.CostLabel.color = GameDataTables.OrangeColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			// The target comes from the itemId argument, the same as TestWeapon.
			this.SetTargetSlotItem(itemId, true);
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_EVENTCOSTUME1_DESC"), this.TitleLabel.text);
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.TestHealBelt2)
		{
			this.ActionLabel.gameObject.SetActive(false);
			this.CountLabel.gameObject.SetActive(false);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "gold";
			this.CostLabel.color = GameDataTables.GoldColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			// The target comes from the itemId argument, the same as TestWeapon.
			this.SetTargetSlotItem(itemId, true);
			this.DescriptionLabel.text = string.Format(GameContext.GetLocalizeString("#MAKINGPANEL_HEALBELT_TESTA_DESC"), this.TitleLabel.text);
		}
		else if (this.makingMode == global::ActionLabel.ActionMode.MAT_SPEED)
		{
			this.ChangeCurIconAtlas(true);
			this.ActionLabel.gameObject.SetActive(true);
			this.CountLabel.gameObject.SetActive(true);
			this.selectedIcon.gameObject.SetActive(true);
			this.BonusText.gameObject.SetActive(true);
			this.ActionLabel.spriteName = "legend_shard";
			this.CountLabel.color = GameDataTables.OrangeColor;
			this.TitleLabel.color = GameDataTables.TanColor;
			this.CostIcon.spriteName = "legend_shard";
			this.CostLabel.color = GameDataTables.OrangeColor;
			this.ConfirmObject.transform.localPosition = new Vector3(0f, -237f, 0f);
			// MAT_SPEED uses the string overload like the other MAT_ branches but makes no
			// SetHelpItem call.
			this.SetTargetSlotItem(900009, "0");
			this.TitleLabel.text = GameContext.GetLocalizeString("#ITEMNAME_900009");
			this.DescriptionLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_HEROTOKENTOITEMDUST_DESC");
		}
		// This runs after every branch, so the count label and state handler reflect the ids the
		// branch just set.
		this.UpdateState();
	}

	/// <summary>
	/// Switches the panel to its in-progress look: it shows the effect root, starts the title's
	/// scale tween and hides the extra slot, idle object and side buttons. titleLabel is a separate
	/// field from TitleLabel.
	/// </summary>
	private void OnProgressPlaying()
	{
		this.EffectRoot.SetActive(true);
		this.titleLabel.GetComponent<TweenScale>().enabled = true;
		// The UILocalize key is set along with the text. Without it, a later localization refresh
		// would put back the old title over "#MAKINGPANEL_PLAYING".
		this.titleLabel.GetComponent<UILocalize>().key = "#MAKINGPANEL_PLAYING";
		this.titleLabel.text = GameContext.GetLocalizeString("#MAKINGPANEL_PLAYING");
		this.ExtraSlotRoot.SetActive(false);
		this.IdleObjectB.SetActive(false);
		this.ButtonC.SetActive(false);
		this.ButtonD.SetActive(false);
	}

	private void OnEnable()
	{
		// Listeners are added on every enable. Both result events go to OnMakeMaterialResult, so
		// material and set-item results share one handler.
		EventDispatcher.Instance.AddListener("EVENT_MakeMaterialResult", new ValueCallback<object>(this.OnMakeMaterialResult));
		EventDispatcher.Instance.AddListener("EVENT_MakeSetItemResult", new ValueCallback<object>(this.OnMakeMaterialResult));
		EventDispatcher.Instance.AddListener("EVENT_AutoMaking", new ValueCallback<object>(this.OnAutoMaking));
		// isBusy is cleared on each enable, so a panel that was disabled mid-action comes back
		// able to accept input.
		this.isBusy = false;
	}

	private void OnNothing()
	{
	}

	/// <summary>
	/// Refreshes CountLabel from the inventory, then runs the handler for the current state. The
	/// "#,0" format adds group separators, so 12345 reads "12,345" under an English culture.
	/// </summary>
	public void UpdateState()
	{
		if (this.materialId != 0)
		{
			this.CountLabel.text = ItemInventory.Instance.GetMaterialCnt(this.materialId).ToString("#,0");
		}
		// If both ids are non-zero, this second write wins and CountLabel shows the secondary
		// material's count.
		if (this.secondaryMaterialId != 0)
		{
			this.CountLabel.text = ItemInventory.Instance.GetMaterialCnt(this.secondaryMaterialId).ToString("#,0");
		}
		// Only states 0 to 3 index stateHandlers. Any other value skips the handler call instead
		// of indexing out of range.
		if (0 <= (int)this.currentState && (int)this.currentState < 4)
		{
			this.stateHandlers[(int)this.currentState].Invoke();
		}
	}

	/// <summary>
	/// Returns true only after starting CoPlaying. All three failure paths return false without
	/// starting it, and only the limit check shows a message.
	/// </summary>
	private bool _OnClickWeaponMaterialToSacrificeStoneBtn()
	{
		int getSacrificeCnt = this.GetSacrificeCnt();
		if (getSacrificeCnt <= 0)
		{
			return false;
		}
		// Together with the check above, this accepts only counts from 1 to 10. Zero, negative
		// values and 11 or more are refused silently.
		if (10 < getSacrificeCnt)
		{
			return false;
		}
		int num = ItemInventory.Instance.GetMaterialCnt(this.SelectedMaterialId);
		// The check uses the held count of SelectedMaterialId plus PieceCost.Value. For example,
		// 99,999,950 held plus 100 gives 100,000,050, which is refused.
		num += this.PieceCost.Value;
		int num2 = 100000000;
		// The comparison is strict, so a sum of exactly 100,000,000 still passes.
		if (num2 < num)
		{
			EventDispatcher.Instance.FireEvent(true, "EVENT_AddCenterMsg", "#MSG_MATERIAL_LIMIT");
			return false;
		}
		// The coroutine is started by name with the single argument false, so CoPlaying must take
		// exactly one parameter.
		base.StartCoroutine("CoPlaying", false);
		return true;
	}
}
