/*
 * Spawns the night waves once per night, when DayNightManager.Phase enters Night. The spawned flag
 * is set after a wave and cleared only when Phase is Day again, so ReturnHome does not reset it.
 * Nights 1 to 3 use the three configured groups, night 3 adds one final boss, and later nights
 * spawn nothing. Every night enemy has IsStatic cleared, gets a doubled attraction radius and is
 * given an AttackAntHillState aimed at the ant hill.
 */
using System.Collections.Generic;
using survivAnt.AI.Enemies;
using survivAnt.Spawning;
using survivAnt.Units;
using UnityEngine;

namespace survivAnt.Managers
{
    public class NightSpawnManager : MonoBehaviour
    {
        public Transform NightEnemySpawnPointsParent;
        public Transform NightEnemyPopulation;

        public List<Enemy> FirstNightGroup = new List<Enemy>();
        public List<Enemy> SecondNightGroup = new List<Enemy>();
        public List<Enemy> ThirdNightGroup = new List<Enemy>();

        public Enemy FinalBoss;

        private bool spawned;
        private AntHill antHill;
        private SpawnPoint[] enemyNightSpawnPoints;
        private DayNightManager dayNightManager;

        private void Awake()
        {
            dayNightManager = GetComponent<DayNightManager>();
        }

        private void Start()
        {
            enemyNightSpawnPoints = NightEnemySpawnPointsParent.GetComponentsInChildren<SpawnPoint>();
            antHill = FindObjectOfType<AntHill>();
        }

        private void Update()
        {
            if (DayNightManager.Phase == DayNightPhase.Night && !spawned)
            {
                // DayNumber is incremented only when the cycle wraps to a new day, so the night of
                // day 1 spawns FirstNightGroup.
                SpawnNight(dayNightManager.DayNumber);
                spawned = true;
            }

            if (DayNightManager.Phase == DayNightPhase.Day && spawned)
            {
                spawned = false;
            }
        }

        private void SpawnNight(int dayNumber)
        {
            switch (dayNumber)
            {
                case 1:
                    SpawnWave(FirstNightGroup);
                    break;
                case 2:
                    SpawnWave(SecondNightGroup);
                    break;
                case 3:
                    SpawnWave(ThirdNightGroup);
                    SpawnFinalBoss();
                    break;
            }
        }

        private void SpawnWave(List<Enemy> spawnList)
        {
            // Every prefab in the list is spawned at every point, so three points and a group of
            // two prefabs give six enemies.
            foreach (SpawnPoint enemySpawnPoint in enemyNightSpawnPoints)
            {
                foreach (Enemy enemyPrefab in spawnList)
                {
                    SpawnUnit(enemyPrefab, enemySpawnPoint);
                }
            }
        }

        private void SpawnFinalBoss()
        {
            SpawnPoint bossSpawnPoint = enemyNightSpawnPoints[Random.Range(0, enemyNightSpawnPoints.Length)];
            SpawnUnit(FinalBoss, bossSpawnPoint);
        }

        private void SpawnUnit(Enemy prefab, SpawnPoint point)
        {
            Enemy enemy = Instantiate(prefab, point.transform.position, Quaternion.identity, NightEnemyPopulation);

            enemy.SpawnPoint = point.transform;

            enemy.IsStatic = false;
            enemy.Attracts.attractingRadius.radius *= 2;
            enemy.AI.AddState(new AttackAntHillState(enemy, antHill));
        }

        /// <summary>
        /// Returns the enemies under NightEnemyPopulation, which is the parent that SpawnUnit gives
        /// every unit.
        /// </summary>
        public Enemy[] GetAllNightSpawnedEnemies()
        {
            return NightEnemyPopulation.GetComponentsInChildren<Enemy>();
        }
    }
}
