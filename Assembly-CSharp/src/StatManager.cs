/// <summary>
/// Keeps six SlotBanks, each an indexable set of stat counts with two flags, behind a lazily
/// created shared instance. The Main and Special members read and write whichever bank
/// GameContext.Options.StatSetIndex selects, so both resolve to the same bank. Main totals sum
/// indexes 18 to 21 and special totals sum 148 and 149. Remaining counts subtract those totals from
/// DropCount or ExtraSlot.
/// </summary>
public class StatManager {
	private static StatManager instance;
	/// <summary>
	/// Six banks; index 0 doubles as BaseSlot, and the account's StatSetIndex picks the bank
	/// used by the Main and Special members.
	/// </summary>
	private SlotBank[] mRedist = new SlotBank[6];

	public StatManager() {
		for (int i = 0; i < mRedist.Length; i++) {
			mRedist[i] = new SlotBank();
		}
	}

	public static StatManager Instance {
		// The object is created on the first read, and every later read returns that same object.
		get {
			if (instance == null) {
				instance = new StatManager();
			}
			return instance;
		}
	}

	public SlotBank BaseSlot {
		get {
			return mRedist[0];
		}
		set {
			mRedist[0] = value;
		}
	}

	public SlotBank MainSlot {
		get {
			// StatSetIndex must stay within 0 to 5, or this throws IndexOutOfRangeException.
			return mRedist[GameContext.Options.StatSetIndex];
		}
		set {
			mRedist[GameContext.Options.StatSetIndex] = value;
		}
	}

	public SlotBank SpecialSlot {
		get {
			return mRedist[GameContext.Options.StatSetIndex];
		}
		set {
			mRedist[GameContext.Options.StatSetIndex] = value;
		}
	}

	/// <summary>
	/// The main state is the selected bank's IsEnabled flag, while SpecialActive below reads
	/// IsLocked.
	/// </summary>
	public bool MainActive {
		get {
			return mRedist[GameContext.Options.StatSetIndex].IsEnabled;
		}
		set {
			mRedist[GameContext.Options.StatSetIndex].IsEnabled = value;
		}
	}

	public bool SpecialActive {
		get {
			return mRedist[GameContext.Options.StatSetIndex].IsLocked;
		}
		set {
			mRedist[GameContext.Options.StatSetIndex].IsLocked = value;
		}
	}

	public int GetCurMainStats() {
		return MainSlot[18] + MainSlot[19] + MainSlot[20] + MainSlot[21];
	}

	public int GetCurSpecialStats() {
		return SpecialSlot[148] + SpecialSlot[149];
	}

	public int GetRemainSpecialStats() {
		// Example: ExtraSlot 5 with 2 and 1 spent leaves 2.
		return GameContext.Options.ExtraSlot - (SpecialSlot[148] + SpecialSlot[149]);
	}

	public int GetRemainMainStats() {
		// Example: DropCount 10 with 3, 2, 0 and 1 spent leaves 4; the result goes negative when
		// spending exceeds DropCount.
		return GameContext.Options.DropCount - (MainSlot[18] + MainSlot[19] + MainSlot[20] + MainSlot[21]);
	}

	/// <summary>
	/// Here slot indexes mRedist directly, so it must lie between 0 and 5, and slot 0 also changes
	/// BaseSlot.
	/// </summary>
	public void SetMainStatRedistribution(int slot, bool enabled) {
		mRedist[slot].IsEnabled = enabled;
	}

	public void SetSpecialStatRedistribution(int slot, bool locked) {
		mRedist[slot].IsLocked = locked;
	}

	public void ResetRedistribution() {
		// Checks all six banks regardless of StatSetIndex, and each flag clears only its own group
		// of indexes.
		for (int i = 0; i < mRedist.Length; i++) {
			if (mRedist[i].IsEnabled) {
				mRedist[i][18] = 0;
				mRedist[i][19] = 0;
				mRedist[i][20] = 0;
				mRedist[i][21] = 0;
			}
			if (mRedist[i].IsLocked) {
				mRedist[i][148] = 0;
				mRedist[i][149] = 0;
			}
		}
	}

	public void AddMainStat(int id, int type, int num) {
		// Replaces the value at type in bank id rather than adding to it, as the other two methods
		// below also do.
		mRedist[id][type] = num;
	}

	public void AddSpecialStat(int id, int type, int num) {
		mRedist[id][type] = num;
	}

	public void AddNormalStat(int id, int type, int num) {
		mRedist[id][type] = num;
	}
}
