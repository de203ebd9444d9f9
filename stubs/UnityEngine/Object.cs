// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, transforms and
// behaviours, written from what the project's scripts call. No rendering, physics or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Clones the whole hierarchy with its components; references inside it point at the
        /// clone's own objects, and listeners added at run time are not copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = CloneTree(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    {
                        // Every declared field is copied, private and unserialized ones too, with
                        // references into the copied tree remapped; Unity's Instantiate copies
                        // only serialized fields and leaves the rest at their defaults.
                        foreach (var field in t.GetFields(EngineHost.InstanceFields))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            EngineHost.Awaken(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name, original.transform.GetType());
            clone.SetActive(original.activeSelf);
            Transform from = original.transform, to = clone.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rect)
            {
                ((RectTransform)to).anchoredPosition = rect.anchoredPosition;
            }
            map[original] = clone;
            map[from] = to;
            foreach (var component in original.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in from.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(to, false);
            }
            return clone;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType());
            }
            if (value is Array || value is IList && value.GetType().IsGenericType)
            {
                var copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                for (int i = 0; i < copy.Count; i++)
                {
                    copy[i] = Remap(copy[i], map);
                }
                return copy;
            }
            return value is Object && map.TryGetValue(value, out var mapped) ? mapped : value;
        }

        public static void DestroyImmediate(Object obj)
        {
            // Only a GameObject is accepted, and it is merely unlinked from the scene: no
            // OnDestroy is sent, and references to it do not then equal null, as destroyed objects
            // do in Unity.
            var go = (GameObject)obj;
            go.transform.SetParent(null, false);
            EngineHost.roots.Remove(go);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        /// <summary>
        /// These are only skipped while the object is inactive and go on when it is active again;
        /// Unity stops an object's coroutines when it is deactivated.
        /// </summary>
        internal readonly List<KeyValuePair<IEnumerator, Func<bool>>> coroutines = new List<KeyValuePair<IEnumerator, Func<bool>>>();

        /// <summary>
        /// Runs the routine to its first yield, then resumes it each frame once what it waits for
        /// is over: null, or WaitForSeconds in game time; an AsyncOperation that is done, as every
        /// web request here is, lets it go on at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Resume(routine);
            return new Coroutine();
        }

        internal void Resume(IEnumerator routine)
        {
            bool running;
            while ((running = routine.MoveNext()) && routine.Current is AsyncOperation operation && operation.isDone)
            {
            }
            if (!running)
            {
                return;
            }
            Func<bool> ready = () => true;
            if (routine.Current is WaitForSeconds wait)
            {
                double until = Time.now + wait.seconds - 1e-6;
                ready = () => Time.now >= until;
            }
            coroutines.Add(new KeyValuePair<IEnumerator, Func<bool>>(routine, ready));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Coroutine
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            this.components.Add(rect ? new RectTransform() : new Transform());
            transform.gameObject = this;
            EngineHost.roots.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public void SetActive(bool value)
        {
            // Only Awake is sent, on first activation; Unity also sends OnEnable and OnDisable
            // when the active state changes.
            activeSelf = value;
            EngineHost.Awaken(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive; Unity's
            // version finds components on active objects only.
            T found = GetComponent<T>();
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                found = found != null ? found : child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            EngineHost.Awaken(this);
            return component;
        }

        public static GameObject Find(string name)
        {
            return EngineHost.All().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Parent scale is left out of world position here; Unity applies the parents' scale.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                EngineHost.roots.Remove(gameObject);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                EngineHost.roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        /// <summary>
        /// Moves in the transform's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public Transform Find(string name)
        {
            // Only a direct child's name is matched; Unity's Transform.Find also takes a path of
            // names separated by slashes.
            return children.FirstOrDefault(c => c.name == name);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class ScriptableObject : Object
    {
    }
}
