/*
 * Keeps daytime enemy groups at the SpawnPoints under EnemySpawnPointsParent. Start collects the
 * points and fills them, and RespawnEnemies can be called again to refill any point with no Enemy
 * in its hierarchy. Each group uses a random entry of EnemySpawnProperties, which must not be
 * empty, and is placed under EnemyPopulation.
 */
using System.Collections.Generic;
using survivAnt.Spawning;
using survivAnt.Units;
using UnityEngine;

namespace survivAnt.Managers
{
    public class EnemySpawner : MonoBehaviour
    {
        public List<EnemySpawnProperty> EnemySpawnProperties = new List<EnemySpawnProperty>();

        public Transform EnemySpawnPointsParent;
        public Transform EnemyPopulation;

        private SpawnPoint[] spawnPoints;

        private void Start()
        {
            spawnPoints = EnemySpawnPointsParent.GetComponentsInChildren<SpawnPoint>();

            RespawnEnemies();
        }

        // Check all possible spawn points and see if there is an enemy on any of them
        public void RespawnEnemies()
        {
            foreach (SpawnPoint point in spawnPoints)
            {
                if (point.GetComponentInChildren<Enemy>() == null)
                {
                    SpawnOnPoint(point);
                }
            }
        }

        private void SpawnOnPoint(SpawnPoint point)
        {
            EnemySpawnProperty spawnProperty = EnemySpawnProperties[Random.Range(0, EnemySpawnProperties.Count)];

            // The int Random.Range excludes its maximum, so 1 is added to reach MaxGroupSize.
            int groupSize = Random.Range(spawnProperty.MinGroupSize, spawnProperty.MaxGroupSize + 1);
            // Each member lands within one unit of the point on x and z, and records the point as
            // its SpawnPoint.
            for (int i = 0; i < groupSize; i++)
            {
                GameObject go = Instantiate(spawnProperty.Prefab, point.transform.position + GetRandomVectorInSquare(1),
                    Quaternion.identity, EnemyPopulation);

                Enemy enemy = go.GetComponent<Enemy>();
                enemy.SpawnPoint = point.transform;
            }
        }

        private Vector3 GetRandomVectorInSquare(float halfSize)
        {
            // Both horizontal axes are drawn from -halfSize to halfSize and y is left at 0, so the
            // spread stays level with the spawn point.
            return new Vector3(Random.Range(-halfSize, halfSize), 0, Random.Range(-halfSize, halfSize));
        }
    }
}
