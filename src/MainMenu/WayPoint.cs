/*
 * Marks a point in the scene and exposes its world position.
 */
using UnityEngine;

namespace survivAnt.MainMenu
{
    public class WayPoint : MonoBehaviour
    {
        public Vector3 Position => transform.position;
    }
}
