/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using survivAnt.Units;


namespace survivAnt
{
  public class DefendPoint : MonoBehaviour
  {
  }
}
