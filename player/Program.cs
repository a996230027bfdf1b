/*
 * Runs the game headless from typed commands. Main reads optional --seed and --quality pairs, has
 * Scenes build the scenes, loads the menu and prints every screen line. It then reads one command
 * per line until quit, end of input or a quit request from the game. Run turns each command into
 * engine input and steps frames. Print compares a fresh Screen() snapshot with the last one kept
 * in shown, so each command prints only what changed, and look prints everything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using survivAnt.MainMenu;
using survivAnt.Managers;
using survivAnt.Units;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

namespace survivAnt.Player
{
    /// <summary>
    /// Does Unity's part: loads the menu, steps frames, takes typed commands as the user's input and prints
    /// what the screen would show.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Seconds per simulated frame; every Engine.Step advances this much, so wait 3 runs 30
        /// frames.
        /// </summary>
        public const float FrameLength = 0.1f;

        /// <summary>
        /// The last snapshot printed, keyed by line label; Print replaces it after every print so
        /// the next diff is against what the user last saw.
        /// </summary>
        private static Dictionary<string, string> shown = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            // Arguments are read as flag/value pairs; a trailing flag without a value is ignored,
            // and an unknown flag is skipped together with the word after it.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
                else if (args[i] == "--quality") QualitySettings.SetQualityLevel(int.Parse(args[i + 1]));
            }
            // Builders must be registered before LoadScene, since loading index 0 runs the menu
            // builder.
            Scenes.Register();
            Engine.LoadScene(0);
            // shown is still empty here, so every line counts as changed and the whole first
            // screen prints.
            Print(false);

            string line;
            // Engine.QuitRequested lets the game's own quit end the loop, and a null ReadLine
            // means input ran out.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries makes repeated spaces harmless, and a blank line yields no
                // words and is skipped.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                // Nothing prints after a rejected command; look reprints every line, other
                // commands print only the differences.
                if (Run(words)) Print(words[0] == "look");
            }
        }

        // Returns false when the command or its name is unknown.
        private static bool Run(string[] words)
        {
            // Null for single-word commands; each case's guard checks the word count before
            // argument is used.
            string argument = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                // The invariant culture makes "0.5" parse the same whatever the machine's locale
                // is.
                case "wait" when words.Length == 2 && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    // Frames = Math.Round(seconds / 0.1), which rounds halves to even: wait 1.25
                    // gives 12.5, then 12 frames, and wait 0.04 gives 0 frames. The return skips
                    // the extra frame the other commands take.
                    for (int i = 0; i < Math.Round(seconds / FrameLength) && !Engine.QuitRequested; i++) Engine.Step(FrameLength);
                    return true;
                // Case is ignored, so "key f" and "key F" both give KeyCode.F; None is refused
                // because it stands for no key.
                case "key" when words.Length == 2 && Enum.TryParse(argument, true, out KeyCode key) && key != KeyCode.None:
                    Engine.PressKey(key);
                    break;
                // The first number goes into the vector's x and the second into its y, with z left
                // at 0.
                case "mouse" when words.Length == 3 && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float x) &&
                                  float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float z):
                    Engine.SetPointer(new Vector3(x, z, 0));
                    break;
                case "click" when words.Length == 1:
                    // Unity numbers mouse buttons from 0 for the left button; rclick uses 1, the
                    // right.
                    Engine.PressMouse(0);
                    break;
                case "rclick" when words.Length == 1:
                    Engine.PressMouse(1);
                    break;
                // Only names that Scenes registered as UI objects and that carry a Button pass;
                // any other name falls through to the unknown message.
                case "press" when words.Length == 2 && Scenes.UI.TryGetValue(argument, out GameObject pressed) && pressed.GetComponent<Button>() != null:
                    Engine.PressButton(pressed.GetComponent<Button>());
                    break;
                case "hover" when words.Length == 1:
                    // hover with no name clears the hovered object; the two-word form below sets
                    // it.
                    Engine.SetHovered(null);
                    break;
                case "hover" when words.Length == 2 && Scenes.UI.TryGetValue(argument, out GameObject hovered):
                    Engine.SetHovered(hovered);
                    break;
                case "look" when words.Length == 1:
                    // look neither sends input nor steps a frame; Main prints every line when it
                    // sees it.
                    return true;
                default:
                    // A guard that fails also lands here, so a known command with the wrong
                    // arguments is reported as unknown.
                    Console.WriteLine($"unknown: {string.Join(" ", words)} (commands: wait SECONDS, key NAME, mouse X Z, click, rclick, press NAME, hover [NAME], look, quit)");
                    return false;
            }
            // Every input command takes one frame so its effect is visible in the printout.
            int scene = Engine.SceneIndex;
            Engine.Step(FrameLength);
            // A scene loaded at the end of the frame shows after its first frame.
            if (Engine.SceneIndex != scene) Engine.Step(FrameLength);
            return true;
        }

        // Prints the lines of the screen that changed, or all of them.
        private static void Print(bool all)
        {
            // A fresh snapshot each time; it becomes shown once printed.
            var lines = Screen();
            foreach (var line in lines)
            {
                // A line prints when all is set, when its label is new, or when its text differs
                // from the last print.
                if (all || !shown.TryGetValue(line.Key, out string before) || before != line.Value) Console.WriteLine($"{line.Key}: {line.Value}");
            }
            // Labels that dropped out, such as a UI object turned inactive, print as "-". This
            // must run before shown is replaced.
            foreach (string gone in shown.Keys.Where(k => !lines.ContainsKey(k))) Console.WriteLine($"{gone}: -");
            shown = lines;
        }

        /// <summary>What the screen would show: the scene, its active UI objects and a few lines on the world.</summary>
        public static Dictionary<string, string> Screen()
        {
            // The scene index is always the first line, even for scenes with nothing in them.
            var lines = new Dictionary<string, string> { ["scene"] = Engine.SceneIndex.ToString() };
            // Unity's bool conversion skips destroyed objects, and activeInHierarchy skips objects
            // hidden directly or through a parent.
            foreach (var element in Scenes.UI.Where(e => e.Value && e.Value.activeInHierarchy))
            {
                lines["ui " + element.Key] = Describe(element.Value);
            }

            // Only the menu scene builds a fox, so in the game this line drops out.
            var fox = UnityEngine.Object.FindObjectOfType<FoxBehavior>();
            if (fox) lines["fox"] = $"at {fox.transform.position}";

            var dayNight = UnityEngine.Object.FindObjectOfType<DayNightManager>();
            // Scenes without a DayNightManager, which are the menu and the empty lose and win
            // scenes, end after the UI and fox lines.
            if (!dayNight) return lines;
            var campfire = dayNight.CampFire;
            var music = dayNight.GetComponent<AudioSource>();
            lines["day"] = $"day {dayNight.DayNumber}, {DayNightManager.Phase}, sun {dayNight.Sun.intensity:0.00}, night lights {(campfire.activeSelf ? "on" : "off")}, " +
                           $"music {(music.isPlaying ? music.clip.name : "none")}";

            var hill = UnityEngine.Object.FindObjectOfType<AntHill>();
            // Reads "fallen" when no AntHill exists or it has no Fightable.
            lines["hill"] = hill && hill.Fightable != null
                ? $"health {hill.Fightable.Health:0.#}, defense {hill.Fightable.Defense}, bar {(hill.HPSlider.gameObject.activeSelf ? $"{hill.HPSlider.value:0.00}" : "hidden")}"
                : "fallen";

            var ants = UnityEngine.Object.FindObjectsOfType<Ant>();
            // Count appends one count per AI state name, for example ", 4 Harvest, 2 Idle".
            lines["ants"] = $"{ants.Count(a => a.Type == AntTypes.Worker)} workers, {ants.Count(a => a.Type == AntTypes.Fighter)} fighters" +
                            Count(ants.Select(a => a.AI.CurrentState.GetType().Name)) + $", carrying {ants.Sum(a => a.CurrentHarvest)}";

            var enemies = UnityEngine.Object.FindObjectsOfType<Enemy>();
            // An enemy counts as alive while its Fightable is enabled; the rest are reported as
            // dead.
            var alive = enemies.Where(e => e.Fightable.enabled).ToArray();
            lines["enemies"] = $"{alive.Length} alive ({alive.Count(e => !e.IsStatic)} of the night), {enemies.Length - alive.Length} dead" +
                               Count(alive.Select(e => e.AI.CurrentState.GetType().Name + " " + Plain(e.name)));

            lines["night enemies"] = string.Join(", ", alive.Where(e => !e.IsStatic).Select(e =>
                $"{Plain(e.name)} health {e.Fightable.Health:0.#} attack {e.Fightable.Attack} defense {e.Fightable.Defense} cooldown {e.Fightable.AttackCooldown:0.##}"));

            // Disabled Harvestables are left out, so enemy corpses, which Scenes builds with a
            // disabled Harvestable, only appear once enabled.
            var resources = UnityEngine.Object.FindObjectsOfType<survivAnt.Behaviours.Harvestable>().Where(h => h.enabled);
            // The stage is 1 when Stage1 is active, else 2 when Stage2 is, else 3; resources
            // without Stage1 show no stage.
            lines["resources"] = string.Join(", ", resources.Select(h => $"{Plain(h.name)} {h.ResourcesRemaining}" +
                (h.Stage1 != null ? $" (stage {(h.Stage1.activeSelf ? 1 : h.Stage2.activeSelf ? 2 : 3)})" : "")));

            var pheromones = dayNight.GetComponent<PheromoneManager>();
            var markers = UnityEngine.Object.FindObjectsOfType<Pheromone>();
            // Markers with EnableFade are placed ones; the one without is the preview that follows
            // the pointer while placing. Without a Projector a marker's alpha prints as 1.00.
            var placed = markers.Where(p => p.EnableFade)
                .Select(p => p.GetComponent<Projector>() != null ? $"{p.GetComponent<Projector>().material.color.a:0.00}" : "1.00").ToArray();
            var preview = markers.FirstOrDefault(p => !p.EnableFade);
            lines["markers"] = $"{placed.Length} placed" + (placed.Length > 0 ? $" (alpha {string.Join(" ", placed)})" : "") + (pheromones.PlacingPheromone && preview
                ? $", placing at ({preview.transform.position.x:0.#}, {preview.transform.position.z:0.#})" : "");

            var camera = Camera.main;
            // Unit bars are the canvases under LookAtCamera objects, which Scenes gives to every
            // ant and enemy.
            var bars = UnityEngine.Object.FindObjectsOfType<LookAtCamera>().SelectMany(l => l.GetComponentsInChildren<Canvas>()).ToArray();
            lines["camera"] = $"at {camera.transform.position}, post-processing {(camera.GetComponent<PostProcessingBehaviour>().enabled ? "on" : "off")}, " +
                              $"tags {(ControlsManager.TagsVisible ? "shown" : "hidden")}, unit bars {bars.Count(c => c.enabled)} of {bars.Length} shown";

            // Matches instantiated copies whose names end in "Effect(Clone)", such as the shout
            // effects Scenes names "...Effect".
            var effects = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("Effect(Clone)")).Select(t => t.name);
            lines["effects"] = string.Join(", ", effects);
            return lines;
        }

        /// <summary>
        /// Joins text, slider value, button state and image colour for whichever of these
        /// components the object has, or "shown" when it has none.
        /// </summary>
        private static string Describe(GameObject element)
        {
            var parts = new List<string>();
            if (element.GetComponent<Text>() is Text text) parts.Add($"\"{text.text}\"");
            if (element.GetComponent<Slider>() is Slider slider) parts.Add($"value {slider.value:0.00}");
            if (element.GetComponent<Button>() is Button button) parts.Add(button.interactable ? "enabled" : "disabled");
            if (element.GetComponent<Image>() is Image image) parts.Add($"color {image.color.r:0.00} {image.color.g:0.00} {image.color.b:0.00} alpha {image.color.a:0.00}");
            return parts.Count > 0 ? string.Join(", ", parts) : "shown";
        }

        // A copy's name without Instantiate's "(Clone)".
        private static string Plain(string name) => name.Replace("(Clone)", "");

        /// <summary>
        /// Removes "State" from each name, groups equal names, sorts by name and writes ", N name"
        /// per group: Idle, Idle, Fight becomes ", 1 Fight, 2 Idle".
        /// </summary>
        private static string Count(IEnumerable<string> names) =>
            string.Concat(names.GroupBy(n => n.Replace("State", "")).OrderBy(g => g.Key).Select(g => $", {g.Count()} {g.Key}"));
    }
}
