/*
 * Two coroutines for a player character: one runs the post-death sequence, hiding the body,
 * resetting animation and destroying the character unless the local owner is in the training
 * ground or AskRevive returns true; the other waits, reacts per game mode with a victory trigger
 * or sound, then shows a random victory speech bubble.
 */
using System.Collections;
using UnityEngine;

public partial class PlayerCharacter : MonoBehaviour
{
	IEnumerator DieAfterRoutine()
	{
		// Without an animator, only the 0.5 s wait runs before the reset.
		if (null != BodyAnimator)
		{
			yield return new WaitForSeconds(2f);
			ChildRoot.gameObject.SetActive(false);
			BodyAnimator.Play("Idle");
		}
		yield return new WaitForSeconds(0.5f);
		ResetAnimation(false);
		if (IsOwnedByLocalPlayer)
		{
			if (!GameContext.ClientHandler.IsTrainingGround() && !GameContext.ClientHandler.AskRevive())
			{
				StartCoroutine(DestroyAfter(0.1f));
			}
		}
		else
		{
			// Characters not owned locally are always destroyed.
			StartCoroutine(DestroyAfter(0.1f));
		}
	}

	IEnumerator ButtonClickCoroutine(float Delay)
	{
		yield return new WaitForSeconds(Delay);
		if (GameContext.ClientHandler.IsHuntMode() || GameContext.ClientHandler.IsIceDungeon() || GameContext.ClientHandler.IsBossMode() || GameContext.ClientHandler.IsEventMode())
		{
			BodyAnimator.SetTrigger("TriggerVictory");
		}
		else if (GameContext.ClientHandler.IsLegendMode())
		{
			// In legend mode, victory needs a clear and unlocked RunStats; otherwise only a sound
			// plays.
			if (GameContext.ClientHandler.IsLegendClear() && !GameContext.ClientHandler.RunStats.IsLocked)
			{
				BodyAnimator.SetTrigger("TriggerVictory");
			}
			else
			{
				SoundManager.Instance.PlaySND("BossDieEvent", 0f);
			}
		}
		else if (GameContext.ClientHandler.IsDefenseMode())
		{
			SoundManager.Instance.PlaySND("Laugh", 1f);
			BodyAnimator.SetTrigger("TriggerVictory");
		}
		else if (GameContext.ClientHandler.IsRankDungeon())
		{
			SoundManager.Instance.PlaySND("Laugh", 0f);
			BodyAnimator.SetTrigger("TriggerVictory");
		}
		// The bubble spawns in every mode, even when no branch matched.
		GameObject SpawnedObject = CacheManager.Instance.Instantiate("InGameUI/Prefabs/Dialog", GameContext.LoadingImageObject);
		CurrentProjectile = SpawnedObject.GetComponent<SpeechBubble>();
		// Integer Random.Range excludes its maximum, so the key suffix runs from 0 to 14.
		CurrentProjectile.Set(gameObject, GameContext.GetLocalizeString("#TALK_VICTORY_" + UnityEngine.Random.Range(0, 15)), 3f, true);
	}
}
