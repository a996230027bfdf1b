/*
 * Runs four timed queen shouts that buff the ants or weaken night enemies. A shout fires only when
 * its upgrade is bought, it isn't marked used and Phase is Night. It then scales stats on the
 * shared AntProperties templates, on living ants or on night-spawned enemies, and starts a
 * coroutine that applies the inverse factors after the shout's duration. It also shakes the camera
 * and refreshes the shouts menu. Update clears each used flag once its cooldown has passed since
 * the shout, and it drives the camera shake.
 */
using System.Collections;
using survivAnt.AI.Enemies;
using survivAnt.Behaviours;
using survivAnt.Units;
using UnityEngine;

namespace survivAnt.Managers
{
    public class QueenShoutsManager : MonoBehaviour
    {
        public bool QueensSteroidsUsed { get; private set; }
        public bool GasOfHerMajestyUsed { get; private set; }
        public bool BloodyHellUsed { get; private set; }
        public bool AlkaloidTeethUsed { get; private set; }

        public Transform Camera;
        public float QueensSteroidsDuration = 10;
        public float GasOfHerMajestyDuration = 10;
        public float BloodyHellDuration = 10;
        public float AlkaloidTeethDuration = 10;

        public float QueensSteroidsCoolDown = 20;
        public float GasOfHerMajestyCoolDown = 20;
        public float BloodyHellCoolDown = 20;
        public float AlkaloidTeethCoolDown = 20;

        public GameObject QueensStereoidsParticleEffect;
        public GameObject AlkaloidTeethParticleEffect;
        public GameObject GasOfHerMajestyParticleEffect;
        public GameObject BloodyHellParticleEffect;

        /// <summary>
        /// Each shake frame moves the camera up to 0.7 units from where it was before the shake, and
        /// the last offset is taken back once the shake ends.
        /// </summary>
        private float shakeAmount = 0.7f;
        
        /// <summary>
        /// These hold the Time.time of the most recent use of each shout. They start at 0, and
        /// Update compares against them to clear the used flags.
        /// </summary>
        private float queensSteroidsTimestamp;
        private float gasOfHerMajestyTimestamp;
        private float bloodyHellTimestamp;
        private float alkaloidTeethTimestamp;

        private UIManager uiManager;
        private NightSpawnManager nightSpawnManager;
        private AntManager antManager;

        private UpgradeManager upgradeManager;

        /// <summary>
        /// Seconds of shake left. Each shout sets it to 1 and Update counts it down by deltaTime
        /// times decreaseFactor, so a shake lasts about one second.
        /// </summary>
        private float shake;
        /// <summary>
        /// The offset currently added to the camera's local position, kept so the next frame can
        /// subtract exactly what was added.
        /// </summary>
        private Vector3 shakeOffset;
        private float decreaseFactor = 1.0f;

        private void Awake()
        {
            nightSpawnManager = GetComponent<NightSpawnManager>();
            uiManager = GetComponent<UIManager>();
            antManager = GetComponent<AntManager>();
            upgradeManager = GetComponent<UpgradeManager>();
        }

        /// <summary>
        /// Each availability check combines three conditions, so outside Night every shout is
        /// unavailable even when it is bought and off cooldown.
        /// </summary>
        public bool IsQueensSteroidsShoutAvailable()
        {
            return upgradeManager.ShoutQueenStereoidsPurchased && !QueensSteroidsUsed &&
                   DayNightManager.Phase == DayNightPhase.Night;
        }

        public bool IsGasOfHerMajestyShoutAvailable()
        {
            return upgradeManager.ShoutGasOfHerMajestyPurchased && !GasOfHerMajestyUsed &&
                   DayNightManager.Phase == DayNightPhase.Night;
        }

        public bool IsBloodyHellShoutAvailable()
        {
            return upgradeManager.ShoutBloodyHellPurchased && !BloodyHellUsed &&
                   DayNightManager.Phase == DayNightPhase.Night;
        }

        public bool IsAlkaloidTeethShoutAvailable()
        {
            return upgradeManager.ShoutAlkaloidTeethPurchased && !AlkaloidTeethUsed &&
                   DayNightManager.Phase == DayNightPhase.Night;
        }

