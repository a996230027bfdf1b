/*
 * MonoBehaviour that only stores which GameObject was spawned at it.
 */
using survivAnt.Behaviours;
using UnityEngine;

namespace survivAnt.Spawning
{
    public class SpawnPoint : MonoBehaviour
    {

        public GameObject SpawnedObject { get; set; }
    }
}
