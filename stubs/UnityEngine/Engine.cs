// Stand-in for Unity's player loop, and the one stand-in-only entry that the player and the tests drive it
// through: scene builders, scene loads, frames and the next frame's input. Not Unity's code; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Frames are driven by hand: LoadScene builds a scene and sends Awake, and each Step copies
    /// the queued input, sends Start and Update, resumes coroutines, advances tweens, runs due
    /// destroys and then any pending scene load. Messages are found by name through reflection and
    /// cached per type, and a thrown error is logged so the frame goes on.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();

        private static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool building;
        private static int? sceneToLoad;
        private static int frame;

        private static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        private static readonly bool[] nextMouseButtons = new bool[2];
        private static Button nextButton;
        private static GameObject hovered;
        private static GameObject nextHovered;

        /// <summary>Build index of the loaded scene.</summary>
        public static int SceneIndex { get; private set; } = -1;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(int index, Action build) => sceneBuilders[index] = build;

        /// <summary>Loads a scene at once: the current objects go, the builder runs, then Awake.</summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject obj in objects.ToList()) DestroyNow(obj);
            coroutines.Clear();
            pendingDestroys.Clear();
            LeanTween.tweens.Clear();
            Physics.overlaps.Clear();
            hovered = nextHovered = null;
            building = true;
            try
            {
                if (sceneBuilders.TryGetValue(index, out Action build)) build();
            }
            finally
            {
                building = false;
            }
            SceneIndex = index;
            foreach (Component component in components.ToList())
            {
                if (component.gameObject.activeInHierarchy) Awake(component);
            }
        }

        public static void PressKey(KeyCode key) => nextKeys.Add(key);

        public static void PressMouse(int button) => nextMouseButtons[button] = true;

        public static void SetPointer(Vector3 screenPosition) => Input.mousePosition = screenPosition;

        public static void PressButton(Button button) => nextButton = button;

        /// <summary>The UI object under the pointer from the next frame on; null for none.</summary>
        public static void SetHovered(GameObject uiObject) => nextHovered = uiObject;

        /// <summary>Runs one frame of the given real length.</summary>
        public static void Step(float seconds)
        {
            // Physics runs once per Step and only when game time moves, whereas Unity steps
            // physics and FixedUpdate at a fixed rate, zero or more times a frame.
            frame++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.keysDown = new HashSet<KeyCode>(nextKeys);
            Input.mouseButtonsDown = (bool[])nextMouseButtons.Clone();
            nextKeys.Clear();
            Array.Clear(nextMouseButtons, 0, nextMouseButtons.Length);
            Button button = nextButton;
            nextButton = null;

            foreach (Component component in components.ToArray())
            {
                if (component.awoken && !component.started && Runs(component))
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }

            // Physics steps on game time, so triggers stop while timeScale is 0.
            if (Time.deltaTime > 0) Physics.Step();
            HandleInput(button);

            foreach (Component component in components.ToArray())
            {
                if (component.started && Runs(component))
                {
                    Send(component, "Update");
                }
            }

            StopInactiveCoroutines();
            foreach (Coroutine routine in coroutines.ToArray())
            {
                if (!routine.done && frame >= routine.readyFrame && Time.time >= routine.readyTime) Resume(routine);
            }
            coroutines.RemoveAll(c => c.done);

            LeanTween.Update();

            foreach (var pending in pendingDestroys.ToList())
            {
                if (pending.Value <= Time.time)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            components.RemoveAll(c => c.destroyed);

            if (sceneToLoad.HasValue)
            {
                int index = sceneToLoad.Value;
                sceneToLoad = null;
                LoadScene(index);
            }
        }

        private static void HandleInput(Button button)
        {
            if (nextHovered != hovered)
            {
                if (hovered) Point(hovered, false);
                hovered = nextHovered;
                if (hovered && hovered.activeInHierarchy) Point(hovered, true);
            }

            if (button && button.gameObject.activeInHierarchy && button.interactable) Invoke(() => button.onClick.Invoke());

            if (Input.GetMouseButtonDown(0) && Camera.main != null &&
                Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, Physics.DefaultRaycastLayers))
            {
                foreach (Component component in hit.collider.gameObject.components.ToArray()) Send(component, "OnMouseDown");
            }
        }

        // Pointer enter or exit on a UI object, with the button's Highlighted and Normal animator states.
        private static void Point(GameObject uiObject, bool enter)
        {
            foreach (Component component in uiObject.components.ToArray())
            {
                if (enter && component is IPointerEnterHandler enterHandler) Invoke(() => enterHandler.OnPointerEnter(new PointerEventData()));
                if (!enter && component is IPointerExitHandler exitHandler) Invoke(() => exitHandler.OnPointerExit(new PointerEventData()));
            }
            Animator animator = uiObject.GetComponent<Animator>();
            Selectable selectable = uiObject.GetComponent<Selectable>();
            if (animator != null && (selectable == null || selectable.interactable))
            {
                Invoke(() => animator.Play(enter ? "Highlighted" : "Normal"));
            }
        }

        internal static void Awake(Component component)
        {
            if (component.awoken || building) return;
            component.awoken = true;
            Send(component, "Awake");
        }

        internal static void AwakeTree(GameObject obj)
        {
            if (building || !obj.activeInHierarchy) return;
            foreach (Component component in obj.components.ToArray()) Awake(component);
            foreach (Transform child in obj.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        private static void Resume(Coroutine coroutine)
        {
            bool more = false;
            Invoke(() => more = coroutine.routine.MoveNext());
            if (!more)
            {
                coroutine.done = true;
                return;
            }
            coroutine.readyFrame = frame + 1;
            coroutine.readyTime = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : float.MinValue;
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy) coroutine.done = true;
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void LoadSceneAtEndOfFrame(int index) => sceneToLoad = index;

        internal static void Quit() => QuitRequested = true;

        private static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) DestroyNow(child.gameObject);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                foreach (Component component in gameObject.components.Where(c => c.awoken)) Send(component, "OnDestroy");
                foreach (Component component in gameObject.components) component.destroyed = true;
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                // A destroyed component gets no OnDestroy here, unlike Unity, which sends it to a
                // destroyed MonoBehaviour that had been active.
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        internal static GameObject GameObjectOf(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        // Enabled, on an active object and not destroyed: such a component gets Start and Update.
        private static bool Runs(Component component) =>
            !component.destroyed && (!(component is Behaviour behaviour) || behaviour.enabled) && component.gameObject.activeInHierarchy;

        /// <summary>Calls a message method found by name, private ones and those of base classes too.</summary>
        internal static void Send(Component component, string message, object argument = null)
        {
            var key = (component.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (argument == null ? 0 : 1));
                }
                messages[key] = method;
            }
            if (method != null) Invoke(() => method.Invoke(component, argument == null ? null : new[] { argument }));
        }

        private static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Like Unity, the error is logged and the frame goes on.
                Console.Error.WriteLine(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int readyFrame;
        internal float readyTime;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
