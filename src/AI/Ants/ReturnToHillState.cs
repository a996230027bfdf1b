/*
 * Walks an ant to a point within 1 unit of its hill. On touching the hill it unloads through
 * ResourceManager and replaces itself with a DefendState at a randomly chosen defend point. It
 * ignores all other triggers.
 */
using UnityEngine;

using survivAnt.Units;
using survivAnt.Managers;
using survivAnt.Behaviours;


namespace survivAnt.AI.Ants
{
	public class ReturnToHillState : IAIState
	{
		Ant ant;
		
		public ReturnToHillState(Ant ant) 
    {
      this.ant = ant;
		}
		
		public void EnterState() 
    {
      ant.NavMeshAgent.SetDestination(ant.AntHill.position + new Vector3((Random.Range(-1.0f,1.0f)), 0, (Random.Range(-1.0f,1.0f))));
		}

    public void UpdateState () {}
		public void ExitState() 
    {
		}
    public void OnTriggerEnter(Collider other) {}

    public void OnTriggerStay(Collider other)
    {
      // set to defend
      if(other.CompareTag("AntHill")) 
      {
        ResourceManager resourceManager = GameObject.FindObjectOfType<ResourceManager>();
        resourceManager.UnloadResources(ant);

        ant.AI.RemoveCurrentState();
        // Random.Range with int arguments excludes the upper bound, so the index stays inside
        // DefendPoints.
        ant.AI.AddState(new DefendState(ant, ant.AntHill.DefendPoints[Random.Range(0,ant.AntHill.DefendPoints.Length)].transform));
      }
    }
	}
}
