/*
 * Daytime wandering for an ant. On entry, and whenever the agent is within 1 unit of its goal, it
 * picks a random point up to 20 units away on x and z. At night it pushes ReturnToHillState. A
 * pheromone, a resource or an enemy inside its spawn radius pushes the matching state. Touching
 * another ant that is harvesting or fighting copies that ant's target.
 */
using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;


namespace survivAnt.AI.Ants
{
	public class ExploreState : IAIState
	{
		Ant ant;
		
		public ExploreState(Ant ant) {
      this.ant = ant;
		}
		
		public void EnterState() {
      Vector3 origin = ant.transform.position;
      // Each offset is drawn separately from [-20, 20] and y is kept. For example, from (5,0,5)
      // the goal could be (-12.3,0,18.7).
      ant.NavMeshAgent.SetDestination(new Vector3(origin.x + Random.Range(-20.0f, 20.0f), origin.y, origin.z + Random.Range(-20.0f, 20.0f)));
		}
		
		public void ExitState() 
    {
		}
		
		public void UpdateState() 
    {
      // return back to hill to defend
      if(DayNightManager.Phase != Managers.DayNightPhase.Day) 
      { 
        ant.AI.AddState(new ReturnToHillState(ant));
      } 
      // set new destination nearby if its near 
      else 
      {
        Vector3 origin = ant.transform.position;

        if(ant.NavMeshAgent.remainingDistance < 1.0f) 
        {
          ant.NavMeshAgent.SetDestination(new Vector3(origin.x + Random.Range(-20.0f, 20.0f), origin.y, origin.z + Random.Range(-20.0f, 20.0f)));
        }
      }
		}

		public void OnTriggerEnter (Collider other) {
			if(other.CompareTag("Pheromone")) {
        ant.AI.AddState(new FollowPheromoneState(ant, other.GetComponent<Pheromone>()));
			}

      if(other.CompareTag("Ant")) {
        // The Ant-tagged collider is resolved upward, so it may sit on a child of the Ant object.
        Ant helpant = other.GetComponentInParent<Ant>();
        // The type check is exact, and a harvest is copied only when the other ant's node is still
        // non-null.
        if(helpant.AI.CurrentState.GetType() == typeof(HarvestResourceState) && 
            ((helpant.AI.CurrentState as HarvestResourceState).currentResource != null))
        {
          ant.AI.AddState(new HarvestResourceState(ant, (helpant.AI.CurrentState as HarvestResourceState).currentResource));
        }
        else if (helpant.AI.CurrentState.GetType() == typeof(FightEnemyState))
        {
          ant.AI.AddState(new FightEnemyState(ant, (helpant.AI.CurrentState as FightEnemyState).enemy));
        }
      }
      
		}

    public void OnTriggerStay(Collider other)
    {
      if (other.CompareTag("Resource"))
      {
        ant.AI.AddState(new HarvestResourceState(ant, other.GetComponent<Harvestable>()));
      }

      if(other.CompareTag("Enemy"))
      {
        Enemy enemy = other.GetComponent<Enemy>();
        if(enemy.IsInsideSpawnRadius()) ant.AI.AddState(new FightEnemyState(ant, enemy));
      }
    }
  }
}
