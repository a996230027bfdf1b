/*
 * Has an enemy fight one ant's Fightable, restarting the fight coroutine whenever none runs. It
 * pops when the ant is destroyed or the enemy leaves its spawn radius. If the enemy's own
 * Fightable is disabled, it pops and pushes DeadState.
 */
using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Enemies
{
	public class FightAntState: IAIState
	{
    Fightable fightable;
    Enemy enemy; 

    public FightAntState(Enemy enemy, Fightable fightable)  
    {
      this.enemy = enemy;
      this.fightable = fightable;
    }

    public void EnterState () {}
    public void ExitState() 
    {
      enemy.StopApproachingAndFighting();
      enemy.NavMeshAgent.ResetPath();
    }

    public void UpdateState()
    {
      if(fightable == null || !enemy.Fightable.enabled || !enemy.IsInsideSpawnRadius()) 
      {
        enemy.AI.RemoveCurrentState();

        if(!enemy.Fightable.enabled) 
        {
          enemy.AI.AddState(new DeadState(enemy));
        }
        return;
      }

      if(!enemy.Fightable.CoroutineRunning) {
        enemy.StartApproachingAndFighting(fightable);
      }
    }

    public void OnTriggerEnter(Collider other) {}
    public void OnTriggerStay(Collider other) {}
	}
}
