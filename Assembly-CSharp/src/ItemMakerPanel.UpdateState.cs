/*
 * Refreshes the item maker panel's widgets from panelState, craftMode, selectedItem and
 * materialItem, checks a craft attempt's requirements, and sends the quenching request.
 * UpdateState first sets visibility for the panel state, then lets the craft mode switch override
 * text, positions and some of that visibility, and then fills the item and material slots.
 * OnClickTryBtn checks progress, selection, shards and herbs before a yes/no popup routes the
 * answer to OnAskResult. OnQuenching sends through SendQuenching and lowers the local ShardCount
 * by one only when the request was sent.
 */
using UnityEngine;

public partial class ItemMakerPanel : UiPanel
{
	/// <summary>
	/// Each call rewrites labels, but any widget a branch doesn't touch keeps what an earlier call
	/// left, so the result depends on the previous display as well as the current fields.
	/// </summary>
	void UpdateState()
	{
		// ShardCount is the count that OnClickTryBtn checks against each mode's cost. "#,0" adds
		// group separators, so 1500 shows as "1,500" in a culture that groups with commas.
		ExtraLabel.Text = GameContext.Options.ShardCount.ToString("#,0");

		// Only these three states are handled; any other value leaves panel visibility unchanged.
		switch (panelState)
		{
		case PanelState.Idle:
            {
				DescriptionLabel.gameObject.SetActive(true);
				LeftPanel.SetActive(true);
				LeftFrame.SetActive(true);
				ChestPanel.SetActive(false);
				LeftCheckBox.gameObject.SetActive(false);
				RightCheckBox.gameObject.SetActive(false);
				ActionButton.gameObject.SetActive(false);
				EmptyPanel.SetActive(false);
				ExtraPanelA.SetActive(false);

                KeyIcon.gameObject.SetActive(true);
                ExtraLabel.gameObject.SetActive(true);
                MessageLabel.gameObject.SetActive(true);

                break;
            }
		// Selected swaps the description and left panel for both checkboxes and the action button,
		// and leaves EmptyPanel and ExtraPanelA as they were.
		case PanelState.Selected:
            {
				DescriptionLabel.gameObject.SetActive(false);
				LeftPanel.SetActive(false);
				LeftFrame.SetActive(false);
				ChestPanel.SetActive(false);
				LeftCheckBox.gameObject.SetActive(true);
				RightCheckBox.gameObject.SetActive(true);
				ActionButton.gameObject.SetActive(true);

                KeyIcon.gameObject.SetActive(true);
                ExtraLabel.gameObject.SetActive(true);
                MessageLabel.gameObject.SetActive(true);

                break;
            }
		// Chest leaves MessageLabel, EmptyPanel and ExtraPanelA as the previous state set them.
		case PanelState.Chest:
            {
				DescriptionLabel.gameObject.SetActive(false);
				LeftPanel.SetActive(false);
				LeftFrame.SetActive(false);
				ChestPanel.SetActive(true);
				LeftCheckBox.gameObject.SetActive(false);
				RightCheckBox.gameObject.SetActive(false);
				ActionButton.gameObject.SetActive(true);

                KeyIcon.gameObject.SetActive(true);
                ExtraLabel.gameObject.SetActive(true);

                break;
            }
		}

		// This switch runs after the state switch so its SetActive calls win: Touch hides
		// LeftPanel, KeyIcon and ExtraLabel even though every state above turned KeyIcon and
		// ExtraLabel on.
		switch (craftMode)
		{
		case CraftMode.Revive:
            {
				ModeButtonGroup.gameObject.SetActive(true);
				TitleLabel.Text = GameContext.GetLocalizeString("#SUBTITLE_ITEMMAKER") + GameContext.GetLocalizeString("#SUBTITLE_ITEMREVIVE");
				MessageLabel.Text = "\"" + GameContext.GetLocalizeString("#ITEMMAKERPANEL_ITEMREVIVE_MSG") + "\"";
				// The selected item's own type picks the description. With no selection, the
				// inventory filter in currentCategory picks it instead. Weapons get the weapon
				// material text appended in both paths.
				if (selectedItem != null)
				{
					if (selectedItem.IsCostume() == true)
					{
						DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_ITEMREVIVE_COSTUME_DESC");
					}
                    else if (selectedItem.IsWeapon() == true)
                    {
                        DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_ITEMREVIVE_DESC");
                        DescriptionLabel.Text += GameContext.GetLocalizeString("#ITEMMAKERPANEL_WEAPONMATERIAL_DESC");
                    }
                    else
					{
						DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_ITEMREVIVE_DESC");
					}
				}
				else
				{
                    if (currentCategory == ItemInventory.ItemFilter.MIX_COSTUME)
						DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_ITEMREVIVE_COSTUME_DESC");
                    else if (currentCategory == ItemInventory.ItemFilter.MIX_WEAPON)
                    {
                        DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_ITEMREVIVE_DESC");
                        DescriptionLabel.Text += GameContext.GetLocalizeString("#ITEMMAKERPANEL_WEAPONMATERIAL_DESC");
                    }
                    else
						DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_ITEMREVIVE_DESC");
                }

                // These are the same figures OnClickTryBtn checks ShardCount against: 7 here, 3
                // for Alchemy, 1 for Quenching.
                CostLabel.Text = 7.ToString("#,0");
				CostLabel2.Text = 1500.ToString("#,0");
				// Frame position and badge go together: x -55 with BonusBadge shown, x 0 with it
				// hidden. With no selection, Revive uses the weapon layout.
				if (selectedItem != null)
				{
					if (selectedItem.IsWeapon() == true)
					{
						ItemFrame.transform.localPosition = new Vector3(-55f, 79f, 0f);
						BonusBadge.SetActive(true);
					}
					else
					{
						ItemFrame.transform.localPosition = new Vector3(0f, 79f, 0f);
						BonusBadge.SetActive(false);
					}
				}
				else
				{
					ItemFrame.transform.localPosition = new Vector3(-55f, 79f, 0f);
					BonusBadge.SetActive(true);
				}
				// Touch moves LeftFrame to centerPosition, so the other modes put it back at
				// rightPosition every time.
				LeftPanel.transform.localPosition = leftPosition;
				LeftFrame.transform.localPosition = rightPosition;
				break;
			}
		case CraftMode.Alchemy:
			{
				ModeButtonGroup.gameObject.SetActive(false);
				TitleLabel.Text = GameContext.GetLocalizeString("#SUBTITLE_ITEMMAKER") + GameContext.GetLocalizeString("#SUBTITLE_ALCHEMY");
				MessageLabel.Text = "\"" + GameContext.GetLocalizeString("#ITEMMAKERPANEL_ALCHEMY_MSG") + "\"";
				DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_ALCHEMY_DESC");
				CostLabel.Text = 3.ToString("#,0");
				CostLabel2.Text = 500.ToString("#,0");
				ItemFrame.transform.localPosition = new Vector3(0f, 79f, 0f);
				BonusBadge.SetActive(false);
				LeftPanel.transform.localPosition = leftPosition;
				LeftFrame.transform.localPosition = rightPosition;
				break;
			}
		case CraftMode.Quenching:
			{
				ModeButtonGroup.gameObject.SetActive(false);
                TitleLabel.Text = GameContext.GetLocalizeString("#SUBTITLE_ITEMMAKER") + GameContext.GetLocalizeString("#SUBTITLE_QUENCHING");
				// Unlike the other modes, this message is not wrapped in quotes.
				MessageLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_QUENCHING_MSG");
				DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_QUENCHING_DESC");
				CostLabel.Text = 1.ToString("#,0");
				CostLabel2.Text = 1.ToString("#,0");
				ItemFrame.transform.localPosition = new Vector3(-55f, 79f, 0f);
				BonusBadge.SetActive(true);
				LeftPanel.transform.localPosition = leftPosition;
				LeftFrame.transform.localPosition = rightPosition;
				break;
			}
		case CraftMode.Touch:
			{
				ModeButtonGroup.gameObject.SetActive(false);
                TitleLabel.Text = GameContext.GetLocalizeString("#SUBTITLE_ITEMMAKER") + GameContext.GetLocalizeString("#SUBTITLE_LEGENDATTR");
                MessageLabel.Text = "\"" + GameContext.GetLocalizeString("#ITEMMAKERPANEL_LEGENDATTR_MSG") + "\"";
				DescriptionLabel.Text = GameContext.GetLocalizeString("#ITEMMAKERPANEL_LEGENDATTR_DESC");
				// Touch sets only CostLabel2, so CostLabel keeps the text from whichever mode last
				// ran.
				CostLabel2.Text = 100.ToString("#,0");
				ItemFrame.transform.localPosition = new Vector3(-55f, 79f, 0f);
				BonusBadge.SetActive(true);
				LeftFrame.transform.localPosition = centerPosition;
				LeftPanel.SetActive(false);
				KeyIcon.gameObject.SetActive(false);
				ExtraLabel.gameObject.SetActive(false);
				break;
			}
		}

		// The early returns below end UpdateState before the material section, so material widgets
		// keep their previous look when the item is not in the inventory.
		if (selectedItem != null)
		{
			ItemInventory.EquipmentItem equipment = (ItemInventory.EquipmentItem)selectedItem;
			if (equipment == null)
			{
				return;
			}

			if (ItemInventory.Instance.HasItem(selectedItem) == false)
			{
				return;
			}

			// Both widgets are turned on only after the inventory check passes; on an early return
			// they stay as the last call set them.
			ItemIcon.gameObject.SetActive(true);
			ItemNameLabel.gameObject.SetActive(true);

			ItemIcon.SpriteName = equipment.Info.IconName;
			ItemIcon.Color = equipment.GetIconColor();
			GradeLabel.Color = GameDataTables.Instance.GetGradeColor(equipment.Grade);
			ItemNameLabel.Text = equipment.GetMainThumbnailWithBBCode();
		}
		else
		{
			ItemIcon.gameObject.SetActive(false);
			ItemNameLabel.gameObject.SetActive(false);
		}

		// Touch always shows the material slot, even when no material is chosen. The other modes
		// show it only for a material held in the inventory.
		if (craftMode == CraftMode.Touch)
		{
			MaterialIcon.gameObject.SetActive(true);
			MaterialCountLabel.gameObject.SetActive(true);

			if (materialItem != null)
			{
				ItemInventory.MaterialItem material = (ItemInventory.MaterialItem)materialItem;
				if (material == null)
				{
					return;
				}

				if (ItemInventory.Instance.HasMaterial(materialItem) == false)
				{
					return;
				}

				MaterialIcon.SpriteName = material.Definition.IconName;
				MaterialIcon.Color = material.GetIconColor();
				// In Touch the frame color comes from the material definition's Count used as a
				// grade, while the other modes always use grade 0.
				MaterialGradeFrame.Color = GameDataTables.Instance.GetGradeColor(material.Definition.Count);
				MaterialCountLabel.Text = material.Durability.ToString("#,0");
				// A Durability of 50 or more turns the count green and anything below turns it
				// red; for example, 49 is red and 50 is green.
				if (50 <= material.Durability)
					MaterialCountLabel.Color = Color.green;
				else
					MaterialCountLabel.Color = Color.red;
			}
			else
			{
				// With no material chosen, the slot shows a fixed sprite, the grade 4 frame color
				// and a red 0.
				MaterialIcon.SpriteName = "material_900009";
				MaterialGradeFrame.Color = GameDataTables.Instance.GetGradeColor(4);
				MaterialCountLabel.Text = "0";
				MaterialCountLabel.Color = Color.red;
			}
		}
		else if (materialItem != null)
		{
			// As in the item section, a failed check returns before the slot is shown, so the slot
			// keeps its earlier visibility.
			ItemInventory.MaterialItem material = (ItemInventory.MaterialItem)materialItem;
			if (material == null)
			{
				return;
			}

			if (ItemInventory.Instance.HasMaterial(materialItem) == false)
			{
				return;
			}

			MaterialIcon.gameObject.SetActive(true);
			MaterialCountLabel.gameObject.SetActive(true);

			MaterialIcon.SpriteName = material.Definition.IconName;
			MaterialIcon.Color = material.GetIconColor();
			// Outside Touch the label holds the material's BBCode name rather than a durability
			// count.
			MaterialGradeFrame.Color = GameDataTables.Instance.GetGradeColor(0);
			MaterialCountLabel.Text = material.GetMainThumbnailWithBBCode();
		}
		else
		{
			MaterialIcon.gameObject.SetActive(false);
			MaterialCountLabel.gameObject.SetActive(false);
		}
	}

