/*
 * Drives an enemy against an ant hill. It walks to within 1 unit of the hill, and each update
 * starts the fight coroutine against the hill's Fightable when none runs. It pops once the hill is
 * destroyed or the enemy's Fightable is disabled. An ant in range pushes FightAntState on top, and
 * this state re-enters when that pops.
 */
using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Enemies
{
  public class AttackAntHillState : IAIState
  {
    AntHill antHill;
    Enemy enemy; 

    public AttackAntHillState(Enemy enemy, AntHill antHill)  
    {
      this.enemy = enemy;
      this.antHill = antHill;
    }

    public void EnterState ()
    {
      enemy.NavMeshAgent.SetDestination(antHill.transform.position + new Vector3((Random.Range(-1.0f,1.0f)), 0, (Random.Range(-1.0f,1.0f))));
      enemy.StartWalkingAnimation();
    }

    public void ExitState()
    {
      enemy.StopApproachingAndFighting();
    }

    public void UpdateState()
    {
      // leave this state when the hill is gone or the enemy is dead
      if(antHill == null || !enemy.Fightable.enabled)
      {
        enemy.AI.RemoveCurrentState();
        return;
      }

      if(!enemy.Fightable.CoroutineRunning) {
        enemy.StartApproachingAndFighting(antHill.Fightable);
      }
    }
    public void OnTriggerEnter(Collider other)
    {
      if(other.CompareTag("AntHill")) 
      {
        // Clearing the path here leaves any further movement to the fight coroutine.
        enemy.NavMeshAgent.ResetPath();
      }
    }

    public void OnTriggerStay(Collider other)
    {
      // attack nearby ants 
      if(other.CompareTag("Ant")) 
      {

        enemy.StopApproachingAndFighting();
        // The Fightable is read from the parent of the Ant-tagged collider.
        enemy.AI.AddState(new FightAntState(enemy, other.transform.parent.gameObject.GetComponent<Fightable>()));
      }
    }
  }
}