        private void Update()
        {
            float time = Time.time;

            // With the default duration of 10 and cooldown of 20, a shout fired at time 100 wears
            // off at 110 and can be used again after 120.
            if (time > queensSteroidsTimestamp + QueensSteroidsCoolDown) QueensSteroidsUsed = false;
            if (time > alkaloidTeethTimestamp + AlkaloidTeethCoolDown) AlkaloidTeethUsed = false;
            if (time > gasOfHerMajestyTimestamp + GasOfHerMajestyCoolDown) GasOfHerMajestyUsed = false;
            if (time > bloodyHellTimestamp + BloodyHellCoolDown) BloodyHellUsed = false;

            // The previous frame's offset is removed first, so the camera returns to its rest
            // position and repeated shakes don't make it drift.
            Camera.transform.localPosition -= shakeOffset;
            shakeOffset = Vector3.zero;
            if (shake > 0)
            {
                // insideUnitSphere gives a point within radius 1, which shakeAmount then scales.
                shakeOffset = Random.insideUnitSphere * shakeAmount;
                Camera.transform.localPosition += shakeOffset;
                shake -= Time.deltaTime * decreaseFactor;
            }
            else
            {
                shake = 0;
            }
        }

        public void QueensSteroidsShout()
        {
            if (IsQueensSteroidsShoutAvailable())
            {
                // The templates are scaled as well as the living ants, so ants spawned during the
                // effect are also boosted and are halved back with the rest.
                antManager.FighterProperties.Health *= 2;
                antManager.WorkerProperties.Health *= 2;
                Ant[] ants = antManager.GetAllAnts();
                foreach (Ant ant in ants)
                {
                    ant.MaxHealth *= 2;
                    // Current health is scaled along with the maximum, so an ant at 30 of 50 goes
                    // to 60 of 100 and keeps its proportion.
                    ant.CurrentHealth *= 2;
                }

                // The timestamp and the used flag are set together; the flag blocks reuse until
                // Update sees the cooldown pass.
                queensSteroidsTimestamp = Time.time;
                QueensSteroidsUsed = true;

                StartCoroutine(EndQueensSteroidsAfterSeconds(QueensSteroidsDuration));

                shake = 1;

                PlayParticleEffect(QueensStereoidsParticleEffect);

                AfterShout();
            }
        }

        public void AlkaloidTeethShout()
        {
            if (IsAlkaloidTeethShoutAvailable())
            {
                // Attack is doubled on both templates and on every ant currently under
                // AntsPopulation.
                antManager.FighterProperties.Attack *= 2;
                antManager.WorkerProperties.Attack *= 2;
                Ant[] ants = antManager.GetAllAnts();
                foreach (Ant ant in ants)
                {
                    ant.Attack *= 2;
                }

                alkaloidTeethTimestamp = Time.time;
                AlkaloidTeethUsed = true;

                StartCoroutine(EndAlkaloidTeethAfterSeconds(AlkaloidTeethDuration));

                shake = 1;

                PlayParticleEffect(AlkaloidTeethParticleEffect);

                AfterShout();
            }
        }

        public void GasOfHerMajestyShout()
        {
            if (IsGasOfHerMajestyShoutAvailable())
            {
                // The shout acts on the enemies present now; the end coroutine acts on those
                // present when it runs.
                Enemy[] enemies = nightSpawnManager.GetAllNightSpawnedEnemies();
                foreach (Enemy enemy in enemies)
                {
                    // Halving defense and doubling the cooldown both weaken enemies, and
                    // EndGasOfHerMajestyAfterSeconds applies the inverse factors.
                    enemy.Fightable.Defense /= 2;
                    enemy.Fightable.AttackCooldown *= 2;
                }

                gasOfHerMajestyTimestamp = Time.time;
                GasOfHerMajestyUsed = true;

                StartCoroutine(EndGasOfHerMajestyAfterSeconds(GasOfHerMajestyDuration));

                shake = 1;
                
                PlayParticleEffect(GasOfHerMajestyParticleEffect);

                AfterShout();
            }
        }

