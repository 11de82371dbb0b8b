/*
 * Runs a bulk-sell panel where the player picks item categories and grades, sees a preview of the
 * total price, and sells every matching item after confirming. Each time the panel is enabled it
 * loads nine selection flags from GameContext.Options. Every toggle handler flips one flag and
 * calls UpdateState, which recolours the check sprites and asks ItemInventory for a new price.
 * Confirming calls ItemInventory.SellItems, sends a sell message, credits the coins, fires refresh
 * events and hides the panel. The flags are written back to Options whenever the panel closes
 * through either path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MessageDef;

public class SellPanel : MonoBehaviour
{
	public UILabel PriceText;
	public GameObject PriceRoot;
	public UISprite WeaponCheck;
	public UISprite SubCheck;
	public UISprite ProtectiveGearCheck;
	public UISprite AccessoryCheck;
	public UISprite NormalCheck;
	public UISprite MagicCheck;
	public UISprite RareCheck;
	public UISprite AncientCheck;
	public UISprite LegendCheck;
	/// <summary>
	/// Category flags map to SellCategoryFlags indices 0 to 3, and grade flags map to
	/// SellGradeFlags indices 0 to 4, in declaration order. OnEnable and SaveSellFlag must keep the
	/// same mapping.
	/// </summary>
	private bool bIsSelWeapon = false;
	private bool bIsSelSub = false;
	private bool bIsSelProtectiveGear = false;
	private bool bIsSelAccessory = false;
	private bool bIsSelNormal = false;
	private bool bIsSelMagic = false;
	private bool bIsSelRare = false;
	private bool bIsSelAncient = false;
	private bool bIsSelLegend = false;
	/// <summary>
	/// Holds the previewed price while the panel is open, then the gold actually earned once a sale
	/// completes.
	/// </summary>
	private ProtectedInt tSellInfo = new ProtectedInt();
	/// <summary>
	/// Saves the flags even when nothing was sold, so the selection carries over to the next
	/// opening.
	/// </summary>
	public void OnClickCloseBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		gameObject.SetActive(false);
		SaveSellFlag();
	}
	public void OnClickSellBtn()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		MessagePopup.SimpleYesNoMsg("#MSG_ALLSELLOK"
			, new MessagePopup.ChoiceCallback(OnAskSellResult));
	}
	/// <summary>
	/// Reloads the flags every time the panel is shown, so the selection on screen matches what was
	/// last saved.
	/// </summary>
	private void OnEnable()
	{
		bIsSelWeapon = GameContext.Options.SellCategoryFlags.Get(0);
		bIsSelSub = GameContext.Options.SellCategoryFlags.Get(1);
		bIsSelProtectiveGear = GameContext.Options.SellCategoryFlags.Get(2);
		bIsSelAccessory = GameContext.Options.SellCategoryFlags.Get(3);
		bIsSelNormal = GameContext.Options.SellGradeFlags.Get(0);
		bIsSelMagic = GameContext.Options.SellGradeFlags.Get(1);
		bIsSelRare = GameContext.Options.SellGradeFlags.Get(2);
		bIsSelAncient = GameContext.Options.SellGradeFlags.Get(3);
		bIsSelLegend = GameContext.Options.SellGradeFlags.Get(4);
		UpdateState();
	}
	/// <summary>
	/// Makes all check sprites visible once. From then on, their colour alone shows whether each
	/// option is selected.
	/// </summary>
	private void Start()
	{
		WeaponCheck.gameObject.SetActive(true);
		SubCheck.gameObject.SetActive(true);
		ProtectiveGearCheck.gameObject.SetActive(true);
		AccessoryCheck.gameObject.SetActive(true);
		NormalCheck.gameObject.SetActive(true);
		MagicCheck.gameObject.SetActive(true);
		RareCheck.gameObject.SetActive(true);
		AncientCheck.gameObject.SetActive(true);
		LegendCheck.gameObject.SetActive(true);
	}
	/// <summary>
	/// Formats the price with group separators, so 12345 is shown as "12,345". The price area is
	/// hidden unless the price is above zero.
	/// </summary>
	void UpdateState()
	{
		UpdateCheck();
		tSellInfo.Value = ItemInventory.Instance.GetSellPrice(bIsSelWeapon, bIsSelSub, bIsSelProtectiveGear, bIsSelAccessory, bIsSelNormal, bIsSelMagic, bIsSelRare, bIsSelAncient, bIsSelLegend);
		PriceText.Text = tSellInfo.Value.ToString("#,0");
		if (0 < tSellInfo.Value)
		{
			PriceRoot.SetActive(true);
		}
		else
		{
			PriceRoot.SetActive(false);
		}
	}
	/// <summary>
	/// Only the answer value 1 starts the sale. Any other value leaves the panel unchanged.
	/// </summary>
	private void OnAskSellResult(int a)
	{
		if (a == 1)
		{
			SoundManager.Instance.PlaySND("Money", 0f);
			// One slot per grade index 0 to 4. SellItems fills each slot with the number of items
			// it sold at that grade.
			int[] iTempCountArray = new Int32[5];
			tSellInfo.Value = ItemInventory.Instance.SellItems(bIsSelWeapon, bIsSelSub, bIsSelProtectiveGear, bIsSelAccessory, bIsSelNormal, bIsSelMagic, bIsSelRare, bIsSelAncient, bIsSelLegend, ref iTempCountArray);
			
			// If nothing earned gold, it returns before saving, sending or closing, so the panel
			// stays open and the flags are not saved yet.
			if (tSellInfo.Value == 0)
			{
				return;
			}
			

			GameContext.Options.SaveGameInfo();
			
			Send_Msg_C_SellItems_3_0_39 tSellInfoData = new Send_Msg_C_SellItems_3_0_39();
			// Sends CoinCount as it was before this sale, because the proceeds are only added
			// further down.
			tSellInfoData.gold = GameContext.Options.CoinCount;
			Send_Msg_C_SellItems_3_0_39.SellInfo sellItemInfo = null;
			// Adds an entry only for grades that sold at least one item. For example, counts
			// {3,0,1,0,0} produce two entries: grade 0 with cnt 3 and grade 2 with cnt 1.
			for ( int i = 0 ;  i < 5;  i ++ )
			{
				if (0 < iTempCountArray[i])
				{
					sellItemInfo = new Send_Msg_C_SellItems_3_0_39.SellInfo();
					sellItemInfo.grade = i;
					sellItemInfo.cnt = iTempCountArray[i];
					tSellInfoData.sell_list.Add(sellItemInfo);
				}
			}
			tSellInfoData.item_id = 0L;
			tSellInfoData.weapon = bIsSelWeapon;
			tSellInfoData.sub = bIsSelSub;
			tSellInfoData.protectivegear = bIsSelProtectiveGear;
			tSellInfoData.accessory = bIsSelAccessory;
			tSellInfoData.normal = bIsSelNormal;
			tSellInfoData.magic = bIsSelMagic;
			tSellInfoData.rare = bIsSelRare;
			tSellInfoData.ancient = bIsSelAncient;
			tSellInfoData.legend = bIsSelLegend;
			GameContext.LoginNetwork.Send(tSellInfoData);
			
			// After sending, it sorts the inventory, credits the proceeds, and recomputes the
			// preview from the remaining items.
			ItemInventory.Instance.SortItem();
			GameContext.Options.CoinCount += tSellInfo.Value;
			UpdateState();

			// Tells other UI to refresh the money display and the inventory list and position.
			EventDispatcher.Instance.FireEvent(false, "EVENT_UpdateMoney");
			EventDispatcher.Instance.FireEvent(true, "EVENT_UpdateInventory");
			EventDispatcher.Instance.FireEvent(true, "EVENT_ResetPositionInventory");

			// Hides the panel first, then stores the selection, which matches what the close
			// button does.
			gameObject.SetActive(false);
			SaveSellFlag();
		}
	}
	/// <summary>
	/// Writes each flag back to the same index OnEnable reads it from, then persists the values
	/// with SaveLastInfo.
	/// </summary>
	private void SaveSellFlag()
	{
		GameContext.Options.SellCategoryFlags.Set(0, bIsSelWeapon);
		GameContext.Options.SellCategoryFlags.Set(1, bIsSelSub);
		GameContext.Options.SellCategoryFlags.Set(2, bIsSelProtectiveGear);
		GameContext.Options.SellCategoryFlags.Set(3, bIsSelAccessory);
		GameContext.Options.SellGradeFlags.Set(0, bIsSelNormal);
		GameContext.Options.SellGradeFlags.Set(1, bIsSelMagic);
		GameContext.Options.SellGradeFlags.Set(2, bIsSelRare);
		GameContext.Options.SellGradeFlags.Set(3, bIsSelAncient);
		GameContext.Options.SellGradeFlags.Set(4, bIsSelLegend);

		GameContext.Options.SaveLastInfo();
	}
	/// <summary>
	/// Selected options are shown in green and unselected ones in gray.
	/// </summary>
	private void UpdateCheck()
	{
		if (bIsSelWeapon)
		{
			WeaponCheck.Color = Color.green;
		}
		else
		{
			WeaponCheck.Color = Color.gray;
		}
		if (bIsSelSub)
		{
			SubCheck.Color = Color.green;
		}
		else
		{
			SubCheck.Color = Color.gray;
		}
		if (bIsSelProtectiveGear)
		{
			ProtectiveGearCheck.Color = Color.green;
		}
		else
		{
			ProtectiveGearCheck.Color = Color.gray;
		}
		if (bIsSelAccessory)
		{
			AccessoryCheck.Color = Color.green;
		}
		else
		{
			AccessoryCheck.Color = Color.gray;
		}
		if (bIsSelNormal)
		{
			NormalCheck.Color = Color.green;
		}
		else
		{
			NormalCheck.Color = Color.gray;
		}
		if (bIsSelMagic)
		{
			MagicCheck.Color = Color.green;
		}
		else
		{
			MagicCheck.Color = Color.gray;
		}
		if (bIsSelRare)
		{
			RareCheck.Color = Color.green;
		}
		else
		{
			RareCheck.Color = Color.gray;
		}
		if (bIsSelAncient)
		{
			AncientCheck.Color = Color.green;
		}
		else
		{
			AncientCheck.Color = Color.gray;
		}
		if (bIsSelLegend)
		{
			LegendCheck.Color = Color.green;
		}
		else
		{
			LegendCheck.Color = Color.gray;
		}
	}
	/// <summary>
	/// Each OnClick handler plays the click sound, flips its flag and calls UpdateState, so the
	/// colours and price update right away.
	/// </summary>
	public void OnClickWeapon()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelWeapon = !bIsSelWeapon;
		UpdateState();
	}
	public void OnClickSub()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelSub = !bIsSelSub;
		UpdateState();
	}
	public void OnClickProtectiveGear()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelProtectiveGear = !bIsSelProtectiveGear;
		UpdateState();
	}
	public void OnClickAccessory()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelAccessory = !bIsSelAccessory;
		UpdateState();
	}
	public void OnClickNormal()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelNormal = !bIsSelNormal;
		UpdateState();
	}
	public void OnClickMagic()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelMagic = !bIsSelMagic;
		UpdateState();
	}
	public void OnClickRare()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelRare = !bIsSelRare;
		UpdateState();
	}
	public void OnClickAncient()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelAncient = !bIsSelAncient;
		UpdateState();
	}
	public void OnClickLegend()
	{
		SoundManager.Instance.PlaySND("ButtonClick", 0f);
		bIsSelLegend = !bIsSelLegend;
		UpdateState();
	}
}
