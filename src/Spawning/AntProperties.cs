using System;
using UnityEngine;

namespace survivAnt.Spawning
{
    /// <summary>
    /// Per-type spawn template. UpgradeManager changes these values so that ants spawned later
    /// inherit the upgrades.
    /// The properties that reach the descendants of the Ant class.
    /// </summary>
    [Serializable]
    public class AntProperties
    {
        public GameObject Prefab;
        public int Health;
        public int Attack;
        public int Defense;
        public int Harvest;
        public float AttackCooldown;
        public float Speed;
    }
}
