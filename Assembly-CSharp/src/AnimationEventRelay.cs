/*
 * Receives animation events by method name and forwards each to the same-named handler on Wielder.
 */
using UnityEngine;

public class AnimationEventRelay : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before any animation event fires, as each relay calls it directly.
	/// </summary>
	public PlayerCharacter Wielder;

	void OnCastComplete()
	{
		Wielder.OnCastComplete();
	}
	void OnCastEffectStop()
	{
		Wielder.OnCastEffectStop();
	}
	void OnCastEffect()
	{
		Wielder.OnCastEffect();
	}
	void OnThrowMainComplete()
	{
		Wielder.OnThrowMainComplete();
	}
	void OnThrowOffComplete()
	{
		Wielder.OnThrowOffComplete();
	}
	void OnSwing()
	{
		Wielder.OnSwing();
	}
}