        public void BloodyHellShout()
        {
            if (IsBloodyHellShoutAvailable())
            {
                Enemy[] enemies = nightSpawnManager.GetAllNightSpawnedEnemies();
                foreach (Enemy enemy in enemies)
                {
                    // Enemies are weakened by a factor of 4, while the ants pay a factor of 2 on
                    // attack, defense and cooldown, for both templates and living ants.
                    enemy.Fightable.Defense /= 4;
                    enemy.Fightable.Attack /= 4;
                    enemy.Fightable.AttackCooldown *= 4;
                }

                antManager.FighterProperties.Attack /= 2;
                antManager.FighterProperties.Defense /= 2;
                antManager.FighterProperties.AttackCooldown *= 2;

                antManager.WorkerProperties.Attack /= 2;
                antManager.WorkerProperties.Defense /= 2;
                antManager.WorkerProperties.AttackCooldown *= 2;

                Ant[] ants = antManager.GetAllAnts();
                foreach (Ant ant in ants)
                {
                    ant.Defense /= 2;
                    ant.Attack /= 2;
                    ant.AttackCooldown *= 2;
                }

                bloodyHellTimestamp = Time.time;
                BloodyHellUsed = true;

                StartCoroutine(EndBloodyHellAfterSeconds(BloodyHellDuration));

                shake = 1;

                PlayParticleEffect(BloodyHellParticleEffect);

                AfterShout();
            }
        }

        private void PlayParticleEffect(GameObject particleEffect)
        {
            if (particleEffect != null)
            {
                GameObject particleEffectInst = Instantiate(particleEffect);
                // Each effect instance is destroyed 10 seconds after it spawns, whatever the
                // shout's duration.
                Destroy(particleEffectInst, 10);
            }
        }

        /// <summary>
        /// Waits for the shout's duration, undoes the doubling on the templates and on the current
        /// ants, then refreshes the shouts menu.
        /// </summary>
        private IEnumerator EndQueensSteroidsAfterSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            antManager.FighterProperties.Health /= 2;
            antManager.WorkerProperties.Health /= 2;
            Ant[] ants = antManager.GetAllAnts();
            foreach (Ant ant in ants)
            {
                ant.MaxHealth /= 2;
                ant.CurrentHealth /= 2;
            }

            uiManager.UpdateShoutsMenu();
        }

        /// <summary>
        /// Started by AlkaloidTeethShout, this coroutine halves attack on the templates and on the
        /// ants alive when it runs.
        /// </summary>
        public IEnumerator EndAlkaloidTeethAfterSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            antManager.FighterProperties.Attack /= 2;
            antManager.WorkerProperties.Attack /= 2;
            Ant[] ants = antManager.GetAllAnts();
            foreach (Ant ant in ants)
            {
                ant.Attack /= 2;
            }

            uiManager.UpdateShoutsMenu();
        }

        public IEnumerator EndGasOfHerMajestyAfterSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            Enemy[] enemies = nightSpawnManager.GetAllNightSpawnedEnemies();
            foreach (Enemy enemy in enemies)
            {
                enemy.Fightable.Defense *= 2;
                enemy.Fightable.AttackCooldown /= 2;
            }

            uiManager.UpdateShoutsMenu();
        }

        public IEnumerator EndBloodyHellAfterSeconds(float seconds)
        {
            // After the duration, every factor applied by BloodyHellShout is inverted: enemy
            // values by 4, and ant and template values by 2.
            yield return new WaitForSeconds(seconds);

            Enemy[] enemies = nightSpawnManager.GetAllNightSpawnedEnemies();
            foreach (Enemy enemy in enemies)
            {
                enemy.Fightable.Defense *= 4;
                enemy.Fightable.Attack *= 4;
                enemy.Fightable.AttackCooldown /= 4;
            }

            antManager.FighterProperties.Attack *= 2;
            antManager.FighterProperties.Defense *= 2;
            antManager.FighterProperties.AttackCooldown /= 2;

            antManager.WorkerProperties.Attack *= 2;
            antManager.WorkerProperties.Defense *= 2;
            antManager.WorkerProperties.AttackCooldown /= 2;

            Ant[] ants = antManager.GetAllAnts();
            foreach (Ant ant in ants)
            {
                ant.Defense *= 2;
                ant.Attack *= 2;
                ant.AttackCooldown /= 2;
            }

            uiManager.UpdateShoutsMenu();
        }

        private void AfterShout()
        {
            // All shouts share this step, so the shouts menu reflects the new used flags right
            // after a shout.
            uiManager.UpdateShoutsMenu();
        }
    }
}
