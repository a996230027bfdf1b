/*
 * The colony's hill as an IUnit that never moves. Start copies its inspector stats into its
 * Fightable and records the starting Health as the maximum for the HP slider. The slider is shown
 * while DayNightManager reports night. In other phases Update starts a coroutine that checks the
 * night enemy parent every five seconds and hides the slider once no enabled Fightable is left.
 * Death hands off to WinConditionManager.GameLost and hides the hill at once. Clicking the hill
 * opens or closes the info panel through UIManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using survivAnt.Behaviours;
using survivAnt.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace survivAnt.Units
{
    public class AntHill : MonoBehaviour, IUnit
    {
        public int Health;
        public int Attack;
        public int Defense;
        public float AttackCooldown;

        /// <summary>
        /// Captured once in Start; later changes to Fightable.Health, such as
        /// GodSaveTheQueenUpgrade's doubling, do not update it.
        /// </summary>
        private float maxHealth;

        public Transform[] DefendPoints;
        public Slider HPSlider;
        public Transform NightEnemyPopulationParent;

        public Vector3 position { get { return transform.position; } }
        public Fightable Fightable { get; private set; }

        /// <summary>
        /// Fightable is assigned in Start, not Awake, so other code reading AntHill.Fightable
        /// before this hill's Start runs sees null.
        /// </summary>
        private void Start()
        {
            Fightable = GetComponent<Fightable>();
            Fightable.Unit = this;

            Fightable.Attack = Attack;
            Fightable.Health = Health;
            Fightable.Defense = Defense;
            Fightable.AttackCooldown = AttackCooldown;

            maxHealth = Health;

            HPSlider.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (DayNightManager.Phase == Managers.DayNightPhase.Night)
            {
                HPSlider.gameObject.SetActive(true);
            }
            else
            {
                StartCoroutine(NightEnemiesCheck());
            }
        }

        private IEnumerator NightEnemiesCheck()
        {
            while (true)
            {
                // All are dead or far away
                var enemies = NightEnemyPopulationParent.GetComponentsInChildren<Fightable>()
                            .Where(f => f.enabled);
                // Only enabled Fightables count, so enemies whose Enemy.Die disabled their
                // Fightable no longer keep the slider visible.
                if (enemies.Count() == 0)
                {
                    HPSlider.gameObject.SetActive(false);
                    // Ends this coroutine; the slider stays hidden until Update shows it again at
                    // night.
                    yield break;
                }

                yield return new WaitForSeconds(5);
            }
        }

        public bool IsMoveable()
        {
            return false;
        }

        /// <summary>
        /// These are empty because the hill neither moves nor starts fights itself.
        /// </summary>
        public void StartApproachingAndFighting(Fightable enemy)
        {
        }

        public void StopApproachingAndFighting()
        {
        }

        public void Die()
        {
            FindObjectOfType<WinConditionManager>().GameLost();
            // Destruction waits five seconds, so the renderer and slider are hidden at once to
            // make the hill vanish immediately.
            Destroy(this.gameObject, 5.0f);
            GetComponentInChildren<MeshRenderer>().enabled = false;
            HPSlider.gameObject.SetActive(false);
        }

        public void StartFightingAnimation()
        {
        }

        public void StopFightingAnimation()
        {
        }

        public void StartWalkingAnimation()
        {
        }

        public void StopWalkingAnimation()
        {
        }

        public void UpdateUI()
        {
            // For example, 150 current health over a maxHealth of 200 gives 0.75.
            HPSlider.value = (Fightable.Health / maxHealth);
        }

        public void OnMouseDown()
        {
            UIManager uiManager = FindObjectOfType<UIManager>();
            PheromoneManager pheromoneManager = FindObjectOfType<PheromoneManager>();
            // While IgnoreInputs is set, clicks are ignored completely. Otherwise the info texts
            // are refreshed before the panel is opened or closed.
            if (!uiManager.IgnoreInputs)
            {
                uiManager.UpdateInfoPanelTexts();
                // Opens the info panel only when no panel is open and no pheromone is being
                // placed. A click while the info panel is current closes it. A click while another
                // panel is open only refreshes the texts.
                if (uiManager.CurrentPanel == null && !pheromoneManager.PlacingPheromone)
                {
                    uiManager.ShowPanel(uiManager.InfoPanel);
                }
                else if (uiManager.CurrentPanel == uiManager.InfoPanel)
                {
                    uiManager.HideActivePanel();
                }
            }
        }
    }
}
