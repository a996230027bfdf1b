/*
 * Idle behaviour for an enemy. On entry, a living enemy with IsStatic set walks to its spawn
 * point, and the walk animation stops within 0.5 units of the goal. An ant in range while the
 * enemy is inside its spawn radius pushes FightAntState. When that pops, EnterState runs again and
 * walks the enemy home.
 */
using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Enemies
{
  public class PatrolState : IAIState
  {
    Enemy enemy;

    public PatrolState(Enemy enemy) 
    {
      this.enemy = enemy;
    }

    public void EnterState()
    {
      // walk back to spawn 
      if(enemy.Fightable.enabled && enemy.IsStatic) {
        enemy.NavMeshAgent.SetDestination(enemy.SpawnPoint.position);
        enemy.StartWalkingAnimation();
      }
    }

    public void UpdateState()
    {
      if(enemy.NavMeshAgent.remainingDistance < 0.5f) 
      {
        enemy.StopWalkingAnimation();
      }
    }

    public void ExitState()
    {
      enemy.NavMeshAgent.ResetPath();
    }

    public void OnTriggerEnter(Collider other) {}

    public void OnTriggerStay(Collider other)
    {
      if(other.CompareTag("Ant") && enemy.IsInsideSpawnRadius()) {
        enemy.AI.AddState(new FightAntState(enemy, other.transform.parent.gameObject.GetComponent<Fightable>()));
      }
    }
  }
}
