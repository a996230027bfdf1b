using System.Collections;
using System.Linq;
using survivAnt.Behaviours;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace survivAnt.Managers
{
    /// <summary>
    /// This manager takes care about the win/lose condition.
    /// </summary>
    public class WinConditionManager : MonoBehaviour
    {
        public Transform NightEnemyPopulationParent;


        /// <summary>
        /// Loading the lose scene.
        /// </summary>
        public void GameLost()
        {
            // Waits 3 seconds before loading the loss scene, scene index 2.
            StartCoroutine(EndGameAfterSeconds(3f, 2));
        }

        /// <summary>
        /// Starts a coroutine that checks if all of the enemies are defeated. Then ends the game with a win.
        /// </summary>
        public void StartCheckingForGameWinCondition()
        {
            StartCoroutine(WinConditionCheck());
        }

        /// <summary>
        /// Polls every 5 seconds. When no enabled Fightable is left under the night parent, it
        /// schedules the win scene, index 3. The loop does not exit, so a later poll that also sees
        /// no enemies starts another load coroutine before the scene changes.
        /// </summary>
        private IEnumerator WinConditionCheck()
        {
            while (true)
            {
                // Enemies that have died keep their object, but their Fightable is disabled, so
                // only enabled ones count.
                var enemies = NightEnemyPopulationParent.GetComponentsInChildren<Fightable>()
                    .Where(f => f.enabled);

                if (enemies.Count() == 0)
                {
                    StartCoroutine(EndGameAfterSeconds(3f, 3));
                }

                yield return new WaitForSeconds(5);
            }
        }

        private IEnumerator EndGameAfterSeconds(float seconds, int sceneIndex)
        {
            yield return new WaitForSeconds(seconds);
            SceneManager.LoadScene(sceneIndex);
        }
    }
}
