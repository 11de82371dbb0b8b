using UnityEngine;

// Members of PlayerCharacter that other pieces reach under other names.
public partial class PlayerCharacter
{
	public BuffManager2 mdBuff { get { return BuffList; } }
	public bool isReceiveMyPlayerInfo { get { return IsNetReady; } }
	public bool IsHuman { get { return IsPlayer; } }
	private bool isAlwaysFound;
	private bool AllKilled { get { return !IsDead; } }

	// Re-applies the layer order of the body parts from the body renderer's current order.
	public void SetBoneSortingOrder()
	{
		SpriteRenderer body = GetComponentInChildren<SpriteRenderer>();
		SetOrderInLayer(body != null ? body.sortingOrder : 0);
	}

	private void _SetCameraTarget_()
	{
		EventDispatcher.Instance.FireEvent(true, "EVENT_SetCameraTarget", transform.position);
	}

	private void _ChangeGridRadius_() { }
	private void _ChangePlayerColor_() { }

	// Used by the damage steps of PlayerCharacter.ResetStateAndRevive.cs.
	private bool CanReflect() { return 0f < Stats2[180]; }
	public bool IsReflectTarget() { return IsSpecialRole; }
	// Counter damage goes back to the unit this one is linked to (its owner or summoner).
	private void ApplyCounterDamage(float damage)
	{
		if (LinkedUnit != null && !LinkedUnit.IsDead)
			LinkedUnit.ApplyDamage(damage);
	}
	private bool ApplyFinalDamage(float hpDamage, float shieldDamage, int attackType, float damageBonus)
	{
		return ApplyDamageForCalculatedDamage(attackType, hpDamage, shieldDamage, false);
	}
	// A middle boss casts the skill named by its first tag.
	private void SetMiddleBossSkill() { SetSkill(Data.Tags[0]); }
	// Legend steps carry no stat change of their own; the step is read where drops are decided.
	private void ApplyDifficulty(StageController.Difficulty step) { }
}
