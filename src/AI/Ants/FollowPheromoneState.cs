using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Ants
{
	/// <summary>
	/// Ant walking to a player-placed marker. Meeting another marker, an enemy or a resource
	/// replaces this state instead of stacking on top of it.
	/// </summary>
	public class FollowPheromoneState : IAIState
	{
    Ant ant;
    bool isBeingAttractedByPheromone;
    Pheromone target;

    public FollowPheromoneState(Ant ant, Pheromone target) 
    {
      this.ant = ant;
      this.target = target;
    }

    public void EnterState() 
    {
      // Aims 20 units below the marker's position rather than at the marker itself.
      ant.NavMeshAgent.SetDestination(target.transform.position - new Vector3(0, 20.0f, 0));
    }

    public void ExitState() 
    {
      ant.NavMeshAgent.ResetPath();
    }

    public void UpdateState ()
    {
      // A destroyed marker compares equal to null in Unity, so the ant gives up when its marker is
      // gone.
      if(target == null) ant.AI.RemoveCurrentState();
    }

    public void OnTriggerEnter(Collider other)
    {
      if (other.CompareTag("Pheromone")) 
			{
				// Remove-then-add keeps a chain of markers from growing the stack.
				ant.AI.RemoveCurrentState();
        ant.AI.AddState(new FollowPheromoneState(ant, other.GetComponent<Pheromone>()));
			}

      if (other.CompareTag("Enemy"))
      {
        Enemy enemy = other.GetComponent<Enemy>();
        if(enemy.IsInsideSpawnRadius()) 
        {
          ant.AI.RemoveCurrentState();
          ant.AI.AddState(new FightEnemyState(ant, enemy));
        }
      }

      if (other.CompareTag("Resource"))
      {
        ant.AI.RemoveCurrentState();
        ant.AI.AddState(new HarvestResourceState(ant, other.GetComponent<Harvestable>()));
      }
    }
    public void OnTriggerStay(Collider other) 
    {

    }
	}
}
