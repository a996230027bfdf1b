/*
 * Ant unit that connects its Fightable, NavMeshAgent and Animator and passes Unity's Update and
 * trigger callbacks to an AIStateStack that starts in ExploreState. Combat stats are properties
 * with no storage of their own: they read and write the Fightable, and Speed reads and writes the
 * NavMeshAgent, so UpgradeManager's changes act on those components directly. Harvest stores
 * whatever Harvestable.HarvestResources returns for the MaxHarvest cap. The attract methods switch
 * one of two child colliders on or both off, changing the ant's layer each time.
 */
using System;
using survivAnt.AI;
using survivAnt.AI.Ants;
using survivAnt.Behaviours;
using survivAnt.Managers;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace survivAnt.Units
{
    public class Ant : MonoBehaviour, IUnit
    {
        public Slider HPSlider;

        public Image HarvestIcon;
        public AntTypes Type;

        // The AntHill this ant belongs to.
        public AntHill AntHill;

        /// <summary>
        /// These pass through to Fightable, which is assigned in Awake, so reading or writing them
        /// before Awake would throw.
        /// </summary>
        public float CurrentHealth { get { return this.Fightable.Health; } set { this.Fightable.Health = value; } }
        public int Attack { get { return this.Fightable.Attack; } set { this.Fightable.Attack = value; } }
        public int Defense { get { return this.Fightable.Defense; } set { this.Fightable.Defense = value; } }
        public float AttackCooldown { get { return this.Fightable.AttackCooldown; } set { this.Fightable.AttackCooldown = value; } }
        public float Speed
        {
            get { return NavMeshAgent.speed; }
            set { NavMeshAgent.speed = value; }
        }
        /// <summary>
        /// UpdateUI divides CurrentHealth by MaxHealth, so MaxHealth must hold the full health
        /// value for the slider to read correctly.
        /// </summary>
        public int CurrentHarvest { get; set; }
        public float MaxHealth { get; set; }
        public int MaxHarvest { get; set; }

        public NavMeshAgent NavMeshAgent { get; private set; }
        public AIStateStack AI { get; private set; }
        public Fightable Fightable { get; private set; }

        private Animator animator;
        private GameObject harvestAttractColliderHolder;
        private GameObject fightAttractColliderHolder;

        private void Awake()
        {
            animator = GetComponentInChildren<Animator>();
            NavMeshAgent = GetComponent<NavMeshAgent>();

            Fightable = GetComponent<Fightable>();
            // Gives the Fightable a back reference to this ant as its IUnit.
            Fightable.Unit = this;

            // The AI is built in Awake with this ant passed in, so ExploreState sees a
            // NavMeshAgent and Fightable that are already assigned.
            AI = new AIStateStack(new ExploreState(this));

            // Relies on child order: child 0 holds the harvest Attracts and child 1 the fight
            // Attracts. Reordering the prefab's children swaps their roles.
            harvestAttractColliderHolder = transform.GetChild(0).gameObject;
            fightAttractColliderHolder = transform.GetChild(1).gameObject;
        }

        private void Start()
        {
            // Both attract radii start off, and the HP slider and harvest icon start hidden.
            DisableAttracts();
            HPSlider.gameObject.SetActive(false);

            HarvestIcon.gameObject.SetActive(false);
        }

        public void Harvest(Harvestable resource)
        {
            if (resource != null)
            {
                // Replaces CurrentHarvest rather than adding to it. A null resource leaves the
                // current load unchanged.
                this.CurrentHarvest = resource.HarvestResources(MaxHarvest);
            }
        }

        public bool HasHarvest()
        {
            return CurrentHarvest > 0;
        }

        public bool IsMoveable()
        {
            return true;
        }

        public void StartApproachingAndFighting(Fightable enemy)
        {
            // The HP slider is shown only while a fight runs; StopApproachingAndFighting hides it
            // again.
            HPSlider.gameObject.SetActive(true);

            Fightable.CoroutineRunning = true;
            // The coroutine runs on the Fightable component, so it must be stopped through
            // Fightable.StopCoroutine, as the next method does.
            Fightable.Coroutine = Fightable.StartCoroutine(Fightable.ApproachingAndFighting(enemy));
        }

        public void StopApproachingAndFighting()
        {
            // Does nothing if no fight coroutine was ever started, and then leaves the slider as
            // it is.
            if (Fightable != null && Fightable.Coroutine != null)
            {
                Fightable.CoroutineRunning = false;
                Fightable.StopCoroutine(Fightable.Coroutine);
                HPSlider.gameObject.SetActive(false);
            }
        }

        public void Die()
        {
            Destroy(this.gameObject);
        }

        public void EnableHarvestAttracts()
        {
            // Turns on only the harvest radius and does not turn off the fight radius;
            // DisableAttracts is the method that clears both.
            harvestAttractColliderHolder.GetComponent<Attracts>().attractingRadius.enabled = true;
            gameObject.layer = 17;
        }

        public void EnableFightAttracts()
        {
            fightAttractColliderHolder.GetComponent<Attracts>().attractingRadius.enabled = true;
            gameObject.layer = 18;
        }

        public void DisableAttracts()
        {
            harvestAttractColliderHolder.GetComponent<Attracts>().attractingRadius.enabled = false;
            fightAttractColliderHolder.GetComponent<Attracts>().attractingRadius.enabled = false;
            gameObject.layer = 9;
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

        public void UpdateUI()
        {
            // For example, 30 current health with MaxHealth 40 gives a slider value of 0.75.
            HPSlider.value = (CurrentHealth / MaxHealth);
        }
    }
}
