/*
 * Spawns the colony's ants at SpawnPoint under the AntsPopulation parent, each one a worker or a
 * fighter with roughly even odds, and copies the chosen AntProperties onto it. A repeating
 * coroutine adds SpawnRate ants every SpawnInterval seconds, and Start adds PrewarmSpawn more
 * once. Stats are copied at spawn time, so changes made later to the shared AntProperties objects
 * reach only ants spawned afterwards.
 */
using System.Collections;
using survivAnt.Spawning;
using survivAnt.Units;
using UnityEngine;

namespace survivAnt.Managers
{
    public class AntManager : MonoBehaviour
    {
        public int PrewarmSpawn;
        public int SpawnRate = 5;
        public int SpawnInterval = 5;
        public Transform SpawnPoint;
        public Transform AntsPopulation;
        public AntProperties WorkerProperties;
        public AntProperties FighterProperties;

        private AntHill antHill;

        public AntHill AntHill => antHill;

        private void Awake()
        {
            // antHill must be assigned before StartCoroutine, because a coroutine runs up to its
            // first yield at once, so the first batch is spawned inside this call.
            antHill = FindObjectOfType<AntHill>();
            StartCoroutine(SpawnAnts());
        }

        private void Start()
        {
            for (int i = 0; i < PrewarmSpawn; i++)
            {
                if (Random.value > 0.5)
                    SpawnAnt(WorkerProperties);
                else
                    SpawnAnt(FighterProperties);
            }
        }

        private IEnumerator SpawnAnts()
        {
            while (true)
            {
                for (int i = 0; i < SpawnRate; i++)
                {
                    if (Random.value > 0.5)
                        SpawnAnt(WorkerProperties);
                    else
                        SpawnAnt(FighterProperties);
                }

                yield return new WaitForSeconds(SpawnInterval);
            }
        }

        public Ant[] GetAllAnts()
        {
            // Ants are found as components under AntsPopulation, which is the parent that SpawnAnt
            // gives every ant.
            return AntsPopulation.GetComponentsInChildren<Ant>();
        }

        private void SpawnAnt(AntProperties properties)
        {
            Ant ant = Instantiate(properties.Prefab, SpawnPoint.position, SpawnPoint.rotation, AntsPopulation)
                .GetComponent<Ant>();

            ant.AntHill = antHill;
            ant.MaxHealth = properties.Health;
            ant.CurrentHealth = properties.Health;
            ant.Speed = properties.Speed;
            ant.Attack = properties.Attack;
            ant.Defense = properties.Defense;
            ant.AttackCooldown = properties.AttackCooldown;
            ant.CurrentHarvest = 0;
            ant.MaxHarvest = properties.Harvest;
        }
    }
}
