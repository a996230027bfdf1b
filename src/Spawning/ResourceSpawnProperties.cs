using System;
using survivAnt.Behaviours;
using UnityEngine;

namespace survivAnt.Spawning
{
    /// <summary>
    /// The properties used for spawning initial harvestables, whereby every antspawn prefab gets checked for
    /// spawning every resource with a chance for each.
    /// </summary>
    [Serializable]
    public class ResourceSpawnProperties
    {
        public Harvestable Prefab;
        /// <summary>
        /// Per-spawn-point chance for this resource, checked independently for each resource.
        /// </summary>
        public float ChanceToSpawn;
    }
}
