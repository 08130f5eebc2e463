// Stand-in for Unity's GameObject, Component, Behaviour, MonoBehaviour and Transform/RectTransform:
// the hierarchy, activation with its lifecycle calls, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Scene
    {
        public string name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string sceneName;
        internal bool activeSelfValue = true;

        public GameObject(string name = null)
        {
            this.name = name ?? "New Game Object";
            sceneName = Engine.activeScene;
            components.Add(new RectTransform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public Scene scene => new Scene { name = sceneName };

        public bool activeSelf
        {
            get => activeSelfValue;
            internal set => activeSelfValue = value;
        }

        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void SetScene(string scene)
        {
            sceneName = scene;
            foreach (var child in transform.children)
                child.gameObject.SetScene(scene);
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy)
                Engine.RunAwake(this);
            else if (was && !activeInHierarchy)
                Engine.RunDisable(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            Serializer.ApplyDefaults(c);
            components.Add(c);
            if (Engine.IsLive(this) && activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get => go;
            internal set => go = value;
        }

        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            result.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children)
                Collect(child, includeInactive, result);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            // Only the flag is stored in this stub; Unity also calls OnEnable or OnDisable on a
            // MonoBehaviour when enabled changes.
            set => m_Enabled = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.ForEach(c => c.done |= c.owner == this && c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.ForEach(c => c.done |= c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { owner = this, methodName = methodName, at = Time.time + time });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal int frame;
        internal float resumeAt;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Every transform is a RectTransform. World position = parent's world + parent's scale x local;
    /// rotation is stored, not applied.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value);
        }

        public Transform root => parentValue ? parentValue.root : this;

        public int childCount => children.Count;

        public Vector3 lossyScale => parentValue ? Vector3.Scale(parentValue.lossyScale, localScale) : localScale;

        /// <summary>
        /// This gives the local rotation, not combined with the parents' rotations, unlike Unity,
        /// whose rotation is the world rotation.
        /// </summary>
        public Quaternion rotation
        {
            get => localRotation;
            set => localRotation = value;
        }

        public Vector3 position
        {
            get => parentValue ? parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition) : localPosition;
            set => localPosition = parentValue ? Unscale(value - parentValue.position, parentValue.lossyScale) : value;
        }

        static Vector3 Unscale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x != 0 ? v.x / s.x : v.x, s.y != 0 ? v.y / s.y : v.y, s.z != 0 ? v.z / s.z : v.z);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            parentValue?.children.Remove(this);
            parentValue = p;
            if (p)
            {
                p.children.Add(this);
                gameObject.SetScene(p.gameObject.sceneName);
            }
            // Only the position is kept in this stub; in Unity, worldPositionStays also keeps the
            // world rotation and scale.
            if (worldPositionStays)
                position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root object gives 0 in this stub; Unity gives its index among the scene's root
            // objects.
            return parentValue ? parentValue.children.IndexOf(this) : 0;
        }

        public void SetAsFirstSibling()
        {
            // For a root object this stub does nothing, whereas Unity moves it among the scene's
            // root objects; SetAsLastSibling does the same here.
            if (!parentValue)
                return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (!parentValue)
                return;
            parentValue.children.Remove(this);
            parentValue.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // This is read straight from localPosition here; Unity measures it from the anchor
            // reference point, so the two agree only for some anchor and pivot settings.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Only width is set, and it is sizeDelta.x alone; Unity adds the parent's width times the
        /// anchor spread and also fills the rectangle's other fields.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x };
    }
}
