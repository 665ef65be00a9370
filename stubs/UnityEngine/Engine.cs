// A stand-in for the Unity engine: the frame that the host runs, with time, input and quitting.
// There is no rendering, sound or physics; the pointer is on a pitch cell rather than a pixel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it loads a scene, makes prefabs and runs frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static GameObject hovered;

        /// <summary>
        /// Empties the scene and the input, as loading a new scene does.
        /// </summary>
        public static void NewScene()
        {
            roots.Clear();
            hovered = null;
            Input.Clear();
        }

        /// <summary>
        /// A prefab is outside the scene: nothing of it runs or is found until Instantiate copies it.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, typeof(Transform), false);
        }

        /// <summary>
        /// Every object of the scene, each parent before its children.
        /// </summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return roots.SelectMany(Tree);
        }

        private static IEnumerable<GameObject> Tree(GameObject obj)
        {
            return obj.transform.children.SelectMany(child => Tree(child.gameObject)).Prepend(obj);
        }

        /// <summary>
        /// One frame: Start on the behaviours new to the scene, then the pointer's OnMouseOver and
        /// OnMouseExit, then Update on every behaviour of an active object, in the order they were
        /// created; destroyed objects leave at its end.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            RemoveDestroyed();
            List<MonoBehaviour> unstarted;
            while ((unstarted = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in unstarted)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }

            GameObject over = null;
            if (Input.pointerCell is (int x, int z))
                over = SceneObjects().FirstOrDefault(o => o.activeInHierarchy && AnswersMouse(o)
                    && Mathf.FloorToInt(o.transform.position.x + 0.5f) == x && Mathf.FloorToInt(o.transform.position.z + 0.5f) == z);
            if (hovered != null && hovered != over && !hovered.destroyed)
                hovered.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnMouseExit"));
            hovered = over;
            over?.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnMouseOver"));

            foreach (MonoBehaviour behaviour in Behaviours().ToList())
            {
                if (behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            }
            RemoveDestroyed();
            Input.mouseButtonPressed = false;
        }

        internal static void Awaken(GameObject obj)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
                Call(behaviour, "Awake");
            foreach (Transform child in obj.transform.children)
                Awaken(child.gameObject);
        }

        /// <summary>
        /// The behaviours of the active objects, in the order they were created.
        /// </summary>
        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).OrderBy(b => b.order);
        }

        private static void RemoveDestroyed()
        {
            foreach (GameObject obj in SceneObjects().Where(o => o.destroyed).ToList())
            {
                if (obj.transform.parent != null)
                    obj.transform.parent.children.Remove(obj.transform);
                else
                    roots.Remove(obj);
            }
        }

        private static bool AnswersMouse(GameObject obj)
        {
            return obj.components.OfType<MonoBehaviour>().Any(b => Method(b, "OnMouseOver") != null || Method(b, "OnMouseExit") != null);
        }

        private static MethodInfo Method(MonoBehaviour behaviour, string name)
        {
            return behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
        }

        /// <summary>
        /// Behaviour methods are found by name, as the engine does, whether public or private.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string name)
        {
            Method(behaviour, name)?.Invoke(behaviour, null);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool mouseButtonPressed;

        /// <summary>
        /// Host side: the pitch cell under the pointer, or null when it is off the pitch.
        /// </summary>
        public static (int X, int Z)? pointerCell;

        /// <summary>
        /// The axis as the host holds it, without the engine's smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        /// <summary>
        /// True only in the frame of the press.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseButtonPressed;
        }

        /// <summary>
        /// Host side: holds an axis at value until it is set again.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>
        /// Host side: the left button goes down in the next frame.
        /// </summary>
        public static void PressLeftButton()
        {
            mouseButtonPressed = true;
        }

        internal static void Clear()
        {
            axes.Clear();
            pointerCell = null;
            mouseButtonPressed = false;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Host side: set once Quit is called; the host then ends the program.
        /// </summary>
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }
}
