/*
 * Terminal state for a dead enemy. Entering clears its path, and every other callback is empty, so
 * nothing in this state pushes or pops another.
 */
using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;

namespace survivAnt.AI.Enemies
{
  public class DeadState : IAIState
  {
    Enemy enemy;

    public DeadState(Enemy enemy)  
    {
      this.enemy = enemy;
    }

    public void EnterState ()
    {
      enemy.NavMeshAgent.ResetPath();
    }

    public void UpdateState() {}
    public void ExitState() {}
    public void OnTriggerEnter(Collider other) {}
    public void OnTriggerStay(Collider other) {}
  }
}
