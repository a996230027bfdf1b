/*
 * Builds the menu and game scenes in code and records their UI objects for the player. Register
 * gives Engine one builder per scene index, and each builder first clears the shared UI map, then
 * creates GameObjects through Create and assigns component fields directly. BuildGame puts every
 * manager on one object, then lays out the hill, light, ground and camera, the spawn rings, and
 * the ant, enemy, resource and marker templates under an inactive Prefabs parent. It finishes with
 * BuildCanvas, which binds buttons to those managers. Element is the only way objects enter UI,
 * and Program's screen, press and hover commands go through that map.
 */
using System;
using System.Collections.Generic;
using survivAnt.Behaviours;
using survivAnt.Behaviours.Destroy;
using survivAnt.MainMenu;
using survivAnt.Managers;
using survivAnt.Props;
using survivAnt.Spawning;
using survivAnt.UI;
using survivAnt.UI.Animations;
using survivAnt.Units;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

namespace survivAnt.Player
{
    /// <summary>
    /// Builds the menu (0) and game (1) scenes in code, as the Unity scenes would hold them. The lose (2) and
    /// win (3) scenes are not written, so they load empty.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The terrain's layer; the pheromone raycast mask is built from it as 1 &lt;&lt; 8 = 256,
        /// so the two must stay in step.
        /// </summary>
        public const int TerrainLayer = 8;

        /// <summary>The UI objects of the loaded scene by name, in the order they were built.</summary>
        public static readonly Dictionary<string, GameObject> UI = new Dictionary<string, GameObject>();

