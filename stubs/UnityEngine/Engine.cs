// Stand-in for the host part of Unity, which has no such class: the scenes in the build, the
// loaded scene's objects and the frame loop that calls the scripts. SceneManager loads through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Scene name to the code that builds it, as Unity's build settings list the scenes.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string Scene;
        public static int frameCount;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        public static IReadOnlyList<GameObject> Objects => objects;

        // A prefab is an asset, not part of the scene: it never starts or updates.
        public static GameObject Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (var child in prefab.transform.children)
                Prefab(child.gameObject);
            return prefab;
        }

        internal static void Load(string name)
        {
            if (!Scenes.TryGetValue(name, out var build))
                throw new ArgumentException("Scene '" + name + "' is not in Engine.Scenes (Unity's build settings)");
            foreach (var behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                Call(behaviour, "OnDestroy");
            objects.Clear();
            Scene = name;
            build();
        }

        // One frame: the keys are down in it; new behaviours start, then FixedUpdate, the physics
        // step and Update run, as in Unity, where each is found by name even when private.
        public static void Frame(params KeyCode[] keys)
        {
            Input.keys = keys;
            var active = objects.Where(o => o.activeSelf).ToList();
            var behaviours = active.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
                Call(behaviour, "FixedUpdate");
            foreach (var body in active.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
                body.Step(Time.fixedDeltaTime);
            foreach (var behaviour in behaviours)
                Call(behaviour, "Update");
            frameCount++;
        }

        // Behaviours of a scene unloaded in this frame get no further calls.
        static void Call(MonoBehaviour behaviour, string method)
        {
            if (objects.Contains(behaviour.gameObject))
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Unloads the loaded scene (OnDestroy runs) and builds the named one.
        public static void LoadScene(string sceneName)
        {
            Engine.Load(sceneName);
        }
    }
}
