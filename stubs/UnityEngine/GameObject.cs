// Stand-in for UnityEngine.GameObject: a node of the object tree holding components, with active state and tags.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        internal bool isAssetRoot;
        internal bool pendingDestroy;
        bool _activeSelf = true;
        Transform _transform;

        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            Attach(_transform);
            if (Engine.buildDepth == 0) Engine.MakeLive(new List<GameObject> { this });
            else if (Engine.assetDepth > 0) isAssetRoot = true;
            else if (Engine.built != null) Engine.built.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool isAsset
        {
            get { return isAssetRoot || (transform.parent != null && transform.parent.gameObject.isAsset); }
        }

        internal void SetActiveQuiet(bool value) { _activeSelf = value; }

        /// <summary>Objects that start or stop being active in the hierarchy get OnEnable/OnDisable (and Awake the first time).</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            List<GameObject> before = SelfAndDescendants().Where(g => g.activeInHierarchy).ToList();
            _activeSelf = value;
            if (!live || destroyed) return;
            if (value) Engine.Activate(SelfAndDescendants().Where(g => g.activeInHierarchy && g.live).ToList());
            else Engine.Deactivate(before.Where(g => g.live).ToList());
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.Children())
                foreach (GameObject g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(_transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.TakeOver(_transform);
                components[components.IndexOf(_transform)] = rect;
                rect.gameObject = this;
                _transform.destroyed = true;
                _transform = rect;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform)) return _transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (live && !destroyed && activeInHierarchy) Engine.AwakeAndEnable(new List<Component> { c });
            return c;
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && !(found is Object && (Object)(object)found == null)) return found;
            }
            return default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// An unknown tag just matches nothing here. The tag setter above also takes any string.
        /// Unity throws for a tag that is not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        /// <summary>
        /// The whole name is compared. Unity also accepts a path through the hierarchy separated by
        /// '/'.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        /// <summary>Calls the named method (any access level) on every MonoBehaviour of this object, as Unity's SendMessage and animation events do.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                Engine.Invoke(mb, methodName, value == null ? null : new[] { value });
        }
    }
}
