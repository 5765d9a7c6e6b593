// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: components on a GameObject, enabled state, coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
            internal set { gameObjectRef = value; }
        }

        public Transform transform { get { return gameObjectRef.transform; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

        public override string name
        {
            get { return gameObjectRef == null ? base.name : gameObjectRef.name; }
            set { if (gameObjectRef == null) base.name = value; else gameObjectRef.name = value; }
        }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return gameObjectRef.CompareTag(tag); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken;
        internal bool started;

        internal bool enabledQuiet { set { _enabled = value; } }

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObjectRef == null || !gameObjectRef.live || destroyed || !gameObjectRef.activeInHierarchy) return;
                Engine.startPending = true;
                if (value) Engine.Send(this, "OnEnable");
                else Engine.Send(this, "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            if (gameObjectRef == null || !gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine, null); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, null, routine); }
    }
}