	void OpenChest()
	{
		// StopChest runs before the pose is set so nothing it stops can move the chest afterwards.
		StopChest();

		// This sets a fixed open pose: shifted to x -35 and tilted 22 degrees about z.
		ChestBaseRenderer.transform.localPosition = new Vector3(-35f, 0f, 0f);
		ChestBaseRenderer.transform.localEulerAngles = new Vector3(0f, 0f, 22f);
	}

	public void OnClickTryBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Both thresholds must be met. RewardStage 150 with ChatLevel 50 is still refused, because
        // 50 < 51.
        if (GameContext.Options.RewardStage < 140 || GameContext.Options.ChatLevel < 51)
        {
            MessagePopup.SimpleMsg("#MSG_ITEMUPGRADE_DUNGEONLEVEL", true);
            return;
        }

        // With no item selected, the click only plays the sound and shows no message.
        if (selectedItem == null)
            return;


        // Each mode needs its own shard minimum; for example, 2 shards pass Quenching but fail
        // Alchemy, which needs 3.
        if (craftMode == CraftMode.Revive)
        {
            if (GameContext.Options.ShardCount < 7)
            {
                MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
                return;
            }
        }
        else if (craftMode == CraftMode.Alchemy)
        {
            if (GameContext.Options.ShardCount < 3)
            {
                MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
                return;
            }
        }
        else if (craftMode == CraftMode.Quenching)
        {
            if (GameContext.Options.ShardCount < 1)
            {
                MessagePopup.SimpleMsg("#MSG_CHECK_SHARD", true);
                return;
            }
        }
        else
        {
            // Any mode not listed, including Touch, ends here with the generic error and no
            // confirmation.
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return;
        }

