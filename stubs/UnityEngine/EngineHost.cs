// Stand-in for the Unity engine's player loop: the one class beyond Unity's API, which the host calls
// to register scene builders, load a scene, step frames and feed mouse input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        internal static string pendingScene;

        /// <summary>
        /// Scene builders by scene name: each creates that scene's objects and sets their fields.
        /// </summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>
        /// Replaces the scene's objects with the named scene's, then wakes them: Awake of all, as
        /// in Unity, after every field is set.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            DG.Tweening.DOTween.KillAll();
            roots.Clear();
            loading = true;
            try
            {
                scenes[sceneName]();
            }
            finally
            {
                loading = false;
            }
            foreach (var root in roots.ToList())
            {
                Awaken(root);
            }
        }

        /// <summary>
        /// Every object of the scene, depth first, inactive ones too.
        /// </summary>
        public static IEnumerable<GameObject> All()
        {
            return roots.ToList().SelectMany(Tree);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            return new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
        }

        /// <summary>
        /// Mouse input for the next frame: the left button held with these axes, and the wheel.
        /// </summary>
        public static void Mouse(float x, float y, float scroll)
        {
            Input.leftButton = x != 0 || y != 0;
            Input.mouseX = x;
            Input.mouseY = y;
            Input.scroll = scroll;
        }

        /// <summary>
        /// One frame: game time advances 1/Application.targetFrameRate; then Start where due,
        /// Update, coroutines, tweens and LateUpdate, for active objects only.
        /// </summary>
        public static void Step()
        {
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadScene(sceneName);
            }
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.now += Time.deltaTime;
            var behaviours = Behaviours();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours())
            {
                Send(behaviour, "Update");
            }
            foreach (var behaviour in Behaviours())
            {
                var due = behaviour.coroutines.Where(c => c.Value()).ToList();
                behaviour.coroutines.RemoveAll(due.Contains);
                due.ForEach(c => behaviour.Resume(c.Key));
            }
            DG.Tweening.DOTween.Update(Time.deltaTime);
            foreach (var behaviour in Behaviours())
            {
                Send(behaviour, "LateUpdate");
            }
            Mouse(0, 0, 0);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return All().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Calls Awake, once, on the behaviours of an active object and its children, but not while
        /// a scene is being built.
        /// </summary>
        internal static void Awaken(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (var child in go.transform.children.ToList())
            {
                Awaken(child.gameObject);
            }
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, InstanceFields, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException);
                }
            }
        }
    }
}
