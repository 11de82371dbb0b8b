public partial class PlayerCharacter
{
	// A skill in use by a character: its table row (Unit), its item (Combatant) and the controller
	// that plays it. RecoveryTimer counts down to the next cast; Cooldown > 0 marks a cast under way.
	public class SkillSlot
	{
		public CharacterStats Unit;
		public ItemInventory.SkillItem Combatant;
		public PlayerCharacter Owner;
		public SkillController Action;
		public float RecoveryTimer;
		public float Cooldown;
		public bool IsEnabled;

		public bool IsReady { get { return RecoveryTimer <= 0f; } }
		// Cool time, less the item's per-level reduction.
		public float Distance { get { return Combatant != null ? Combatant.CalcUnitRemainder : Unit.Defense; } }
		// Damage bonus and duration bonus of the skill item's level.
		public float Reach { get { return Combatant != null ? Combatant.BaseCoefficient : 0f; } }
		public float BaseSpeed { get { return Combatant != null ? Combatant.CalcCurrentBonus : 0f; } }
		public float BaseRange { get { return Reach; } }

		public float GetCooldown() { return Cooldown; }
		public void SetCooldown(float value) { Cooldown = value; }
		public float GetRecovery() { return RecoveryTimer; }
		public void SetRecovery(float value) { RecoveryTimer = value; }

		public bool IsAdvantageWeapon(WeaponKind2 kind)
		{
			return Owner != null && Owner.WeaponKind == kind;
		}

		public void Play()
		{
			if (Action != null)
				Action.Play(Owner, this);
		}
	}
}
