/*
 * Keeps the scene stocked with harvestable resources. On Start it caches every SpawnPoint under
 * SpawnPointsParent, then fills free points until the Harvestable count under ResourcesParent
 * reaches MaxNumberOfResources. Each filled point gets one prefab, picked by a cumulative roll
 * over the ChanceToSpawn values in Resources, and stores it in SpawnedObject so later calls skip
 * that point.
 */
namespace survivAnt.Managers
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    using survivAnt.Behaviours;
    using survivAnt.Spawning;
    using survivAnt.Utils;

    public class ResourceSpawner : MonoBehaviour
    {
        public int MaxNumberOfResources = 6;
        public Transform SpawnPointsParent;
        public Transform ResourcesParent;

        public List<ResourceSpawnProperties> Resources = new List<ResourceSpawnProperties>();

        private SpawnPoint[] spawnPoints;

        private void Start()
        {
            this.spawnPoints = this.SpawnPointsParent.GetComponentsInChildren<SpawnPoint>();

            this.SpawnResources();
        }

        public void SpawnResources()
        {
            // This is negative when more resources exist than the cap. Take then yields nothing,
            // so no point is filled.
            int missingResources = this.MaxNumberOfResources - this.GetResourcesCount();

            var rnd = new System.Random();
            var pointsToSpawn = this.spawnPoints.Where(point => point.SpawnedObject == null).Shuffle(rnd).Take(missingResources);
            foreach (var point in pointsToSpawn)
            {
                this.SpawnOnPoint(point);
            }
        }

        public int GetResourcesCount()
        {
            return this.ResourcesParent.GetComponentsInChildren<Harvestable>().Length;
        }

        private void SpawnOnPoint(SpawnPoint point)
        {
            var rndValue = Random.value;
            var chanceCounter = 0f;
            foreach (var resource in this.Resources)
            {
                // The chances form consecutive ranges. With chances 0.5 and 0.3, a roll of 0.6
                // misses [0, 0.5) and hits [0.5, 0.8). A roll of 0.9 hits neither, and the point
                // stays free for the next SpawnResources call.
                if (rndValue >= chanceCounter && rndValue < chanceCounter + resource.ChanceToSpawn)
                {
                    var spawnedHarvestable = Instantiate(resource.Prefab, point.transform.position, Quaternion.identity, this.ResourcesParent);
                    point.SpawnedObject = spawnedHarvestable.gameObject;
                }

                chanceCounter += resource.ChanceToSpawn;
            }
        }
    }
}