        // Every mode that gets this far also needs HerbCount of at least 1.
        if (GameContext.Options.HerbCount < 1)
        {
            MessagePopup.SimpleMsg("#MSG_CHECK_HERB", true);
            return;
        }

		// Nothing is spent here; the craft proceeds only through OnAskResult after the player
		// answers the confirmation.
		MessagePopup.SimpleYesNoMsg("#MSG_ASK_ITEMMAKER", new MessagePopup.ChoiceCallback(OnAskResult));
	}

    void OnQuenching()
    {
        // The shard is taken only when SendQuenching returns true. EVENT_UpdateMoney fires either
        // way, so listeners refresh even when nothing was sent.
        if (SendQuenching(2))
            GameContext.Options.ShardCount -= 1;
        EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
    }

    // Quenching re-rolls only the main attribute at the item's own grade. It travels as an
    // ItemRevive request; OnItemReviveResult hands the answer on as EVENT_QuenchingResult.
    bool SendQuenching(int costType)
    {
        // A random item with the same Index and Grade supplies the new main attribute. If none
        // comes back, an error popup is shown and nothing is sent.
        ItemInventory.Item rolled = ItemInventory.Instance.GetRandomItemByIndex(selectedItem.Index, selectedItem.Grade);
        if (rolled == null)
        {
            MessagePopup.SimpleMsg("#MSG_ERROR", true);
            return false;
        }
        MessageDef.Send_Msg_C_ItemRevive msg = new MessageDef.Send_Msg_C_ItemRevive();
        // OnQuenching passes 2 as the cost type.
        msg.cost_type = costType;
        // The balances go out before OnQuenching lowers ShardCount, so shard carries the count
        // from before this attempt.
        msg.gem = GameContext.Options.GemBalance;
        msg.herb = GameContext.Options.HerbCount;
        msg.shard = GameContext.Options.ShardCount;
        msg.item_id = selectedItem.Key;
        msg.index = selectedItem.Index;
        msg.grade = (int)selectedItem.Grade;
        msg.main_attr = rolled.GetMainAttrBinary();
        msg.main_attr_type = rolled.GetMainAttrType();
        msg.main_attr_value = rolled.GetMainAttrValue();
        // attr and legend_attr equal their cur_ values, so the request asks to change only the
        // main attribute fields.
        msg.attr = msg.cur_attr = selectedItem.GetAttrBinary();
        msg.legend_attr = msg.cur_legend_attr = selectedItem.GetLegendAttrBinary();
        msg.cur_main_attr = selectedItem.GetMainAttrBinary();
        msg.cur_main_attr_type = selectedItem.GetMainAttrType();
        msg.cur_main_attr_value = selectedItem.GetMainAttrValue();
        GameContext.LoginNetwork.Send(msg);
        return true;
    }
}
