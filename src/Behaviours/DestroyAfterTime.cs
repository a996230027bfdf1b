/*
 * Destroys its GameObject Lifetime seconds after Start, 5 by default.
 */
using UnityEngine;
using survivAnt.Units;

namespace survivAnt.Behaviours
{
  namespace Destroy
  {
    public class DestroyAfterTime : MonoBehaviour
    {
      public float Lifetime = 5.0f;
      void Start () 
      {
        Destroy(gameObject, Lifetime);
      }
    } 
  }

}
