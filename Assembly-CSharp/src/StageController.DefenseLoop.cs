/*
 * Polls every two seconds after a one-second delay while isReady holds, and once the boss list is
 * small enough and no exit is underway, clears isReady, announces the next wave and ends.
 */
using UnityEngine;
using System.Collections;

public partial class StageController : MonoBehaviour
{
	IEnumerator DefenseLoop ()
	{
		yield return new WaitForSeconds(1f);

		while (isReady == true)
		{
			if (IsDefenseMode() == true)
			{
				// Defense mode advances with up to three bosses still alive and also raises
				// RunStats.Power.
				if (isExiting == false && GameContext.ClientHandler.bossList.Count <= 3)
				{
					isReady = false;

					++RunStats.Power;

					EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyNextWave");

					break;
				}
			}
			else
			{
				// Other modes wait until no bosses remain, then start the CoCheckProgress
				// coroutine.
				if (isExiting == false && GameContext.ClientHandler.bossList.Count <= 0)
				{
					isReady = false;

					EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyNextWave");

					StartCoroutine("CoCheckProgress");

					break;
				}
			}

			yield return new WaitForSeconds(2f);
		}
	}
}