        /// <summary>
        /// Only indices 0 and 1 get builders, so loading 2 or 3 builds nothing.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(0, BuildMenu);
            Engine.RegisterScene(1, BuildGame);
        }

        /// <summary>
        /// The credits panel starts inactive, so the first screen lists the three menu buttons but
        /// not the credits text or Back.
        /// </summary>
        private static void BuildMenu()
        {
            // UI is static and survives scene loads; without clearing it, names from the previous
            // scene would linger, pointing at destroyed objects.
            UI.Clear();
            var canvas = Create("Canvas", null, typeof(Canvas));
            var menu = Create("MainMenu", canvas).AddComponent<MainMenuController>();
            // Element registers "Buttons" in UI, so the player can press Start, Credits and Quit
            // by name.
            menu.Buttons = Element("Buttons", canvas);
            AddButton("Start", menu.Buttons, menu.StartGame);
            AddButton("Credits", menu.Buttons, menu.DisplayCredits);
            AddButton("Quit", menu.Buttons, menu.QuitGame);
            menu.Credits = Element("CreditsPanel", canvas);
            Label("CreditsText", menu.Credits, "A colony game: forage by day, defend the hill by night.");
            AddButton("Back", menu.Credits, menu.BackToMenu);
            menu.Credits.SetActive(false);

            var wayPoints = Create("WayPointsParent", null);
            // Four waypoints 10 units from the origin on the x and z axes, all children of one
            // parent handed to the fox.
            foreach (var point in new[] { new Vector3(10, 0, 0), new Vector3(0, 0, 10), new Vector3(-10, 0, 0), new Vector3(0, 0, -10) })
            {
                Create("WayPoint", wayPoints, point).AddComponent<WayPoint>();
            }
            // The NavMeshAgent is created with the object, so it already exists when FoxBehavior
            // is added.
            var fox = Create("Fox", null, typeof(NavMeshAgent));
            fox.AddComponent<FoxBehavior>().WayPointsParent = wayPoints.transform;
        }

        private static void BuildGame()
        {
            UI.Clear();
            var prefabs = Create("Prefabs", null);
            // The prefab templates sit under this inactive parent; Unity's FindObjectOfType and
            // FindObjectsOfType skip inactive objects, so the templates never count as live ants
            // or enemies on the screen.
            prefabs.SetActive(false);

            var managers = Create("Managers", null);
            // All managers share one object, and Program's screen relies on that by fetching the
            // AudioSource and PheromoneManager through DayNightManager's GetComponent.
            var ui = managers.AddComponent<UIManager>();
            var resourceManager = managers.AddComponent<ResourceManager>();
            var antManager = managers.AddComponent<AntManager>();
            var upgrades = managers.AddComponent<UpgradeManager>();
            var shouts = managers.AddComponent<QueenShoutsManager>();
            var dayNight = managers.AddComponent<DayNightManager>();
            var music = managers.AddComponent<BGMManager>();
            var audio = managers.AddComponent<AudioSource>();
            var resourceSpawner = managers.AddComponent<ResourceSpawner>();
            var enemySpawner = managers.AddComponent<EnemySpawner>();
            var nightSpawner = managers.AddComponent<NightSpawnManager>();
            var winCondition = managers.AddComponent<WinConditionManager>();
            var pheromones = managers.AddComponent<PheromoneManager>();
            managers.AddComponent<ControlsManager>();
            var tutorial = managers.AddComponent<TutorialManager>();

            // The world: the hill with its defend points and torches, the sun, the campfire, the ground, the camera.
            var defendPoints = Create("DefendPoints", null);
            // Fightable and Rigidbody are created with the object, before AntHill is added.
            var hill = Create("AntHill", null, typeof(Fightable), typeof(Rigidbody));
            hill.tag = "AntHill";
            var antHill = hill.AddComponent<AntHill>();
            // The hill's combat values: 200 health, 5 defense and an attack cooldown of 1.
            antHill.Health = 200;
            antHill.Defense = 5;
            antHill.AttackCooldown = 1;
            // A trigger sphere of radius 3 around the hill.
            Trigger(hill, 3);
            Create("Mesh", hill, typeof(MeshRenderer));
            // Bar starts the slider at 1, so the hill's bar reads full until changed.
            antHill.HPSlider = Bar("HPBar", hill).GetComponent<Slider>();
            var points = new List<Transform>();
            // Four defend points at the corners of a square 10 units wide, centred on the origin.
            foreach (var position in new[] { new Vector3(5, 0, 5), new Vector3(-5, 0, 5), new Vector3(-5, 0, -5), new Vector3(5, 0, -5) })
            {
                var point = Create("DefendPoint", defendPoints, position, typeof(DefendPoint));
                // Each torch is a child placed at its defend point's position.
                Create("Torch", point, position, typeof(Torch), typeof(Light));
                points.Add(point.transform);
            }
            // The hill keeps its defend points in the order of the array above.
            antHill.DefendPoints = points.ToArray();

            dayNight.Sun = Create("Sun", null, typeof(Light)).GetComponent<Light>();
            dayNight.CampFire = Create("Campfire", null, new Vector3(0, 0, -6), typeof(Light));
            dayNight.DefendPoints = defendPoints;
            // One full day lasts 60 seconds.
            dayNight.secondsInFullDay = 60;

            var terrain = Create("Terrain", null, typeof(TerrainCollider));
            terrain.tag = "Terrain";
            // Layer 8 is what the pheromone raycast mask selects below.
            terrain.layer = TerrainLayer;

            // The camera sits 60 units above the origin.
            var camera = Create("Main Camera", null, new Vector3(0, 60, 0), typeof(Camera), typeof(PostProcessingBehaviour), typeof(QualityController));
            // Unity's Camera.main finds the camera tagged "MainCamera", which Program uses for the
            // camera line.
            camera.tag = "MainCamera";
            shouts.Camera = camera.transform;

            // Spawn points and the parents the spawned units live under.
            var antsPopulation = Create("AntsPopulation", null).transform;
            var resources = Create("Resources", null).transform;
            var enemies = Create("EnemyPopulation", null).transform;
            var nightEnemies = Create("NightEnemyPopulation", null).transform;
            // Ants spawn 2 units along z from the origin, the hill's position.
            antManager.SpawnPoint = Create("AntSpawnPoint", null, new Vector3(0, 0, 2), typeof(SpawnPoint)).transform;
            antManager.AntsPopulation = antsPopulation;
            // Spawn rings: 6 resource points at distance 12, 3 day-enemy points at 28 and 2
            // night-enemy points at 30; see SpawnPoints for the angles.
            resourceSpawner.SpawnPointsParent = SpawnPoints("ResourceSpawnPoints", 12, 6);
            resourceSpawner.ResourcesParent = resources;
            enemySpawner.EnemySpawnPointsParent = SpawnPoints("EnemySpawnPoints", 28, 3);
            enemySpawner.EnemyPopulation = enemies;
            nightSpawner.NightEnemySpawnPointsParent = SpawnPoints("NightEnemySpawnPoints", 30, 2);
            nightSpawner.NightEnemyPopulation = nightEnemies;
            // One night-enemy parent is shared by the night spawner, the day/night cycle, the win
            // check and the hill.
            dayNight.NightEnemyPopulationParent = nightEnemies;
            winCondition.NightEnemyPopulationParent = nightEnemies;
            antHill.NightEnemyPopulationParent = nightEnemies;

            // Prefabs, and blank placeholders for the art and sound.
            antManager.PrewarmSpawn = 6;
            antManager.SpawnRate = 2;
            antManager.SpawnInterval = 10;
            // Against workers, fighters have double health, attack and defense but carry 2 instead
            // of 5; both have cooldown 1 and speed 6.
            antManager.WorkerProperties = new AntProperties { Prefab = AntPrefab("WorkerAnt", AntTypes.Worker, prefabs), Health = 10, Attack = 2, Defense = 1, Harvest = 5, AttackCooldown = 1, Speed = 6 };
            antManager.FighterProperties = new AntProperties { Prefab = AntPrefab("FighterAnt", AntTypes.Fighter, prefabs), Health = 20, Attack = 4, Defense = 2, Harvest = 2, AttackCooldown = 1, Speed = 6 };
            // At most 6 resources at once; the two spawn chances add up to 1.
            resourceSpawner.MaxNumberOfResources = 6;
            resourceSpawner.Resources = new List<ResourceSpawnProperties>
            {
                new ResourceSpawnProperties { Prefab = ResourcePrefab("Leaves", 30, prefabs), ChanceToSpawn = 0.6f },
                new ResourceSpawnProperties { Prefab = ResourcePrefab("Berries", 15, prefabs), ChanceToSpawn = 0.4f },
            };
            // EnemyPrefab takes health, attack, defense, cooldown, speed, attract radius and the
            // static flag in that order; the beetle is static, so the screen does not count it
            // among the enemies of the night.
            enemySpawner.EnemySpawnProperties = new List<EnemySpawnProperty>
            {
                new EnemySpawnProperty { Prefab = EnemyPrefab("Beetle", 20, 3, 2, 1.5f, 4, 6, true, prefabs).gameObject, MinGroupSize = 1, MaxGroupSize = 3 },
            };
            // One spider template serves every night, so the three groups hold 1, 2 and 3
            // references to the same Enemy.
            var spider = EnemyPrefab("Spider", 30, 8, 4, 1, 4, 4, false, prefabs);
            nightSpawner.FirstNightGroup = new List<Enemy> { spider };
            nightSpawner.SecondNightGroup = new List<Enemy> { spider, spider };
            nightSpawner.ThirdNightGroup = new List<Enemy> { spider, spider, spider };
            // The final boss: 1500 health, 30 attack, 60 defense and a cooldown of 2; like the
            // spider it is not static.
            nightSpawner.FinalBoss = EnemyPrefab("GiantAnteater", 1500, 30, 60, 2, 3, 6, false, prefabs);

            // The marker template is tagged "Pheromone", and DestroyAfterTime is set to a Lifetime
            // of 10.
            var marker = Create("Pheromone", prefabs, typeof(DestroyAfterTime));
            marker.tag = "Pheromone";
            marker.GetComponent<DestroyAfterTime>().Lifetime = 10;
            var pheromone = marker.AddComponent<Pheromone>();
            pheromone.RadiusValue = 8;
            pheromone.ProjectorMaterial = new Material { name = "PheromoneMaterial" };
            pheromones.PheromonePrefab = marker;
            // The manager and the template share one material instance.
            pheromones.PheromoneMaterial = pheromone.ProjectorMaterial;
            pheromones.PheromonePrice = 2;
            // 1 << TerrainLayer = 256, the mask for layer 8 alone.
            pheromones.RaycastLayers = 1 << TerrainLayer;

            // Chained assignment gives all four shouts a duration of 3; the line below gives all
            // four a cooldown of 5.
            shouts.AlkaloidTeethDuration = shouts.QueensSteroidsDuration = shouts.GasOfHerMajestyDuration = shouts.BloodyHellDuration = 3;
            shouts.AlkaloidTeethCoolDown = shouts.QueensSteroidsCoolDown = shouts.GasOfHerMajestyCoolDown = shouts.BloodyHellCoolDown = 5;
            // The effect templates' names end in "Effect", so their copies end in "Effect(Clone)"
            // and show on the screen's effects line.
            shouts.AlkaloidTeethParticleEffect = Create("AlkaloidTeethEffect", prefabs);
            shouts.QueensStereoidsParticleEffect = Create("QueensSteroidsEffect", prefabs);
            shouts.GasOfHerMajestyParticleEffect = Create("GasOfHerMajestyEffect", prefabs);
            shouts.BloodyHellParticleEffect = Create("BloodyHellEffect", prefabs);
            // The clips hold no audio, only names; the screen's music line prints the playing
            // clip's name.
            music.DayMusic = new AudioClip { name = "DayMusic" };
            music.NightMusic = new AudioClip { name = "NightMusic" };
            // The audio source starts on the day clip.
            audio.clip = music.DayMusic;

            // Resources available at the start of the game.
            resourceManager.StartingResources = 11;
            // Upgrade prices; each three-tier upgrade costs 10, 20 and 30, and the shouts 5, 10,
            // 15 and 20.
            upgrades.PriceGreenEnergy = 10;
            upgrades.PricePowerOfNature1 = 10;
            upgrades.PricePowerOfNature2 = 20;
            upgrades.PricePowerOfNature3 = 30;
            upgrades.PriceDeffensiveMeasures1 = 10;
            upgrades.PriceDeffensiveMeasures2 = 20;
            upgrades.PriceDeffensiveMeasures3 = 30;
            upgrades.PriceHarderBetterFasterStronger = 20;
            upgrades.PriceGodSaveTheQueen = 25;
            upgrades.PriceHusaksChildren = 25;
            upgrades.PriceShoutAlkaloidTeeth = 5;
            upgrades.PriceShoutQueenStereoids = 10;
            upgrades.PriceShoutGasOfHerMajesty = 15;
            upgrades.PriceShoutBloodyHell = 20;

            // Messages for the game start; the first night has its own list below.
            tutorial.GameStartMessages = new List<string>
            {
                "Welcome, your majesty. Your ants forage by day: watch the resource counter grow.",
                "Press F to place a marker, I for the colony's info and U for upgrades.",
                "Survive three nights and the colony wins.",
            };
            tutorial.FirstNightMessages = new List<string>
            {
                "Night falls: the ants go home and guard the hill.",
                "At night, Q W E R shout the queen's orders you have bought.",
            };

            // The canvas is built last so its buttons can bind to the manager instances created
            // above.
            BuildCanvas(ui, upgrades, shouts, pheromones, tutorial);
        }

        /// <summary>
        /// Builds the game HUD. Every object made through Label, Panel, Line, AddButton or Upgrade
        /// is registered in UI under its name.
        /// </summary>
        private static void BuildCanvas(UIManager ui, UpgradeManager upgrades, QueenShoutsManager shouts, PheromoneManager pheromones, TutorialManager tutorial)
        {
            var canvas = Create("Canvas", null, typeof(Canvas));
            // Labels start with the given text; empty text shows on the screen as "".
            ui.resourceDisplayText = Label("Resources", canvas, "");
            ui.TimeOfDaySlider = Element("TimeOfDay", canvas).AddComponent<Slider>();
            ui.DaysRemaining = Label("DaysRemaining", canvas, "3");

            // Panel gives an Image with alpha 0, so its colour prints as fully transparent.
            ui.InfoPanel = Panel("InfoPanel", canvas);
            ui.WorkerHealthText = Label("WorkerHealth", ui.InfoPanel, "");
            ui.WorkerAttackText = Label("WorkerAttack", ui.InfoPanel, "");
            ui.WorkerDefenseText = Label("WorkerDefense", ui.InfoPanel, "");
            ui.WorkerSpeedText = Label("WorkerSpeed", ui.InfoPanel, "");
            ui.WorkerCooldownText = Label("WorkerCooldown", ui.InfoPanel, "");
            ui.WorkerHarvestText = Label("WorkerHarvest", ui.InfoPanel, "");
            ui.FighterHealthText = Label("FighterHealth", ui.InfoPanel, "");
            ui.FighterAttackText = Label("FighterAttack", ui.InfoPanel, "");
            ui.FighterDefenseText = Label("FighterDefense", ui.InfoPanel, "");
            ui.FighterSpeedText = Label("FighterSpeed", ui.InfoPanel, "");
            ui.FighterCooldownText = Label("FighterCooldown", ui.InfoPanel, "");
            ui.FighterHarvestText = Label("FighterHarvest", ui.InfoPanel, "");
            ui.CurrentPopulationText = Label("Population", ui.InfoPanel, "");
            ui.SpawnIntervalText = Label("SpawnInterval", ui.InfoPanel, "");
            ui.SpawnRateText = Label("SpawnRate", ui.InfoPanel, "");
            ui.AntHillHealthText = Label("HillHealth", ui.InfoPanel, "");
            ui.AntHillDefenseText = Label("HillDefense", ui.InfoPanel, "");

            // The tooltip window holds two labels, and every upgrade button's Tooltip points at
            // it.
            var tooltip = Element("Tooltip", canvas).AddComponent<TooltipElement>();
            tooltip.Name = Label("TooltipName", tooltip.gameObject, "");
            tooltip.Description = Label("TooltipDescription", tooltip.gameObject, "");
            ui.Tooltip = tooltip.gameObject;
            // The tooltip starts inactive, so its name and description labels are missing from the
            // first screen.
            ui.Tooltip.SetActive(false);

            // Each upgrade button carries a Tooltip with its name and description; the lines
            // between tiers are plain Images kept on UIManager.
            var panel = ui.UpgradesPanel = Panel("UpgradesPanel", canvas);
            ui.GreenEnergyButton = Upgrade("GreenEnergy", panel, upgrades.GreenEnergyUpgrade, tooltip, "Doubles what every ant carries.");
            ui.PowerOfNature1Button = Upgrade("PowerOfNature1", panel, upgrades.PowerOfNature1Upgrade, tooltip, "Workers +2 attack, fighters +3.");
            ui.PowerOfNatureLine1 = Line("PowerOfNatureLine1", panel);
            ui.PowerOfNature2Button = Upgrade("PowerOfNature2", panel, upgrades.PowerOfNature2Upgrade, tooltip, "Workers +2 attack, fighters +4.");
            ui.PowerOfNatureLine2 = Line("PowerOfNatureLine2", panel);
            ui.PowerOfNature3Button = Upgrade("PowerOfNature3", panel, upgrades.PowerOfNature3Upgrade, tooltip, "Workers +2 attack, fighters +5.");
            ui.DeffensiveMeasures1Button = Upgrade("DefensiveMeasures1", panel, upgrades.DefensiveMeasures1Upgrade, tooltip, "Every ant +3 defense.");
            ui.DefensiveMeasuresLine1 = Line("DefensiveMeasuresLine1", panel);
            ui.DeffensiveMeasures2Button = Upgrade("DefensiveMeasures2", panel, upgrades.DefensiveMeasures2Upgrade, tooltip, "Every ant +4 defense.");
            ui.DefensiveMeasuresLine2 = Line("DefensiveMeasuresLine2", panel);
            ui.DeffensiveMeasures3Button = Upgrade("DefensiveMeasures3", panel, upgrades.DefensiveMeasures3Upgrade, tooltip, "Every ant +5 defense.");
            ui.HarderBetterFasterStrongerButton = Upgrade("HarderBetterFasterStronger", panel, upgrades.HarderBetterFasterStrongerUpgrade, tooltip, "Ants attack and walk faster.");
            ui.GodSaveTheQueenButton = Upgrade("GodSaveTheQueen", panel, upgrades.GodSaveTheQueenUpgrade, tooltip, "One more ant a wave; the hill's health and defense doubled.");
            ui.HusaksChildrenButton = Upgrade("HusaksChildren", panel, upgrades.HusaksChildrenUpgrade, tooltip, "Three more ants a wave.");
            ui.ShoutAlkaloidTeethButton = Upgrade("BuyAlkaloidTeeth", panel, upgrades.ShoutAlkaloidTeethUpgrade, tooltip, "Shout: ants' attack doubled for a while.");
            ui.ShoutLine1 = Line("ShoutLine1", panel);
            ui.ShoutQueenStereoidsButton = Upgrade("BuyQueensSteroids", panel, upgrades.ShoutQueenStereoidsUpgrade, tooltip, "Shout: ants' health doubled for a while.");
            ui.ShoutLine2 = Line("ShoutLine2", panel);
            ui.ShoutGasOfHerMajestyButton = Upgrade("BuyGasOfHerMajesty", panel, upgrades.ShoutGasOfHerMajestyUpgrade, tooltip, "Shout: night enemies' defense halved, their attacks slowed.");
            ui.ShoutLine3 = Line("ShoutLine3", panel);
            ui.ShoutBloodyHellButton = Upgrade("BuyBloodyHell", panel, upgrades.ShoutBloodyHellUpgrade, tooltip, "Shout: night enemies quartered, ants halved.");

            // Shout buttons call QueenShoutsManager directly, one per shout.
            ui.ShoutsMenu = Element("ShoutsMenu", canvas);
            ui.ShoutAlkaloidTeeth = AddButton("AlkaloidTeeth", ui.ShoutsMenu, shouts.AlkaloidTeethShout);
            ui.ShoutQueensStereoids = AddButton("QueensSteroids", ui.ShoutsMenu, shouts.QueensSteroidsShout);
            ui.ShoutGasOfHerMajesty = AddButton("GasOfHerMajesty", ui.ShoutsMenu, shouts.GasOfHerMajestyShout);
            ui.ShoutBloodyHell = AddButton("BloodyHell", ui.ShoutsMenu, shouts.BloodyHellShout);

            // Resume, Help and QuitToMenu call UIManager's pause-menu methods.
            ui.PauseMenu = Panel("PauseMenu", canvas);
            AddButton("Resume", ui.PauseMenu, ui.TogglePauseMenu);
            AddButton("Help", ui.PauseMenu, ui.ShowHelpMenu);
            AddButton("QuitToMenu", ui.PauseMenu, ui.QuitToMenu);
            ui.HelpPanel = Panel("HelpPanel", canvas);
            Label("HelpText", ui.HelpPanel, "Forage by day, defend by night. F marker, I info, U upgrades, T tags, Q W E R shouts.");
            // The help panel starts inactive.
            ui.HelpPanel.SetActive(false);

            // A button placed straight on the canvas that starts marker placement through
            // PheromoneManager.
            AddButton("PlaceMarker", canvas, pheromones.PlacePheromoneButtonClicked);
            ui.TutorialBox = Element("TutorialBox", canvas);
            ui.TutorialText = Label("TutorialText", ui.TutorialBox, "");
            // Next advances the tutorial box.
            AddButton("Next", ui.TutorialBox, tutorial.Next);
        }

        /// <summary>
        /// Places count points evenly on a circle of the given distance around the origin, starting
        /// at 30 degrees. AngleAxis turns forward toward +x, so a point lands at (d sin a, 0, d cos
        /// a): with count 6 and distance 12, i = 0 gives a = 30 and (6, 0, 10.39); with count 2 the
        /// angles are 30 and 210.
        /// </summary>
        private static Transform SpawnPoints(string name, float distance, int count)
        {
            var parent = Create(name, null);
            for (int i = 0; i < count; i++)
            {
                Quaternion turn = Quaternion.AngleAxis(360f * i / count + 30, Vector3.up);
                Create("SpawnPoint", parent, turn * new Vector3(0, 0, distance), typeof(SpawnPoint));
            }
            return parent.transform;
        }

        /// <summary>
        /// Builds one ant template under the prefab parent. Harvest and fight attractors of radius
        /// 6 and 8, a body trigger of radius 1, and bars facing the camera that hold the HP slider
        /// and harvest icon.
        /// </summary>
        private static GameObject AntPrefab(string name, AntTypes type, GameObject prefabs)
        {
            var ant = Create(name, prefabs, typeof(Fightable), typeof(NavMeshAgent), typeof(Rigidbody));
            // The ant object goes on layer 9, and it and its attractor and body children are
            // tagged "Ant".
            ant.layer = 9;
            ant.tag = "Ant";
            ant.AddComponent<Ant>().Type = type;
            Attractor("HarvestAttractor", ant, 6);
            Attractor("FightAttractor", ant, 8);
            var body = Create("Body", ant);
            body.tag = "Ant";
            Trigger(body, 1);
            // The LookAtCamera object is what the screen's unit-bar count searches for canvases.
            var bars = Create("Bars", ant, typeof(LookAtCamera));
            ant.GetComponent<Ant>().HPSlider = Bar("HPBar", bars).GetComponent<Slider>();
            var icon = Create("HarvestIconCanvas", bars, typeof(Canvas));
            // The harvest icon's canvas is tagged "HarvestIcon", the same tag resource prefabs put
            // on their remaining-count canvas.
            icon.tag = "HarvestIcon";
            ant.GetComponent<Ant>().HarvestIcon = Create("HarvestIcon", icon, typeof(Image)).GetComponent<Image>();
            return ant;
        }

        private static void Attractor(string name, GameObject ant, float radius)
        {
            var attractor = Create(name, ant);
            attractor.tag = "Ant";
            attractor.AddComponent<Attracts>().RadiusValue = radius;
        }

        /// <summary>
        /// Builds one enemy template. NavMeshAgent speed, attract radius and combat values come
        /// from the arguments, with bars under a LookAtCamera object.
        /// </summary>
        private static Enemy EnemyPrefab(string name, int health, int attack, int defense, float cooldown, float speed, float radius, bool isStatic, GameObject prefabs)
        {
            var obj = Create(name, prefabs, typeof(Fightable), typeof(NavMeshAgent), typeof(Rigidbody));
            obj.tag = "Enemy";
            obj.GetComponent<NavMeshAgent>().speed = speed;
            obj.AddComponent<Attracts>().RadiusValue = radius;
            var enemy = obj.AddComponent<Enemy>();
            enemy.Health = health;
            enemy.Attack = attack;
            enemy.Defense = defense;
            enemy.AttackCooldown = cooldown;
            enemy.IsStatic = isStatic;
            var bars = Create("Bars", obj, typeof(LookAtCamera));
            enemy.HPSlider = Bar("HPBar", bars).GetComponent<Slider>();
            // Each enemy carries a disabled corpse Harvestable worth half its health, using
            // integer division: spider 30 gives 15, beetle 20 gives 10, boss 1500 gives 750. While
            // disabled it is left off the screen's resources line.
            var corpse = obj.AddComponent<Harvestable>();
            corpse.enabled = false;
            corpse.ResourcesRemaining = health / 2;
            corpse.RemainingText = Create("RemainingText", Create("RemainingCanvas", bars, typeof(Canvas)), typeof(Text)).GetComponent<Text>();
            return enemy;
        }

        /// <summary>
        /// A resource template with a trigger of radius 2, the given amount, three stage meshes and
        /// a remaining-count text.
        /// </summary>
        private static Harvestable ResourcePrefab(string name, int amount, GameObject prefabs)
        {
            var obj = Create(name, prefabs);
            obj.tag = "Resource";
            Trigger(obj, 2);
            var resource = obj.AddComponent<Harvestable>();
            resource.ResourcesRemaining = amount;
            // The three stage objects are what the screen reads to report stage 1, 2 or 3.
            resource.Stage1 = Create("Stage1", obj, typeof(MeshRenderer));
            resource.Stage2 = Create("Stage2", obj, typeof(MeshRenderer));
            resource.Stage3 = Create("Stage3", obj, typeof(MeshRenderer));
            var bars = Create("Bars", obj, typeof(LookAtCamera));
            var canvas = Create("RemainingCanvas", bars, typeof(Canvas));
            canvas.tag = "HarvestIcon";
            resource.RemainingText = Create("RemainingText", canvas, typeof(Text)).GetComponent<Text>();
            return resource;
        }

        private static void Trigger(GameObject obj, float radius)
        {
            // A sphere trigger of the given radius on the object itself.
            var collider = obj.AddComponent<SphereCollider>();
            collider.radius = radius;
            collider.isTrigger = true;
        }

        /// <summary>
        /// Wraps a slider in its own canvas named with a "Canvas" suffix and starts it at 1.
        /// </summary>
        private static GameObject Bar(string name, GameObject parent)
        {
            var canvas = Create(name + "Canvas", parent, typeof(Canvas));
            var slider = Create(name, canvas, typeof(Slider));
            slider.GetComponent<Slider>().value = 1;
            return slider;
        }

        /// <summary>
        /// Without an explicit position the object lands on its parent's position, or the origin
        /// when there is no parent.
        /// </summary>
        private static GameObject Create(string name, GameObject parent, params Type[] components) =>
            Create(name, parent, parent != null ? parent.transform.position : Vector3.zero, components);

        private static GameObject Create(string name, GameObject parent, Vector3 position, params Type[] components)
        {
            var obj = new GameObject(name, components);
            // worldPositionStays false, then the position is set afterwards as a world position,
            // so the object ends where asked whatever its parent's transform.
            obj.transform.SetParent(parent?.transform, false);
            obj.transform.position = position;
            return obj;
        }

        // A UI object, listed for the screen and for the player's press and hover commands.
        private static GameObject Element(string name, GameObject parent, params Type[] components)
        {
            // Every UI object gets a RectTransform on top of the given components, with a 160 by
            // 30 rect.
            var types = new List<Type>(components) { typeof(RectTransform) };
            var obj = Create(name, parent, types.ToArray());
            ((RectTransform)obj.transform).rect = new Rect(0, 0, 160, 30);
            // A later element with the same name replaces the earlier entry.
            UI[name] = obj;
            return obj;
        }

        private static Text Label(string name, GameObject parent, string text)
        {
            var label = Element(name, parent, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        private static GameObject Panel(string name, GameObject parent)
        {
            var panel = Element(name, parent, typeof(Image));
            panel.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            return panel;
        }

        private static Image Line(string name, GameObject parent) => Element(name, parent, typeof(Image)).GetComponent<Image>();

        private static Button AddButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
        {
            // Buttons get a half-transparent Image and an Animator with behaviours for the
            // Highlighted and Normal states.
            var obj = Element(name, parent, typeof(Image), typeof(Button), typeof(Animator));
            obj.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            obj.GetComponent<Animator>().AddBehaviour("Highlighted", new ButtonHighlightedAnimation());
            obj.GetComponent<Animator>().AddBehaviour("Normal", new UIButtonNormalAnimation());
            var button = obj.GetComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// An upgrade button: AddButton plus a Tooltip holding the button's name and description
        /// and pointing at the shared window.
        /// </summary>
        private static Button Upgrade(string name, GameObject parent, UnityEngine.Events.UnityAction onClick, TooltipElement window, string description)
        {
            var button = AddButton(name, parent, onClick);
            var tooltip = button.gameObject.AddComponent<Tooltip>();
            tooltip.TooltipWindow = window;
            tooltip.Name = name;
            tooltip.Description = description;
            return button;
        }
    }
}
