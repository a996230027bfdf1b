/*
 * Night-time guarding for an ant. It walks to one defend point, stops within 2 units of it, and
 * pops itself when day returns so the state below resumes. A pheromone pushes FollowPheromoneState
 * on top. An enemy inside its spawn radius pushes FightEnemyState on top.
 */
using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Ants
{
	public class DefendState : IAIState
	{
    Ant ant;
    Transform point;

    public DefendState(Ant ant, Transform point) 
    {
      this.ant = ant;
      this.point = point;
    }

    public void EnterState() 
    {
      // With a null point no destination is set, and the ant stays where it stood.
      if( point != null) ant.NavMeshAgent.SetDestination(point.position);
    }

    public void UpdateState ()
    {
      if(ant.NavMeshAgent.remainingDistance < 2.0f) 
      {
        ant.NavMeshAgent.ResetPath();
      }

      // return to discovery action when day 
      if(DayNightManager.Phase == Managers.DayNightPhase.Day) 
      {
        ant.AI.RemoveCurrentState();
      }
    }

    public void ExitState () 
    {
    }

    public void OnTriggerEnter(Collider other)
    {
      if(other.CompareTag("Pheromone")) 
      {
        ant.AI.AddState(new FollowPheromoneState(ant, other.GetComponent<Pheromone>()));
      }
    }

    public void OnTriggerStay(Collider other)
    {
      if(other.CompareTag("Enemy"))
      {
        Enemy enemy = other.GetComponent<Enemy>();
        if(enemy.IsInsideSpawnRadius()) ant.AI.AddState(new FightEnemyState(ant, enemy));
     }
    }
  }
}
