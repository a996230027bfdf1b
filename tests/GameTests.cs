/*
 * xUnit tests that play the game through the static Play helpers: each test loads a scene or
 * starts the game, drives it with keys, button presses, clicks, hovers, single frames and waits,
 * then checks managers, units and named UI objects against the game's own configured values.
 * Conditions that take game time are polled with WaitUntil under a limit, and the test asserts the
 * returned flag, so a timeout fails the test instead of hanging it. State such as Time.timeScale,
 * Engine.SceneIndex, the day phase and ControlsManager.TagsVisible is static and read directly.
 * Buy and Night are shared by several tests, and Buy is reused to give the colony its upgrades.
 */
using System.Collections.Generic;
using System.Linq;
using survivAnt.AI.Ants;
using survivAnt.AI.Enemies;
using survivAnt.Behaviours;
using survivAnt.Managers;
using survivAnt.Spawning;
using survivAnt.Units;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using static survivAnt.Tests.Play;

namespace survivAnt.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Upgrade button names in the order Buy presses them; each numbered tier follows the one
        /// before it, and the upgrade test shows that a higher tier such as PowerOfNature2 starts
        /// non-interactable.
        /// </summary>
        private static readonly string[] AllUpgrades =
        {
            "GreenEnergy", "PowerOfNature1", "PowerOfNature2", "PowerOfNature3", "DefensiveMeasures1", "DefensiveMeasures2",
            "DefensiveMeasures3", "HarderBetterFasterStronger", "GodSaveTheQueen", "HusaksChildren", "BuyAlkaloidTeeth",
            "BuyQueensSteroids", "BuyGasOfHerMajesty", "BuyBloodyHell",
        };

        /// <summary>
        /// Reads the static phase without needing a DayNightManager instance, so it can be passed
        /// straight to WaitUntil as the condition.
        /// </summary>
        private static bool Night() => DayNightManager.Phase == Managers.DayNightPhase.Night;

        private static void Buy(params string[] upgrades)
        {
            Key(KeyCode.U);
            foreach (string upgrade in upgrades) Press(upgrade);
            Key(KeyCode.U);
            // After the panel is toggled shut, a short wait lets it settle, as the other tests do
            // before they check Time.timeScale after a panel toggle.
            Wait(0.4f);
        }

        [Fact]
        public void TheTutorialPausesTheGameUntilItsLastMessageAndShowsTheNightOnesOnce()
        {
            Load(1);
            var tutorial = Find<TutorialManager>();
            // Load(1) is used instead of StartGame here, and the first tutorial message is
            // expected straight away with time frozen at 0.
            Assert.Equal(tutorial.GameStartMessages[0], Text("TutorialText"));
            Assert.Equal(0, Time.timeScale);
            Key(KeyCode.I);
            Wait(0.5f);
            Assert.False(Shown("InfoPanel"));
            Press("Next");
            Assert.Equal(tutorial.GameStartMessages[1], Text("TutorialText"));
            Press("Next");
            // The third Next closes the box, so three start messages are expected, and time then
            // runs at scale 1.
            Press("Next");
            Assert.False(Shown("TutorialBox"));
            Assert.Equal(1, Time.timeScale);

            var dayNight = Find<DayNightManager>();
            // currentTimeOfDay is a fraction of the day, so this stops a quarter second before
            // 0.6. With a 100-second day, for example, that is 0.6 − 0.25/100 = 0.5975. The night
            // messages must then appear within one second.
            Assert.True(WaitUntil(() => dayNight.currentTimeOfDay >= 0.6f - 0.25f / dayNight.secondsInFullDay, 40));
            // U is pressed just before the night messages appear, and the upgrades panel must
            // still end up hidden under the tutorial.
            Key(KeyCode.U);
            Assert.True(WaitUntil(() => Shown("TutorialBox"), 1));
            Assert.Equal(tutorial.FirstNightMessages[0], Text("TutorialText"));
            Wait(0.5f);
            Assert.False(Shown("UpgradesPanel"));
            Assert.Equal(0, Time.timeScale);
            Press("Next");
            Press("Next");
            // Two presses finish the night messages. The 2-second wait then checks that the box
            // stays hidden, so the night messages show only once.
            Wait(2);
            Assert.False(Shown("TutorialBox"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void AntsSpawnAtTheSpawnPointWithTheirTypesProperties()
        {
            StartGame();
            var manager = Find<AntManager>();
            var seen = new HashSet<Ant>(FindAll<Ant>());
            // Right after the start, the prewarm batch and one regular batch exist. For example,
            // PrewarmSpawn 5 and SpawnRate 3 give 8 ants, all within 1 unit of the spawn point.
            Assert.Equal(manager.PrewarmSpawn + manager.SpawnRate, seen.Count);
            Assert.All(seen, a => Assert.True(Vector3.Distance(manager.SpawnPoint.position, a.transform.position) < 1));
            // The loop runs enough frames for one spawn interval plus 0.2 s. With a 10 s interval
            // and 0.02 s frames, that is 510 frames, so exactly one more batch of SpawnRate ants
            // appears.
            for (int i = 0; i < (manager.SpawnInterval + 0.2f) / survivAnt.Player.Program.FrameLength; i++)
            {
                Frame();
                // Taking the union across frames counts each ant once, even if it dies before the
                // final check.
                seen.UnionWith(FindAll<Ant>());
            }
            Assert.Equal(manager.PrewarmSpawn + 2 * manager.SpawnRate, seen.Count);
            Assert.All(seen, ant =>
            {
                // Any ant that is not a worker is checked against FighterProperties.
                AntProperties properties = ant.Type == AntTypes.Worker ? manager.WorkerProperties : manager.FighterProperties;
                Assert.Equal(properties.Harvest, ant.MaxHarvest);
                Assert.Equal(properties.Attack, ant.Attack);
                Assert.Equal(properties.Speed, ant.Speed);
                Assert.Equal(properties.Health, ant.MaxHealth);
                Assert.Same(manager.AntHill, ant.AntHill);
            });
        }

        [Fact]
        public void ResourcesFillTheSpawnPointsShowTheirAmountChangeStageAndRefillAtDawn()
        {
            StartGame();
            var spawner = Find<ResourceSpawner>();
            var resources = spawner.ResourcesParent.GetComponentsInChildren<Harvestable>();
            Assert.Equal(spawner.MaxNumberOfResources, resources.Length);
            Assert.All(resources, r => Assert.Equal(r.ResourcesRemaining.ToString(), r.RemainingText.text));
            Assert.All(resources, r => Assert.True(r.Stage1.activeSelf));

            Harvestable emptied = null;
            // The assignment inside the condition keeps the first resource whose Stage2 is active
            // for the checks below. The `r &&` part skips resources that are already destroyed.
            Assert.True(WaitUntil(() => (emptied = resources.FirstOrDefault(r => r && r.Stage2.activeSelf)) != null, 30));
            Assert.Equal(emptied.ResourcesRemaining.ToString(), emptied.RemainingText.text);
            // At least one resource must be used up and removed before dawn. The count must then
            // be back at the maximum one frame after day 2 begins.
            Assert.True(WaitUntil(() => spawner.GetResourcesCount() < spawner.MaxNumberOfResources, 50));
            Assert.True(WaitUntil(() => Find<DayNightManager>().DayNumber == 2, 60));
            Frame();
            Assert.Equal(spawner.MaxNumberOfResources, spawner.GetResourcesCount());
        }

        [Fact]
        public void AntsForageAndTheResourceCounterRises()
        {
            StartGame();
            bool harvesting = false;
            Assert.True(WaitUntil(() =>
            {
                // `|=` remembers whether any ant was ever harvesting during the wait, since that
                // state may be over by the time the counter passes 11.
                harvesting |= FindAll<Ant>().Any(a => a.AI.CurrentState is HarvestResourceState);
                return int.Parse(Text("Resources")) > 11;
            }, 30));
            Assert.True(harvesting);

            var prefab = Find<ResourceSpawner>().Resources[0].Prefab;
            // Two resources are placed far away. The ant targets the first one and hears of the
            // second through OnTriggerStay. After the first is destroyed, two frames must be
            // enough for the ant to head for the queued one.
            var gone = Object.Instantiate(prefab, new Vector3(100, 0, 100), Quaternion.identity);
            var queued = Object.Instantiate(prefab, new Vector3(-100, 0, 100), Quaternion.identity);
            var ant = Find<AntManager>().GetAllAnts()[0];
            ant.CurrentHarvest = 0;
            var state = new HarvestResourceState(ant, gone);
            ant.AI.AddState(state);
            state.OnTriggerStay(queued.GetComponent<Collider>());
            Object.Destroy(gone.gameObject);
            Frame();
            Frame();
            Assert.Equal(queued.transform.position, ant.NavMeshAgent.destination);
        }

        [Fact]
        public void AMarkerIsPlacedOnTheTerrainFadesAttractsAntsAndGoes()
        {
            StartGame();
            var manager = Find<PheromoneManager>();
            Key(KeyCode.F);
            Assert.True(manager.PlacingPheromone);
            // While the marker is being placed, its preview follows the pointer. Here it is
            // expected at height 20 above (8, 0, 3).
            Engine.SetPointer(new Vector3(8, 3, 0));
            Frame();
            Assert.Equal(new Vector3(8, 20, 3), FindAll<Pheromone>().Single().transform.position);

            // The click places the marker, ends placement mode and leaves the resource counter
            // reading 9. The placed marker is the only Pheromone with EnableFade set.
            Click(8, 3);
            var marker = FindAll<Pheromone>().Single(p => p.EnableFade);
            Assert.Equal("9", Text("Resources"));
            Assert.False(manager.PlacingPheromone);
            // The attracting sphere's world centre is its transform position plus its rotation
            // applied to center, the same sum SphereCollider uses, and it must sit on the ground
            // at the click point.
            Assert.Equal(new Vector3(8, 0, 3), marker.transform.position + marker.transform.rotation * marker.attractingRadius.center);
            Assert.True(WaitUntil(() => FindAll<Ant>().Any(a => a.AI.CurrentState is FollowPheromoneState), 5));
            Wait(5);
            // Five seconds after ants start following the marker, its projector alpha must be 0 to
            // three decimals. The marker must then be destroyed within 6 s, which is tested by
            // comparing it with null.
            Assert.Equal(0, marker.GetComponent<Projector>().material.color.a, 3);
            Assert.True(WaitUntil(() => marker == null, 6));
        }

        [Fact]
        public void EnemiesStandOnEverySpawnPointAndStaticOnesWalkBack()
        {
            StartGame();
            var spawner = Find<EnemySpawner>();
            var enemies = spawner.EnemyPopulation.GetComponentsInChildren<Enemy>();
            // Every spawn point must have an enemy that names it as its SpawnPoint and stands
            // within 2 units of it.
            Assert.All(spawner.EnemySpawnPointsParent.GetComponentsInChildren<SpawnPoint>(), point =>
                Assert.Contains(enemies, e => e.SpawnPoint == point.transform && Vector3.Distance(e.transform.position, point.transform.position) < 2));
            Assert.All(enemies, e => Assert.IsType<PatrolState>(e.AI.CurrentState));

            var beetle = enemies[0];
            // The beetle is pushed 3 units away and forced into FightAntState with no target.
            // Within 2 s it must drop back to PatrolState and be within 0.5 units of its spawn
            // point.
            beetle.transform.position += new Vector3(3, 0, 0);
            beetle.AI.AddState(new FightAntState(beetle, null));
            Wait(2);
            Assert.IsType<PatrolState>(beetle.AI.CurrentState);
            Assert.True(Vector3.Distance(beetle.SpawnPoint.position, beetle.transform.position) < 0.5f);
        }

        [Fact]
        public void AntsKillEnemiesAndCarryTheCorpsesHome()
        {
            StartGame();
            Enemy corpse = null;
            // An enemy whose Fightable is disabled is dead. Ants have up to 60 s to kill one.
            Assert.True(WaitUntil(() => (corpse = FindAll<Enemy>().FirstOrDefault(e => !e.Fightable.enabled)) != null, 60));
            var remains = corpse.GetComponent<Harvestable>();
            Assert.Equal(remains.ResourcesRemaining.ToString(), remains.RemainingText.text);
            // A dead enemy becomes a resource: it is tagged Resource, its Harvestable is enabled
            // and showing its amount, and its health bar is hidden. Ants then have up to 90 s to
            // start taking from it.
            Assert.Equal("Resource", corpse.tag);
            Assert.True(remains.enabled);
            Assert.False(corpse.HPSlider.gameObject.activeSelf);
            int amount = remains.ResourcesRemaining;
            Assert.True(WaitUntil(() => remains.ResourcesRemaining < amount, 90));
        }

        [Fact]
        public void DayAndNightChangeTheLightsTheMusicAndTheDayCount()
        {
            StartGame();
            var dayNight = Find<DayNightManager>();
            var audio = dayNight.GetComponent<AudioSource>();
            var music = dayNight.GetComponent<BGMManager>();
            var torches = Find<AntHill>().DefendPoints.Select(p => p.GetChild(0).gameObject).ToArray();
            Assert.Same(music.DayMusic, audio.clip);
            Assert.True(audio.isPlaying);

            // Night music starts between 0.65 and 0.66 of the day, before the Night phase begins.
            // One frame after that phase starts, the camp fire, the torches, the night light and
            // the shouts menu must all follow.
            Assert.True(WaitUntil(() => audio.clip == music.NightMusic, 45));
            Assert.InRange(dayNight.currentTimeOfDay, 0.65f, 0.66f);
            Assert.True(WaitUntil(Night, 15));
            Frame();
            Assert.True(dayNight.CampFire.activeSelf);
            Assert.All(torches, t => Assert.True(t.activeSelf));
            Assert.Equal(dayNight.NightIntensity, dayNight.Sun.intensity);
            Assert.True(Shown("ShoutsMenu"));
            // The TimeOfDay slider may lag currentTimeOfDay by up to 0.01, but it must never be
            // ahead of it.
            Assert.InRange(Get<Slider>("TimeOfDay").value, dayNight.currentTimeOfDay - 0.01f, dayNight.currentTimeOfDay);

            Assert.True(WaitUntil(() => dayNight.DayNumber == 2, 10));
            Assert.Equal("2", Text("DaysRemaining"));
            Assert.False(dayNight.CampFire.activeSelf);
            Assert.All(torches, t => Assert.False(t.activeSelf));
            Assert.Equal(dayNight.DayIntensity, dayNight.Sun.intensity);
            Assert.False(Shown("ShoutsMenu"));
            Assert.True(WaitUntil(() => audio.clip == music.DayMusic, 30));
            // By the next morning, every night-spawned enemy must be dead.
            Assert.DoesNotContain(Find<NightSpawnManager>().GetAllNightSpawnedEnemies(), e => e.Fightable.enabled);
        }

        [Fact]
        public void AntsGoHomeAndGuardAtNightAndGoBackAtDay()
        {
            StartGame();
            var dayNight = Find<DayNightManager>();
            var hill = Find<AntHill>();
            Assert.True(WaitUntil(() => dayNight.currentTimeOfDay >= 0.6f, 40));
            // Once 0.6 of the day has passed, within one second no ant may still be exploring or
            // harvesting.
            Assert.True(WaitUntil(() => !FindAll<Ant>().Any(a => a.AI.CurrentState is ExploreState || a.AI.CurrentState is HarvestResourceState), 1));

            Assert.True(WaitUntil(() => dayNight.currentTimeOfDay >= 0.86f, 20));
            // By 0.86, every guard has an empty load and is heading to one of the hill's
            // DefendPoints, and at least one guard is within 2 units of its point.
            var guards = FindAll<Ant>().Where(a => a.AI.CurrentState is DefendState).ToArray();
            Assert.NotEmpty(guards);
            Assert.All(guards, a => Assert.Equal(0, a.CurrentHarvest));
            Assert.All(guards, a => Assert.Contains(hill.DefendPoints, p => p.position == a.NavMeshAgent.destination));
            Assert.Contains(guards, a => Vector3.Distance(a.NavMeshAgent.destination, a.transform.position) < 2);

            Assert.True(WaitUntil(() => dayNight.DayNumber == 2, 10));
            // Within 5 s of day 2 beginning, no ant may still be defending or returning to the
            // hill.
            Assert.True(WaitUntil(() => !FindAll<Ant>().Any(a => a.AI.CurrentState is DefendState || a.AI.CurrentState is ReturnToHillState), 5));
        }

        [Fact]
        public void TheFirstNightsWaveComesFromEveryNightSpawnPointForTheHill()
        {
            StartGame();
            var spawner = Find<NightSpawnManager>();
            var hill = Find<AntHill>();
            Assert.False(hill.HPSlider.gameObject.activeSelf);
            Assert.True(WaitUntil(Night, 60));
            Frame();
            var wave = spawner.GetAllNightSpawnedEnemies();
            // The first wave is FirstNightGroup at each night spawn point. For example, a group of
            // 3 and 4 points give 12 enemies, all attacking the hill.
            Assert.Equal(spawner.FirstNightGroup.Count * spawner.NightEnemySpawnPointsParent.childCount, wave.Length);
            Assert.All(wave, e => Assert.IsType<AttackAntHillState>(e.AI.CurrentState));
            // The hill's health bar is hidden by day and shows once night has fallen.
            Assert.True(hill.HPSlider.gameObject.activeSelf);
            // Within 20 s, either the whole wave is dead or some enemy has switched to fighting
            // ants.
            Assert.True(WaitUntil(() => wave.All(e => !e.Fightable.enabled) || wave.Any(e => e.AI.CurrentState is FightAntState), 20));
        }

        [Fact]
        public void TheHillFallsToTheNightWavesAndTheLoseSceneLoadsThreeSecondsLater()
        {
            StartGame();
            var hill = Find<AntHill>();
            float fellAt = -1;
            Assert.True(WaitUntil(() =>
            {
                // This records the time of the first frame where the hill's health is 0 or less.
                // The `fellAt < 0` check stops later frames from overwriting it.
                if (fellAt < 0 && hill.Fightable.Health <= 0) fellAt = Time.time;
                return Engine.SceneIndex != 1;
            }, 400));
            Assert.Equal(2, Engine.SceneIndex);
            // Scene 2, the lose scene, must load 3 to 3.2 s after the fall; the extra 0.2 s allows
            // for frame steps.
            Assert.InRange(Time.time - fellAt, 3, 3.2f);
        }

        [Fact]
        public void AColonyThatBuysUpgradesOutlastsTheThreeNights()
        {
            StartGame();
            var dayNight = Find<DayNightManager>();
            bool boss = false;
            for (int day = 1; day <= 3; day++)
            {
                // Once more than half of each of days 1 to 3 has passed, Buy presses every upgrade
                // button. The run must then end in scene 3 rather than the lose scene 2.
                Assert.True(WaitUntil(() => dayNight.DayNumber == day && dayNight.currentTimeOfDay > 0.5f, 70));
                Buy(AllUpgrades);
            }
            Assert.True(WaitUntil(() =>
            {
                // The boss is detected by its instantiated clone name. `|=` is used because the
                // boss may be gone before the scene changes.
                boss |= FindAll<Enemy>().Any(e => e.name == "GiantAnteater(Clone)");
                return Engine.SceneIndex != 1;
            }, 200));
            Assert.Equal(3, Engine.SceneIndex);
            Assert.True(boss);
        }

        [Fact]
        public void TheInfoPanelShowsTheColonyAndPausesTheGame()
        {
            StartGame();
            var ants = Find<AntManager>();
            Key(KeyCode.I);
            Assert.True(Shown("InfoPanel"));
            Assert.Equal(ants.WorkerProperties.Attack.ToString(), Text("WorkerAttack"));
            Assert.Equal(ants.FighterProperties.Health.ToString(), Text("FighterHealth"));
            Assert.Equal(ants.GetAllAnts().Length.ToString(), Text("Population"));
            Assert.Equal(ants.SpawnInterval + " s", Text("SpawnInterval"));
            // The hill's health and defense are compared with fixed values, 200 and 5, not read
            // from the game.
            Assert.Equal("200", Text("HillHealth"));
            Assert.Equal("5", Text("HillDefense"));
            Wait(0.3f);
            Assert.Equal(0, Time.timeScale);

            Key(KeyCode.I);
            Wait(0.3f);
            Assert.False(Shown("InfoPanel"));
            Assert.Equal(1, Time.timeScale);
            // Once the panel is closed and time runs again, clicking at (0, 0) also opens the info
            // panel.
            Click(0, 0);
            Assert.True(Shown("InfoPanel"));
        }

        [Fact]
        public void AnUpgradeIsBoughtWhenAffordableAndReachesLiveAndLaterAnts()
        {
            StartGame();
            var ants = Find<AntManager>();
            Key(KeyCode.U);
            Assert.True(Shown("UpgradesPanel"));
            Assert.True(Get<Button>("GreenEnergy").interactable);
            // A locked tier is non-interactable, and its image has a green value of 0.
            Assert.False(Get<Button>("PowerOfNature2").interactable);
            Assert.Equal(0f, Get<Image>("PowerOfNature2").color.g);
            var live = ants.GetAllAnts();
            // The doubled harvests of the live ants are taken before the press, so the same ants
            // can be compared afterwards.
            var harvests = live.Select(a => a.MaxHarvest * 2).ToArray();
            int workerHarvest = ants.WorkerProperties.Harvest;
            int fighterHarvest = ants.FighterProperties.Harvest;

            Press("GreenEnergy");
            Assert.Equal("1", Text("Resources"));
            Assert.Equal(harvests, live.Select(a => a.MaxHarvest));
            Assert.Equal(workerHarvest * 2, ants.WorkerProperties.Harvest);
            Assert.False(Get<Button>("GreenEnergy").interactable);
            // After buying GreenEnergy, the counter reads 1, the button locks, and its image green
            // becomes 0.95.
            Assert.Equal(0.95f, Get<Image>("GreenEnergy").color.g);
            Assert.False(Get<Button>("PowerOfNature1").interactable);
            Key(KeyCode.U);
            Assert.True(WaitUntil(() => ants.GetAllAnts().Except(live).Any(), ants.SpawnInterval + 1));
            // Ants spawned after the purchase get double their type's harvest from before it. For
            // example, a worker with Harvest 2 gets 4.
            Assert.All(ants.GetAllAnts().Except(live), a => Assert.Equal(2 * (a.Type == AntTypes.Worker ? workerHarvest : fighterHarvest), a.MaxHarvest));
        }

        [Fact]
        public void AShoutActsForItsDurationThenCoolsDown()
        {
            StartGame();
            var shouts = Find<QueenShoutsManager>();
            // The shout is bought by day, and its button must be usable once night has come.
            Buy("BuyAlkaloidTeeth");
            Assert.True(WaitUntil(Night, 60));
            Frame();
            Assert.True(Get<Button>("AlkaloidTeeth").interactable);
            var ants = Find<AntManager>().GetAllAnts();
            var attacks = ants.Select(a => a.Attack).ToArray();
            var camera = Camera.main.transform.position;

            Key(KeyCode.Q);
            Frame();
            // One frame after Q, every ant's attack is doubled (3 becomes 6, for example), the
            // button locks, the camera moves and an effect clone exists.
            Assert.Equal(attacks.Select(a => a * 2), ants.Select(a => a.Attack));
            Assert.False(Get<Button>("AlkaloidTeeth").interactable);
            Assert.NotEqual(camera, Camera.main.transform.position);
            Assert.Contains(FindAll<Transform>(), t => t.name == "AlkaloidTeethEffect(Clone)");
            Wait(shouts.AlkaloidTeethDuration);
            // After the shout's duration, the camera is back within 0.001, and attacks are
            // restored.
            Assert.True(Vector3.Distance(camera, Camera.main.transform.position) < 0.001f);
            Assert.Equal(attacks, ants.Select(a => a.Attack));
            // The button must reopen within the part of the cooldown left after the duration.
            Assert.True(WaitUntil(() => Get<Button>("AlkaloidTeeth").interactable, shouts.AlkaloidTeethCoolDown - shouts.AlkaloidTeethDuration));
        }

        [Fact]
        public void GasAndBloodyHellWeakenWhatNightEnemiesFightWithUntilTheyEnd()
        {
            StartGame();
            // The game waits for at least 50 resources before the four shouts are bought.
            Assert.True(WaitUntil(() => int.Parse(Text("Resources")) >= 50, 40));
            Buy("BuyAlkaloidTeeth", "BuyQueensSteroids", "BuyGasOfHerMajesty", "BuyBloodyHell");
            Assert.True(WaitUntil(Night, 60));
            Frame();
            var spider = Find<NightSpawnManager>().GetAllNightSpawnedEnemies()[0].Fightable;

            Key(KeyCode.E);
            // Against the spider's base of (4, 8, 1), each effect is undone after 3 s. E halves
            // defense and doubles the attack cooldown but leaves attack alone. R quarters defense
            // and attack and quadruples the cooldown.
            Assert.Equal((2, 8, 2f), (spider.Defense, spider.Attack, spider.AttackCooldown));
            Wait(3);
            Assert.Equal((4, 8, 1f), (spider.Defense, spider.Attack, spider.AttackCooldown));
            Key(KeyCode.R);
            Assert.Equal((1, 2, 4f), (spider.Defense, spider.Attack, spider.AttackCooldown));
            Wait(3);
            Assert.Equal((4, 8, 1f), (spider.Defense, spider.Attack, spider.AttackCooldown));
        }

        [Fact]
        public void ThePauseMenuPausesShowsHelpAndQuitsToTheMenu()
        {
            StartGame();
            Key(KeyCode.Escape);
            Wait(0.3f);
            Assert.True(Shown("PauseMenu"));
            Assert.Equal(0, Time.timeScale);
            Press("Help");
            Wait(0.3f);
            Assert.True(Shown("HelpPanel"));
            Assert.False(Shown("PauseMenu"));
            // This click, with the extra argument 1, closes the help panel, and time runs again at
            // scale 1.
            Click(0, 0, 1);
            Wait(0.3f);
            Assert.False(Shown("HelpPanel"));
            Assert.Equal(1, Time.timeScale);

            Key(KeyCode.Escape);
            Wait(0.3f);
            Press("QuitToMenu");
            // Quitting from the paused menu loads scene 0 with the time scale back at 1.
            Assert.Equal(0, Engine.SceneIndex);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void TFlipsTheTags()
        {
            StartGame();
            // The test reads the starting value, so it holds whichever way the tags start.
            bool before = ControlsManager.TagsVisible;
            Key(KeyCode.T);
            Assert.Equal(!before, ControlsManager.TagsVisible);
            Key(KeyCode.T);
            Assert.Equal(before, ControlsManager.TagsVisible);
        }

        [Fact]
        public void PointingAtAnUpgradeShowsItsTooltipBesideIt()
        {
            StartGame();
            Key(KeyCode.U);
            Hover("GreenEnergy");
            Assert.True(Shown("Tooltip"));
            Assert.Equal("GreenEnergy", Text("TooltipName"));
            Assert.Equal(Get<survivAnt.UI.Tooltip>("GreenEnergy").Description, Text("TooltipDescription"));
            // The tooltip must sit exactly 30 units below the hovered button. Hovering nothing
            // hides it again.
            Assert.Equal(UITransform("GreenEnergy").position + Vector3.down * 30, UITransform("Tooltip").position);
            Hover(null);
            Assert.False(Shown("Tooltip"));
        }

        private static Transform UITransform(string name) => survivAnt.Player.Scenes.UI[name].transform;

        [Fact]
        public void PointingAtAButtonFadesItInAndOutAlsoWhilePaused()
        {
            StartGame();
            Key(KeyCode.U);
            Wait(0.3f);
            // With time frozen by the upgrades panel, the alpha must still reach 1 on hover and
            // 0.5 after it, each within 0.2 s, so the fade has to advance without scaled time.
            Assert.Equal(0, Time.timeScale);
            Hover("GreenEnergy");
            Wait(0.2f);
            Assert.Equal(1f, Get<Image>("GreenEnergy").color.a, 3);
            Hover(null);
            Wait(0.2f);
            Assert.Equal(0.5f, Get<Image>("GreenEnergy").color.a, 3);
        }

        [Fact]
        public void PostProcessingIsOnOnlyAtQualityLevelTwo()
        {
            // The quality level is set before each load, and the post-processing behaviour must
            // match the level in force when the scene loads.
            QualitySettings.SetQualityLevel(1);
            Load(1);
            Assert.False(Find<PostProcessingBehaviour>().enabled);
            QualitySettings.SetQualityLevel(2);
            Load(1);
            Assert.True(Find<PostProcessingBehaviour>().enabled);
        }

        [Fact]
        public void UnitBarsShowBelowTheHeightAndHideBehindPanels()
        {
            StartGame();
            var canvases = Find<AntManager>().GetAllAnts()[0].GetComponentsInChildren<Canvas>();
            Assert.All(canvases, c => Assert.True(c.enabled));
            // From 100 units up, only canvases tagged HarvestIcon stay enabled. Opening the info
            // panel then disables them all.
            Camera.main.transform.position = new Vector3(0, 100, 0);
            Frame();
            Assert.All(canvases, c => Assert.Equal(c.CompareTag("HarvestIcon"), c.enabled));
            Key(KeyCode.I);
            Assert.All(canvases, c => Assert.False(c.enabled));
        }
    }
}
