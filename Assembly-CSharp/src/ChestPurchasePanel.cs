/*
 * Holds the panel's widget references and the selected offer, plus the pre-checks and answer
 * callbacks for several purchase kinds. A pre-check tests the balance, materials, ticket or
 * inventory space, then opens a yes/no or cost popup. The callback it passes acts only when the
 * answer is 1. OnAskResult asks the server for a gem purchase with the offer's Capacity as sku.
 * OnAskResultChestHero spends materials locally, opens a random hero box and reports the result to
 * the server.
 */
using UnityEngine;

public partial class ChestPurchasePanel : MonoBehaviour
{
	public UILabel TitleLabel;
	public UISprite IconSprite;
	public UILabel priceLabel;
	public GameObject ClaimableObject;
	public UISprite IconAtlas;
	public UILabel descriptionLabel;
	public UILabel CooldownLabel;
	public GameObject InfoObject;
	public UILabel CountLabel;

	/// <summary>
	/// The selected offer. Its fields are read as codes: Capacity is the product code, Iron the
	/// price, and for material chests Stone and Iron are passed as the material id and amount. Most
	/// methods here read it without a null check.
	/// </summary>
	private ResourceData currentItem;
	/// <summary>
	/// The last item produced by a box or reward. OnAskResultChestHero reads it again after it is
	/// set, to fill the equipment info in the request.
	/// </summary>
	private ItemInventory.Item openedItem;

	private void OnAskResult(int result)
	{
		// Any answer other than 1 sends nothing. The loading panel is shown before the request
		// goes out.
		if (result == 1)
		{
			UiPanel.Show("LoadingPanel");
			MessageDef.Send_Msg_C_PurchaseGem request = new MessageDef.Send_Msg_C_PurchaseGem();
			request.sku = currentItem.Capacity;
			request.signature = string.Empty;
			request.receipt = string.Empty;
			request.msg_id = GameConstants.LastTimestamp;
			GameContext.LoginNetwork.Send(request);
		}
	}

	private void OnPurchaseGemToHerb()
	{
		if (GameContext.Options.GemBalance < currentItem.Iron)
		{
			MessagePopup.SimpleMsg("#MSG_CHECK_GEM", true);
			return;
		}
		MessagePopup.AskCostMsg("#MSG_ASK_GEMTOHERB", currentItem.Iron, 0, new MessagePopup.ChoiceCallback(OnAskGemToHerbResult));
	}

	public void OnPurchaseTicketSpeedUp()
	{
		// If the ticket is already owned, the method returns without a message.
		if (GameContext.Options.HasTicket(1))
		{
			return;
		}
		MonetizationManager.Instance.Purchase(currentItem.Description);
	}

	private void OnChestEventTrophyBox()
	{
		// Materials are checked before inventory space, so a player short on both sees only the
		// material message.
		if (!ItemInventory.Instance.CheckMaterial(currentItem.Stone, currentItem.Iron))
		{
			MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
			return;
		}
		if (ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_PURCHASE_ITEM"), GameContext.GetLocalizeString(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskResultEventTrophyBox));
	}

	private void OnAskResultChestHero(int result)
	{
		if (result == 1)
		{
			UiPanel.Show("LoadingPanel");
			// Materials are spent and money displays refreshed before the box result is drawn and
			// before the request is sent.
			ItemInventory.Instance.SubtractMaterial(currentItem.Stone, currentItem.Iron);
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			WaveEntry boxResult = GameDataTables.Instance.GetRandomBoxResult(currentItem.Capacity);
			if (boxResult == null)
			{
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
			openedItem = ItemInventory.Instance.OpenHeroBox(boxResult);
			if (openedItem == null)
			{
				MessagePopup.SimpleMsg("#MSG_ERROR", true);
				return;
			}
			UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_Costume_RandomHero, ChestPanel.OpenMode.Single, openedItem);
			MessageDef.Send_Msg_C_PurchaseByMaterial request = new MessageDef.Send_Msg_C_PurchaseByMaterial();
			request.event_shop_index = currentItem.Wood;
			request.random_package_index = boxResult.SpawnId;
			// Equipment info is attached only when Delay is 2. Otherwise the request carries only
			// the shop index and the package index.
			if (boxResult.Delay == 2)
			{
				request.item = new MessageDef.Default_EquipmentInfo();
				request.item.index = openedItem.Index;
				request.item.grade = (int)openedItem.Grade;
				request.item.main_attr = openedItem.GetMainAttrBinary();
				request.item.attr = openedItem.GetAttrBinary();
				request.item.legend_attr = openedItem.GetLegendAttrBinary();
				request.item.main_attr_type = openedItem.GetMainAttrType();
				request.item.main_attr_value = openedItem.GetMainAttrValue();
			}
			GameContext.LoginNetwork.Send(request);
		}
	}

	private void OnPurchaseTicketNoadsBuff()
	{
		if (GameContext.Options.HasTicket(2))
		{
			return;
		}
		MonetizationManager.Instance.Purchase(currentItem.Description);
	}

	public void OnClick()
	{
		// With an empty Category a click does nothing, not even the sound.
		if (0 < currentItem.Category.Length)
		{
			SoundManager.Instance.PlaySND("ButtonClick", 0f);
			UiPanel.Show("TipMsgPanel", 1, currentItem, null);
		}
	}

	private void OnChestHalloween()
	{
		if (!ItemInventory.Instance.CheckMaterial(currentItem.Stone, currentItem.Iron))
		{
			MessagePopup.SimpleMsg("#MSG_ASK_CHECK_MATERIAL", true);
			return;
		}
		if (ItemInventory.Instance.IsFull())
		{
			MessagePopup.SimpleMsg("#MSG_INVENTORY_IS_FULL", true);
			return;
		}
		MessagePopup.SimpleYesNoMsgWithoutLocalize(string.Format(GameContext.GetLocalizeString("#MSG_ASK_PURCHASE_ITEM"), GameContext.GetLocalizeString(currentItem.Key)), new MessagePopup.ChoiceCallback(OnAskResultChestHalloween));
	}

	private void OnAskGetItemsByKeyResult(int result)
	{
		if (result == 1)
		{
			// The key balance was checked in OnGetItemsByKey before the question was asked, so
			// this callback subtracts without checking again.
			GameContext.Options.KeyCount -= currentItem.Iron;
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			UiPanel.Show("RandomItemPanel", ItemSlot.SlotKind.RBT_KEY_RANDOM, ChestPanel.OpenMode.Repeat, null);
		}
	}
}
