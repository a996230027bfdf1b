/*
 * Checks game rules by loading the game scene, setting fields on its managers and units directly,
 * calling game methods and asserting on the results. The shuffle and state-stack tests need no
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using survivAnt.AI;
using survivAnt.Behaviours;
using survivAnt.Managers;
using survivAnt.Spawning;
using survivAnt.Units;
using survivAnt.Utils;
using UnityEngine;
using Xunit;
using static survivAnt.Tests.Play;

namespace survivAnt.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Puts the amount into the first ant's carried harvest and unloads it, so the
        /// ResourceManager is credited through its normal unload path rather than by setting a
        /// total.
        /// </summary>
        private static void Afford(int amount)
        {
            var ant = Find<AntManager>().GetAllAnts()[0];
            ant.CurrentHarvest = amount;
            Find<ResourceManager>().UnloadResources(ant);
        }

        [Fact]
        public void DamageFollowsAttackAndDefenseAndAHitAsLargeAsTheHealthKills()
        {
            StartGame();
            var beetle = Find<EnemySpawner>().EnemyPopulation.GetComponentsInChildren<Enemy>()[0];
            var ant = Find<AntManager>().GetAllAnts()[0];
            ant.transform.position = beetle.transform.position;
            // Expected hit: attack scaled by 1 - 0.06d/(1 + 0.06d) for defense d. With defense 10
            // that is 1 - 0.6/1.6 = 0.625 of the attack.
            float damage = ant.Attack * (1 - 0.06f * beetle.Defense / (1 + 0.06f * beetle.Defense));

            ant.StartApproachingAndFighting(beetle.Fightable);
            Assert.Equal(beetle.Health - damage, beetle.Fightable.Health, 3);
            Assert.Equal(beetle.Fightable.Health / beetle.Health, beetle.HPSlider.value, 3);
            ant.StopApproachingAndFighting();
            // Setting health to exactly one hit makes the next hit land on zero, which tests that
            // a hit equal to the health kills.
            beetle.Fightable.Health = damage;
            ant.StartApproachingAndFighting(beetle.Fightable);
            Assert.Equal(0, beetle.Fightable.Health);
            Assert.False(beetle.Fightable.enabled);
            Assert.False(ant.Fightable.CoroutineRunning);

            var other = Find<EnemySpawner>().EnemyPopulation.GetComponentsInChildren<Enemy>()[1];
            other.transform.position = ant.transform.position;
            // Half a point of health should not survive one beetle hit. Unity's overloaded ==
            // reports the destroyed ant as null a frame later.
            ant.CurrentHealth = 0.5f;
            other.StartApproachingAndFighting(ant.Fightable);
            Frame();
            Assert.True(ant == null);
        }

        [Fact]
        public void UpgradeTiersAndTheShoutChainGoInOrderAndArePaidOnce()
        {
            StartGame();
            var upgrades = Find<UpgradeManager>();
            var ants = Find<AntManager>().GetAllAnts();
            Afford(500);
            // Tier 2 is refused before tier 1: it is not available, and calling it does not mark
            // it used.
            Assert.False(upgrades.IsPowerOfNature2UpgradeAvailable());
            upgrades.PowerOfNature2Upgrade();
            Assert.False(upgrades.PowerOfNature2Used);
            // Expected attacks are computed before buying: fighters gain 3, other types 2.
            var attacks = ants.Select(a => a.Attack + (a.Type == AntTypes.Fighter ? 3 : 2)).ToArray();
            upgrades.PowerOfNature1Upgrade();
            Assert.Equal(attacks, ants.Select(a => a.Attack));
            Assert.Equal(0.5f, Find<UIManager>().PowerOfNatureLine1.color.a);
            Assert.Equal(1f, Find<UIManager>().PowerOfNatureLine1.color.r);
            // A second tier 1 purchase must change neither attacks nor resources. The expected
            // total of 511 minus the price means 11 resources were held before Afford added 500.
            upgrades.PowerOfNature1Upgrade();
            Assert.Equal(attacks, ants.Select(a => a.Attack));
            Assert.Equal(511 - upgrades.PricePowerOfNature1, Find<ResourceManager>().CollectedResources);
            Assert.False(upgrades.IsDeffensiveMeasures3UpgradeAvailable());
            upgrades.PowerOfNature2Upgrade();
            // Buying tier 2 turns the first line's red to 0.57, after tier 1 had set it to 1 with
            // alpha 0.5.
            Assert.Equal(0.57f, Find<UIManager>().PowerOfNatureLine1.color.r);

            // The shouts form a chain in which each is unavailable until the previous one is
            // bought: AlkaloidTeeth, QueenStereoids, GasOfHerMajesty, then BloodyHell, whose UI
            // object is expected active.
            Assert.False(upgrades.IsShoutQueenStereoidsUpgradeAvailable());
            upgrades.ShoutAlkaloidTeethUpgrade();
            Assert.False(upgrades.IsShoutGasOfHerMajestyUpgradeAvailable());
            upgrades.ShoutQueenStereoidsUpgrade();
            Assert.False(upgrades.IsShoutBloodyHellUpgradeAvailable());
            upgrades.ShoutGasOfHerMajestyUpgrade();
            upgrades.ShoutBloodyHellUpgrade();
            Assert.True(upgrades.ShoutBloodyHellPurchased);
            Assert.True(survivAnt.Player.Scenes.UI["BloodyHell"].activeSelf);
        }

        [Fact]
        public void HarvestingTakesWhatIsAskedUpToWhatIsLeftAndChangesTheStage()
        {
            StartGame();
            var prefab = Find<ResourceSpawner>().Resources[0].Prefab;
            var leaves = Object.Instantiate(prefab, new Vector3(100, 0, 100), Quaternion.identity);
            Frame();
            Assert.Equal(30, leaves.ResourcesRemaining);
            // Taking 11 of 30 returns 11, leaves 19 and moves the pile to stage 2. Taking 10 more
            // leaves 9 and moves it to stage 3.
            Assert.Equal(11, leaves.HarvestResources(11));
            Assert.Equal("19", leaves.RemainingText.text);
            Assert.True(leaves.Stage2.activeSelf && !leaves.Stage1.activeSelf);
            leaves.HarvestResources(10);
            Assert.True(leaves.Stage3.activeSelf && !leaves.Stage2.activeSelf);

            var ant = Find<AntManager>().GetAllAnts()[0];
            // The ant takes a full load of MaxHarvest, so a request for 20 gets only the 9 -
            // MaxHarvest that are left.
            ant.Harvest(leaves);
            Assert.Equal(ant.MaxHarvest, ant.CurrentHarvest);
            Assert.Equal(9 - ant.MaxHarvest, leaves.HarvestResources(20));
            Assert.Equal(0, leaves.ResourcesRemaining);
            Frame();
            Assert.True(leaves == null);
        }

        [Fact]
        public void ResourcesSpawnByTheirChancesOnFreePointsUpToTheMaximum()
        {
            StartGame();
            var spawner = Find<ResourceSpawner>();
            var leaves = spawner.Resources[0].Prefab;
            var berries = spawner.Resources[1].Prefab;
            // Destroy takes effect only at the end of the frame in Unity, hence the Frame before
            // spawning.
            foreach (var resource in spawner.ResourcesParent.GetComponentsInChildren<Harvestable>()) Object.Destroy(resource.gameObject);
            Frame();

            spawner.Resources = new List<ResourceSpawnProperties>
            {
                new ResourceSpawnProperties { Prefab = leaves, ChanceToSpawn = 0 },
                new ResourceSpawnProperties { Prefab = berries, ChanceToSpawn = 0 },
            };
            spawner.SpawnResources();
            Assert.Equal(0, spawner.GetResourcesCount());

            // With berries at chance 1 and a maximum of 4, exactly four berries must fill distinct
            // points. Unity names prefab instances with a "(Clone)" suffix.
            spawner.Resources[1].ChanceToSpawn = 1;
            spawner.MaxNumberOfResources = 4;
            spawner.SpawnResources();
            var spawned = spawner.ResourcesParent.GetComponentsInChildren<Harvestable>();
            Assert.Equal(4, spawned.Length);
            Assert.All(spawned, r => Assert.Equal("Berries(Clone)", r.name));
            Assert.Equal(4, spawned.Select(r => r.transform.position).Distinct().Count());
        }

        [Fact]
        public void TheShuffleYieldsEveryElementOnceAndAnyCanComeFirst()
        {
            var elements = Enumerable.Range(0, 10).ToArray();
            // Sorting a seeded shuffle back must give the original range, so each element appears
            // exactly once. Across 300 seeds, each of the ten elements must come first at least
            // once.
            Assert.Equal(elements, elements.Shuffle(new System.Random(1)).OrderBy(e => e));
            var firsts = Enumerable.Range(0, 300).Select(seed => elements.Shuffle(new System.Random(seed)).First()).Distinct();
            Assert.Equal(elements, firsts.OrderBy(e => e));
        }

        [Fact]
        public void EscapeClosesAPanelThenCancelsPlacingThenTogglesThePauseMenu()
        {
            StartGame();
            var pheromones = Find<PheromoneManager>();
            // U opens the upgrades panel and F starts placing, so the first Escape must close only
            // the panel and leave placing on.
            Key(KeyCode.U);
            Key(KeyCode.F);
            Key(KeyCode.Escape);
            Wait(0.3f);
            Assert.False(Shown("UpgradesPanel"));
            Assert.True(pheromones.PlacingPheromone);
            // The second Escape cancels placing without opening the pause menu. Only the third
            // opens it, and the fourth closes it.
            Key(KeyCode.Escape);
            Assert.False(pheromones.PlacingPheromone);
            Assert.False(Shown("PauseMenu"));
            Key(KeyCode.Escape);
            Assert.True(Shown("PauseMenu"));
            Key(KeyCode.Escape);
            Wait(0.3f);
            Assert.False(Shown("PauseMenu"));
        }

        [Fact]
        public void AMarkerNeedsItsPriceAndPlacingCanBeCancelled()
        {
            StartGame();
            var pheromones = Find<PheromoneManager>();
            Find<UpgradeManager>().GreenEnergyUpgrade();
            // F starts placing, and a left click at (8, 3) must leave no fading marker while
            // placing stays on. Pressing F again turns placing off.
            Key(KeyCode.F);
            Click(8, 3);
            Assert.DoesNotContain(FindAll<Pheromone>(), p => p.EnableFade);
            Assert.True(pheromones.PlacingPheromone);
            Key(KeyCode.F);
            Assert.False(pheromones.PlacingPheromone);
            Press("PlaceMarker");
            Assert.True(pheromones.PlacingPheromone);
            // The PlaceMarker button also starts placing, and a click with button 1 cancels it.
            Click(8, 3, 1);
            Assert.False(pheromones.PlacingPheromone);
        }

        [Fact]
        public void AShoutNeedsItsPurchaseAndTheNight()
        {
            StartGame();
            var shouts = Find<QueenShoutsManager>();
            Find<UpgradeManager>().ShoutAlkaloidTeethUpgrade();
            // AlkaloidTeeth is purchased yet still unavailable at this point, and pressing Q must
            // leave fighter attack unchanged.
            Assert.False(shouts.IsQueensSteroidsShoutAvailable());
            Assert.False(shouts.IsAlkaloidTeethShoutAvailable());
            var attack = Find<AntManager>().FighterProperties.Attack;
            Key(KeyCode.Q);
            Assert.Equal(attack, Find<AntManager>().FighterProperties.Attack);
        }

        /// <summary>
        /// Logs each call as a verb and its name into a shared list, so a test can assert the exact
        /// order in which the stack calls its states.
        /// </summary>
        private class RecordingState : IAIState
        {
            private readonly string name;
            private readonly List<string> log;

            public RecordingState(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            public void EnterState() => log.Add("enter " + name);
            public void UpdateState() => log.Add("update " + name);
            public void ExitState() => log.Add("exit " + name);
            public void OnTriggerEnter(Collider other) => log.Add("trigger " + name);
            public void OnTriggerStay(Collider other) => log.Add("stay " + name);
        }

        [Fact]
        public void OnlyTheTopStateRunsAndPoppingResumesTheOneBelow()
        {
            var log = new List<string>();
            // The constructor does not enter the first state: the expected log starts with "exit
            // a" when b is pushed.
            var stack = new AIStateStack(new RecordingState("a", log));
            stack.AddState(new RecordingState("b", log));
            stack.Update();
            stack.OnTriggerStay(null);
            // Popping exits b and re-enters a. Only the top state receives updates and triggers,
            // and popping the last state throws InvalidOperationException.
            stack.RemoveCurrentState();
            stack.Update();
            Assert.Equal(new[] { "exit a", "enter b", "update b", "stay b", "exit b", "enter a", "update a" }, log);
            Assert.Throws<System.InvalidOperationException>(() => stack.RemoveCurrentState());
        }
    }
}
