/*
 * Adds a trigger sphere of radius RadiusValue at Awake and measures the distance from this object
 * to a position.
 */
using UnityEngine;
using survivAnt.Units;

namespace survivAnt.Behaviours
{
  public class Attracts : MonoBehaviour
  {
    public float RadiusValue;
    public SphereCollider attractingRadius;
    
    void Awake() 
    {
      // RadiusValue is read only here, so a change after Awake does not reach the collider.
      attractingRadius = gameObject.AddComponent<SphereCollider>();
      attractingRadius.radius = RadiusValue;
      attractingRadius.isTrigger = true;
    }

    // compute distance between colliders
    public float DistanceFromCenterOfPheromone(Vector3 position) {
      return Vector3.Distance(transform.position, position);
    }
  }
}
