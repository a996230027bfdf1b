/*
 * Runs an ant's harvesting loop between resource nodes and the hill, driven by an inner
 * GoingToResource/GoingToHill flag. Near a node the ant harvests and heads home. Touching the hill
 * on the way home unloads through ResourceManager and turns the ant back. Nodes met along the way
 * are queued, and the state pops when the current node is gone and the queue is empty. Night
 * pushes ReturnToHillState, while pheromones, fighting ants and enemies inside their spawn radius
 * push their own states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Ants
{
	public class HarvestResourceState : IAIState
	{
    Ant ant;
    public Harvestable currentResource;
    /// <summary>
    /// Holds nodes waiting behind currentResource. Contains uses Harvestable.Equals, so two nodes
    /// at the same position count as one.
    /// </summary>
    private Queue<Harvestable> resources = new Queue<Harvestable>();

    private HarvestingStates CurrentState;
    private enum HarvestingStates {GoingToResource, GoingToHill};

		public HarvestResourceState(Ant ant, Harvestable currentResource) 
    {
      this.ant = ant;
      this.currentResource = currentResource;
		}
		
		public void EnterState() 
    {
      ant.EnableHarvestAttracts();
      ant.HarvestIcon.gameObject.SetActive(true);
      // An ant that already holds harvest, for example when resumed after a pushed state pops,
      // goes to the hill before collecting more.
      CurrentState = ant.HasHarvest() ? HarvestingStates.GoingToHill : HarvestingStates.GoingToResource;

      if(CurrentState == HarvestingStates.GoingToResource) {
        GoToResource();
      }
      if(CurrentState == HarvestingStates.GoingToHill) {
        GoToHill();
      }
		}

		public void ExitState() 
    {
      ant.DisableAttracts();
      ant.HarvestIcon.gameObject.SetActive(false);
    }

    public void UpdateState ()
    {
      // return back to hill
      if(DayNightManager.Phase != Managers.DayNightPhase.Day) 
      {
        ant.AI.AddState(new ReturnToHillState(ant));
      }

      // harvest
      else if(CurrentState == HarvestingStates.GoingToResource) {
        // A depleted node is destroyed and then reads as null; GoToResource heads for the next
        // queued node, or pops the state when none is left.
        if(currentResource == null) 
        {
          GoToResource();
          return;
        }

        // Being within 2 units counts as reaching the node, and one Harvest call is made per trip.
        if (ant.NavMeshAgent.remainingDistance < 2.0f)
        {
          ant.Harvest(currentResource);
          GoToHill();
        }
      }
    }

    private void GoToHill() {
      // Each trip ends at a point within 1 unit of the hill's position on x and z.
      ant.NavMeshAgent.SetDestination(ant.AntHill.position + new Vector3((Random.Range(-1.0f,1.0f)), 0, (Random.Range(-1.0f,1.0f))));
      CurrentState = HarvestingStates.GoingToHill;
    }

    private void GoToResource() {
      // The recursion skips queued nodes that have since been destroyed and read null. It stops on
      // a live node or an empty queue, so its depth is at most the queue length plus one.
      if(currentResource == null) 
      {
        if(resources.Count == 0) {
          ant.AI.RemoveCurrentState();
        } else {
          currentResource = resources.Dequeue();
          GoToResource();
        }
      } else {
        ant.NavMeshAgent.SetDestination(currentResource.transform.position);
        CurrentState = HarvestingStates.GoingToResource;
      }
    }

    public void OnTriggerEnter(Collider other)
    {
			if(other.CompareTag("Pheromone")) 
      {
        ant.AI.AddState(new FollowPheromoneState(ant, other.GetComponent<Pheromone>()));
			}

      if(other.CompareTag("Ant")) 
      {
        Ant helpant = other.GetComponentInParent<Ant>();
        if (helpant.AI.CurrentState.GetType() == typeof(FightEnemyState))
        {
          ant.AI.AddState(new FightEnemyState(ant, (helpant.AI.CurrentState as FightEnemyState).enemy));
        }
      }
    }

    public void OnTriggerStay(Collider other) 
    {
      // The flag check makes the hill trigger count only on the homeward leg, not while leaving.
      if(other.CompareTag("AntHill") && CurrentState == HarvestingStates.GoingToHill) 
      {
        ResourceManager resourceManager = GameObject.FindObjectOfType<ResourceManager>();
        resourceManager.UnloadResources(ant);
        GoToResource();
      }

      if(other.CompareTag("Resource"))
      {
        Harvestable newResource = other.GetComponent<Harvestable>();
        // Excluding currentResource keeps the node being worked from queuing behind itself.
        if(!resources.Contains(newResource) && currentResource != newResource) {
          resources.Enqueue(newResource);
        }
      }

      if (other.CompareTag("Enemy"))
      {
        Enemy enemy = other.GetComponent<Enemy>();
        if(enemy.IsInsideSpawnRadius()) ant.AI.AddState(new FightEnemyState(ant, enemy));
      }
    }
	}
}
