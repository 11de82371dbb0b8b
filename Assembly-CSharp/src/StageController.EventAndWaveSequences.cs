/*
 * Two coroutines share the isReady flag: RunEventSequence fires EVENT_NotifyNextWave every ten
 * seconds until isReady is true, and SpawnWaveSequence sets isReady (ending that loop), spawns ten
 * enemies alternating between the left and right spawn positions, then possibly a boss, keeping
 * isExiting true until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class StageController : MonoBehaviour
{
    private IEnumerator RunEventSequence()
    {
        yield return new WaitForSeconds(10f);
        while (!isReady)
        {
            EventDispatcher.Instance.FireEvent(false, "EVENT_NotifyNextWave");
            yield return new WaitForSeconds(10f);
        }
    }

    private IEnumerator SpawnWaveSequence()
    {
        isReady = true;
        isExiting = true;
        const int waveCount = 10;
        for (int i = 0; i < waveCount; i++)
        {
            // Spawning pauses while the client is not playing, polling every 0.1 s without
            // advancing i.
            while (!GameContext.ClientHandler.IsPlaying())
            {
                yield return new WaitForSeconds(0.1f);
            }
            // Even i (0, 2, 4, 6, 8) spawns on the left and odd i on the right, so each side gets
            // five enemies.
            if (i % 2 == 0)
            {
                SpawnEnemyForSingle(playerView.LeftSpawnPosition);
            }
            else
            {
                SpawnEnemyForSingle(playerView.RightSpawnPosition);
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.5f);
        if (RunStats.Armor % 2 == 0)
        {
            // Armor 0 and 4 spawn the boss at LeftSpawnPosition, Armor 2 at RightSpawnPosition; odd
            // Armor spawns no boss.
            if ((RunStats.Armor / 2) % 2 == 0)
            {
                SpawnBoss(playerView.LeftSpawnPosition);
            }
            else SpawnBoss(playerView.RightSpawnPosition);
        }
        isExiting = false;
    }
}
