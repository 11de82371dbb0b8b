/*
 * Holds the making panel's state: sacrifice slots, protected cost and material counters, and
 * callback tables indexed by making mode. The handlers clear the target slot, start a mode's
 * request, begin auto-making, and step the material count.
 */
using UnityEngine;

public partial class MakingPanel : MonoBehaviour
{
	private ItemInventory.Item[] sacrificeSlots = new ItemInventory.Item[10];

	private readonly ProtectedInt costInfo = new ProtectedInt(0);

	private readonly ProtectedInt GemCost = new ProtectedInt(0);

	private readonly ProtectedInt skullCounter = new ProtectedInt(0);

	private readonly ProtectedInt PieceCost = new ProtectedInt(0);

	private string DetailText = string.Empty;

	private global::VoidCallback[] stateHandlers = new global::VoidCallback[4];

	private BoolCallback[] ClickActions = new BoolCallback[31];

	private global::VoidCallback[] StartActions = new global::VoidCallback[31];

	private global::VoidCallback[] RetryActions = new global::VoidCallback[31];

	private global::VoidCallback[] CancelActions = new global::VoidCallback[31];

	private PressCounter MakingProgress = new PressCounter(3);

	private ProtectedInt materialCounter = new ProtectedInt(0);

	private string LocalizeKey = "#MAKINGPANEL_SELECTITEM";

	private void EmptyTargetSlotForEventSet()
	{
		this.SelectedMaterialId = 0;
		this.selectedIcon.gameObject.SetActive(false);
	}

	private void RequestGold()
	{
		this.currentState = MakingPanel.MakingState.Requesting;
		// Runs the start action stored for the current mode, so that mode's entry must be filled
		// first.
		this.StartActions[(int)this.makingMode]();
	}

	private void OnResultAutoMaking(int result)
	{
		// Only result 1 starts auto-making; any other result does nothing.
		if (result == 1)
		{
			this.isBusy = true;
			EventDispatcher.Instance.FireEvent(true, "EVENT_AutoMaking", true);
			base.StartCoroutine("CoAutoMaking");
		}
	}

	public void OnPressMaterialRightBtn()
	{
		int pressCnt = this.MakingProgress.GetPressCnt();
		if (0 < pressCnt)
		{
			if (this.MakingProgress.OnPressed == null)
			{
				// Registers this method as the press callback once, so later presses re-enter it.
				this.MakingProgress.OnPressed = new PressCounter.PressCallback(this.OnPressMaterialRightBtn);
			}
			SoundManager.Instance.PlaySND("ButtonClick", 0f);
			if (this.sacrificeSlots[0] == null)
			{
				this.materialCounter.Value = 0;
			}
			else if (this.sacrificeSlots[0].Durability < this.materialCounter.Value + pressCnt)
			{
				// Caps the count at the first slot's durability: durability 5, count 4 and three
				// presses give 5.
				this.materialCounter.Value = this.sacrificeSlots[0].Durability;
			}
			else
			{
				this.materialCounter.Value += pressCnt;
			}
			this.UpdateState();
		}
	}
}
