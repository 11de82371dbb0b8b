/*
 * Spawns a boss with a mode-specific delay, then has the player attack once a second while the
 * client is playing until the boss is defeated. Between attacks it adds enemies, either once up
 * front or whenever the spawn budget runs low. Legend stages up to 10 then signal the next wave.
 */
using System.Collections;
using UnityEngine;

public partial class StageController : MonoBehaviour
{
    private IEnumerator SpawnBossTime(Vector3 startPosition)
    {
        isReady = true;
        Vector3 spawnPosition = startPosition;
        // Extra enemies appear 7 units left of the boss, so a start x of 10 gives 3.
        spawnPosition.x -= 7f;

        if (IsRankDungeon() || IsHuntMode() || IsIceDungeon())
        {
            SpawnBoss(startPosition);
            yield return new WaitForSeconds(0.2f);
        }
        else if (IsBossMode())
        {
            yield return new WaitForSeconds(0.5f);
            SpawnBoss(startPosition);
            yield return new WaitForSeconds(3f);
            Playing();
        }
        else if (IsLegendMode())
        {
            SpawnBoss(startPosition);
            yield return new WaitForSeconds(1.5f);
        }
        else if (IsTrainingGround())
        {
            SpawnBoss(startPosition);
            // Training ground stops here, skipping the attack loop and the reset of isReady below.
            yield break;
        }

        // These modes get two enemies up front and never refill them.
        if (IsIceDungeon() || IsSecretRoom())
        {
            yield return new WaitForSeconds(0.5f);
            SpawnEnemy(spawnPosition);
            yield return new WaitForSeconds(0.5f);
            SpawnEnemy(spawnPosition);

            while (true)
            {
                while (!GameContext.ClientHandler.IsPlaying())
                {
                    yield return new WaitForSeconds(0.5f);
                }
                yield return new WaitForSeconds(1f);
                playerView.Attack();
                // The defeat check follows the attack, so at least one attack always happens.
                if (isBossDefeated)
                {
                    break;
                }
            }
        }
        else
        {
            while (true)
            {
                while (!GameContext.ClientHandler.IsPlaying())
                {
                    yield return new WaitForSeconds(0.5f);
                }
                do
                {
                    yield return new WaitForSeconds(1f);
                    playerView.Attack();
                }
                while (!isBossDefeated && 4 <= GameContext.ClientHandler.spawnBudget);

                if (isBossDefeated)
                {
                    break;
                }
                SpawnEnemy(spawnPosition);
                yield return new WaitForSeconds(0.5f);
                SpawnEnemy(spawnPosition);
            }
        }

        isReady = false;
        if (IsLegendMode() && LegendStage <= 10)
        {
            yield return new WaitForSeconds(1f);
            // Cleared so the next wave's run of this coroutine can loop again.
            isBossDefeated = false;
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyNextWave");
        }
    }
}
