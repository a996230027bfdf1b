// Stand-in for Unity's time, input, application settings, scenes and the plain components the game uses
// (camera, light, material, projector, renderer, audio, animator, canvas) and its inspector attributes.
// They hold their values; nothing is drawn or heard. Not Unity's code; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each member keeps values that Engine or the game sets; no window, device, speaker or
    /// renderer is reached, so reads give back only what was stored.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None,
        E,
        Escape,
        F,
        I,
        Q,
        R,
        T,
        U,
        W
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool[] mouseButtonsDown = new bool[2];

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>
        /// Only buttons 0 and 1 exist, so index 2 throws, whereas Unity reads 2 as the middle
        /// button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseButtonsDown[button];

        /// <summary>A press lasts one frame, so the button is held only in that frame.</summary>
        public static bool GetMouseButton(int button) => mouseButtonsDown[button];
    }

    public static class Application
    {
        /// <summary>
        /// Only sets Engine.QuitRequested and the caller must stop stepping, where Unity ends the
        /// player.
        /// </summary>
        public static void Quit() => Engine.Quit();
    }

    public static class QualitySettings
    {
        private static int level = 2;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }

    /// <summary>Looks straight down: a screen point (x, y) is the world point (x, z).</summary>
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down);
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Projector : Behaviour
    {
        public float nearClipPlane;
        public float farClipPlane;
        public float fieldOfView;
        public float aspectRatio;
        public bool orthographic;
        public float orthographicSize;
        public int ignoreLayers;
        public Material material;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        private void Awake()
        {
            if (playOnAwake && clip != null) Play();
        }

        /// <summary>
        /// isPlaying never turns false again, unlike Unity, where it drops when a clip that does
        /// not loop ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>Holds its parameters and a state machine of named states with their behaviours.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        private readonly Dictionary<string, List<StateMachineBehaviour>> states = new Dictionary<string, List<StateMachineBehaviour>>();
        private string state = "Normal";

        public void SetBool(string name, bool value) => parameters[name] = value;

        /// <summary>The controller's layout: a behaviour on a named state.</summary>
        public void AddBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            if (!states.ContainsKey(stateName)) states[stateName] = new List<StateMachineBehaviour>();
            states[stateName].Add(behaviour);
        }

        public void Play(string stateName)
        {
            if (stateName == state) return;
            foreach (var behaviour in Behaviours(state)) behaviour.OnStateExit(this, default(AnimatorStateInfo), 0);
            state = stateName;
            foreach (var behaviour in Behaviours(state)) behaviour.OnStateEnter(this, default(AnimatorStateInfo), 0);
        }

        private IEnumerable<StateMachineBehaviour> Behaviours(string stateName) =>
            states.TryGetValue(stateName, out var list) ? list : Enumerable.Empty<StateMachineBehaviour>();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, whereas Unity adds the required component when this class is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadSceneAtEndOfFrame(sceneBuildIndex);
    }
}
