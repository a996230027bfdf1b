/*
 * Enemy unit that starts in PatrolState, copies its inspector stats into its Fightable in Awake
 * and passes Update and trigger callbacks to its AIStateStack. On death it is not destroyed. It
 * becomes a resource instead: its Harvestable is enabled, its Fightable disabled, it is retagged
 * "Resource" and the die animation is set. IsInsideSpawnRadius keeps static enemies within their
 * Attracts radius around their SpawnPoint, while moving enemies always pass.
 */
using survivAnt.AI;
using survivAnt.AI.Enemies;
using survivAnt.Behaviours;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace survivAnt.Units
{
    public class Enemy : MonoBehaviour, IUnit
    {
        public int Health;
        public int Attack;
        public int Defense;
        public float AttackCooldown;

        /// <summary>
        /// Set once from Health in Awake and used as the denominator in UpdateUI.
        /// </summary>
        private float maxHealth;

        public bool IsStatic;

        public Attracts Attracts;
        public Slider HPSlider;

        public NavMeshAgent NavMeshAgent { get; private set; }
        public AIStateStack AI { get; private set; }
        public Fightable Fightable { get; private set; }
        /// <summary>
        /// Must be assigned before IsInsideSpawnRadius is called on a static enemy, because that
        /// method reads its position.
        /// </summary>
        public Transform SpawnPoint { get; set; }

        private Animator animator;
        private Harvestable harvestable;

        public void Awake()
        {
            animator = GetComponentInChildren<Animator>();
            NavMeshAgent = GetComponent<NavMeshAgent>();
            harvestable = GetComponent<Harvestable>();
            // Overwrites the public Attracts field with the component on this GameObject,
            // replacing any inspector assignment.
            Attracts = GetComponent<Attracts>();

            AI = new AIStateStack(new PatrolState(this));
            Fightable = GetComponent<Fightable>();
            Fightable.Unit = this;

            // The copy happens in Awake, so changing Health, Attack, Defense or AttackCooldown
            // after Awake does not reach the Fightable.
            Fightable.Attack = Attack;
            Fightable.Health = Health;
            Fightable.Defense = Defense;
            Fightable.AttackCooldown = AttackCooldown;

            maxHealth = Health;
        }

        public bool IsMoveable()
        {
            return true;
        }

        public void StartApproachingAndFighting(Fightable enemy)
        {
            Fightable.CoroutineRunning = true;
            Fightable.Coroutine = Fightable.StartCoroutine(Fightable.ApproachingAndFighting(enemy));
        }

        public void StopApproachingAndFighting()
        {
            if (Fightable != null && Fightable.Coroutine != null)
            {
                Fightable.CoroutineRunning = false;
                Fightable.StopCoroutine(Fightable.Coroutine);
                // Unlike Ant, stopping a fight also clears the attack animation here, and no HP
                // slider is toggled.
                StopFightingAnimation();
            }
        }

        public void Die()
        {
            // Makes Die take effect only once: after the first call the Harvestable is enabled,
            // and later calls do nothing.
            if (!this.harvestable.enabled)
            {

                this.harvestable.enabled = true;
                // Shows the Harvestable's remaining amount on its text as soon as the corpse
                // becomes a resource.
                this.harvestable.RemainingText.text = this.harvestable.ResourcesRemaining.ToString();

                // A disabled Fightable is excluded from the enabled-Fightable counts in
                // WinConditionManager and AntHill, so a dead enemy no longer blocks a win or keeps
                // the hill's slider visible.
                Fightable.enabled = false;
                HPSlider.gameObject.SetActive(false);
                gameObject.tag = "Resource";

                if (animator != null)
                {
                    animator.SetBool("Die", true);
                }
            }
        }

        public bool IsInsideSpawnRadius()
        {
            if (IsStatic)
                return Vector3.Distance(SpawnPoint.position, transform.position) < GetComponent<Attracts>().RadiusValue;
            else
                return true;
        }

        public void StartFightingAnimation()
        {
            if (animator != null)
            {
                animator.SetBool("Attack", true);
            }
        }

        public void StopFightingAnimation()
        {
            if (animator != null)
            {
                animator.SetBool("Attack", false);
            }
        }

        public void StopWalkingAnimation()
        {
            if (animator != null)
            {
                animator.SetBool("Walk", false);
            }
        }

        public void StartWalkingAnimation()
        {
            if (animator != null)
            {
                animator.SetBool("Walk", true);
            }
        }

        public void Update()
        {
            AI.Update();
        }

        public void OnTriggerEnter(Collider collider)
        {
            AI.OnTriggerEnter(collider);
        }

        public void OnTriggerStay(Collider collider)
        {
            AI.OnTriggerStay(collider);
        }

        public void UpdateUI()
        {
            // For example, a Fightable at 25 health with maxHealth 50 sets the slider to 0.5.
            HPSlider.value = (Fightable.Health / maxHealth);
        }
    }
}
