/*
 * Loops a NavMeshAgent through the WayPoint children of WayPointsParent in hierarchy order,
 * wrapping to the first after the last.
 */
using UnityEngine;
using UnityEngine.AI;

namespace survivAnt.MainMenu
{
	[RequireComponent(typeof(NavMeshAgent))]
	public class FoxBehavior : MonoBehaviour
	{
   	public Transform WayPointsParent;
   	private WayPoint[] wayPoints;
   	private int currentWaypoint;
    
		private NavMeshAgent nma;

		void Start()
		{
      wayPoints = WayPointsParent.GetComponentsInChildren<WayPoint>();
      nma = GetComponent<NavMeshAgent>();
      nma.SetDestination(wayPoints[0].Position);
		}


    void Update() 
    {
      // Waiting out pathPending keeps a stale remainingDistance from advancing the index again
      // before the new path exists.
      if(!nma.pathPending && nma.remainingDistance < 1.0f) {
        currentWaypoint = (currentWaypoint + 1) % wayPoints.Length;
        nma.SetDestination(wayPoints[currentWaypoint].Position);
      }
    }
  }
}
