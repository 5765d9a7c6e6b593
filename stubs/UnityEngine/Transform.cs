// Stand-in for UnityEngine.Transform and RectTransform: parent/child tree, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        internal Transform() { }

        internal List<Transform> Children() { return new List<Transform>(_children); }

        internal void CopyLocalFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
            if (other is RectTransform) ((RectTransform)this).CopyRectFrom((RectTransform)other);
        }

        /// <summary>Takes the old transform's place in the tree, as adding a RectTransform does in Unity.</summary>
        internal void TakeOver(Transform old)
        {
            CopyLocalFrom(old);
            _parent = old._parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
            foreach (Transform child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
            old._children.Clear();
            old._parent = null;
        }

        internal void DetachFromParent()
        {
            if (_parent != null) _parent._children.Remove(this);
            _parent = null;
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return _children.Count; } }
        public Transform GetChild(int index) { return _children[index]; }
        public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>Re-parents; with worldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent) return;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            DetachFromParent();
            if (newParent != null)
            {
                _parent = newParent;
                newParent._children.Add(this);
            }
            if (worldPositionStays)
            {
                rotation = worldRot;
                position = worldPos;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Engine.HierarchyChanged(gameObject, wasActive);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            return position + rotation * Vector3.Scale(lossyScale, local);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (world - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>
        /// A root answers 0, and SetSiblingIndex below leaves a root where it is, unlike Unity,
        /// which also orders a scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent._children.IndexOf(this); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }
    }

    /// <summary>UI layout rectangle. The anchored position is kept as the local position's x and y.</summary>
    public class RectTransform : Transform
    {
        Vector2 _sizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal void CopyRectFrom(RectTransform other)
        {
            _sizeDelta = other._sizeDelta;
            anchorMin = other.anchorMin;
            anchorMax = other.anchorMax;
            pivot = other.pivot;
        }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        /// <summary>
        /// Built from sizeDelta and pivot alone, unlike Unity, where stretched anchors add the
        /// parent's size to the rect's width and height.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * _sizeDelta.x, -pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(_sizeDelta.x * pivot.x, _sizeDelta.y * pivot.y); }
            set
            {
                Vector2 delta = value - offsetMin;
                _sizeDelta -= delta;
                anchoredPosition += new Vector2(delta.x * (1 - pivot.x), delta.y * (1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(_sizeDelta.x * (1 - pivot.x), _sizeDelta.y * (1 - pivot.y)); }
            set
            {
                Vector2 delta = value - offsetMax;
                _sizeDelta += delta;
                anchoredPosition += new Vector2(delta.x * pivot.x, delta.y * pivot.y);
            }
        }
    }
}
