using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Ants
{
	/// <summary>
	/// Ant fighting one enemy. It leaves as soon as the enemy is destroyed, its Fightable is
	/// disabled, or it strays outside its spawn radius.
	/// </summary>
	public class FightEnemyState : IAIState
	{
    Ant ant;
    public Enemy enemy; 

		public FightEnemyState(Ant ant, Enemy enemy) 
    {
      this.ant = ant;
      this.enemy = enemy;
		}
		
		public void EnterState() 
    {
      ant.EnableFightAttracts();
		}

		public void ExitState() 
    {
      // Exiting always stops the fight coroutine, so popping this state ends the fight.
      ant.StopApproachingAndFighting();
      ant.DisableAttracts();
    }

    public void UpdateState ()
    {
      if(enemy == null || !enemy.Fightable.enabled || !enemy.IsInsideSpawnRadius()) 
      {
        ant.AI.RemoveCurrentState();
        return;
      }

      // start fight with enemy when alive 
      if(!ant.Fightable.CoroutineRunning) {
        ant.StartApproachingAndFighting(enemy.Fightable);
      }

    }

    public void OnTriggerEnter(Collider other)
    {
			if(other.CompareTag("Pheromone")) 
      {
				// Replaces the fight instead of stacking on it, so the ant doesn't return to this
				// enemy after following the marker.
				ant.AI.RemoveCurrentState();
        ant.AI.AddState(new FollowPheromoneState(ant, other.GetComponent<Pheromone>()));
			}
    }

    public void OnTriggerStay(Collider other) 
    {

    }

    public void OnTriggerExit(Collider other) 
    {
    }


	}
}
