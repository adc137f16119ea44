// Stand-in for the Unity engine: the host's side, which loads levels, runs the frames and removes destroyed objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// The levels by build index; each builds its scene's objects when the level loads.
        /// </summary>
        public static System.Action[] levels;
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<(GameObject target, float time)> doomed = new List<(GameObject, float)>();
        internal static int levelToLoad = -1;
        internal static bool building;

        /// <summary>
        /// Empties the scene and builds the level; its objects get their messages once all are built.
        /// </summary>
        public static void Load(int level)
        {
            roots.Clear();
            doomed.Clear();
            levelToLoad = -1;
            Application.loadedLevel = level;
            building = true;
            levels[level]();
            building = false;
            foreach (Transform root in roots.ToList())
            {
                root.gameObject.Refresh();
            }
        }

        /// <summary>
        /// Runs frames of Time.deltaTime until the given seconds have passed.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int frame = 0; frame < System.Math.Round(seconds / Time.deltaTime); frame++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Every object in the scene, inactive ones included, parents before their children.
        /// </summary>
        public static List<GameObject> All()
        {
            List<GameObject> found = new List<GameObject>();
            void Add(Transform transform)
            {
                found.Add(transform.gameObject);
                transform.children.ForEach(Add);
            }
            roots.ToList().ForEach(Add);
            return found;
        }

        static void Frame()
        {
            Time.time += Time.deltaTime;
            List<Behaviour> live = All().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).ToList();
            foreach (MonoBehaviour script in live.OfType<MonoBehaviour>())
            {
                if (!script.started && script.isActiveAndEnabled)
                {
                    script.started = true;
                    script.Send("Start");
                }
            }
            foreach (MonoBehaviour script in live.OfType<MonoBehaviour>())
            {
                if (script.started && script.isActiveAndEnabled)
                {
                    script.Send("Update");
                }
            }
            foreach (Animator animator in live.OfType<Animator>())
            {
                animator.Advance();
            }
            foreach ((GameObject target, float time) in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove((target, time));
                target.transform.Siblings().Remove(target.transform);
            }
            if (levelToLoad >= 0)
            {
                Load(levelToLoad);
            }
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// The level is loaded at the end of the current frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine.levelToLoad = index;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; } = 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// The upper bound is exclusive.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static float PingPong(float t, float length)
        {
            return length - System.Math.Abs(t % (2 * length) - length);
        }
    }
}
