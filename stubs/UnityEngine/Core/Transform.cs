// Stand-in for UnityEngine.Transform (engine stand-in): position, rotation and scale in a parent chain
// (world = parent TRS * local).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The pose of a GameObject and its place in the hierarchy.</summary>
    public class Transform : Component
    {
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        /// <summary>World position.</summary>
        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        /// <summary>World rotation.</summary>
        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>World rotation as Euler angles in degrees, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>World scale (the product of the local scales up the chain).</summary>
        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        /// <summary>Setting it keeps the world pose, like SetParent(parent).</summary>
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        internal Transform root
        {
            get
            {
                var t = this;
                while (t._parent != null)
                    t = t._parent;
                return t;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>Moves under a new parent, keeping the world position, rotation and scale.</summary>
        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        internal void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent))
                return;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = parent;
            if (parent != null)
                parent._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.HierarchyActiveChanged(gameObject, wasActive);
        }

        /// <summary>Local point to world space.</summary>
        internal Vector3 TransformPoint(Vector3 point)
        {
            var scaled = new Vector3(point.x * _localScale.x, point.y * _localScale.y, point.z * _localScale.z);
            var p = _localPosition + _localRotation * scaled;
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        /// <summary>World point to local space.</summary>
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = _parent == null ? point : _parent.InverseTransformPoint(point);
            var unrotated = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Divide(unrotated.x, _localScale.x), Divide(unrotated.y, _localScale.y), Divide(unrotated.z, _localScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>Copies the local pose (used when a clone or a RectTransform takes this one's place).</summary>
        internal virtual void CopyPoseFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }

        /// <summary>Takes over the parent and children of the transform this one replaces.</summary>
        internal void TakeHierarchyFrom(Transform old)
        {
            _parent = old._parent;
            if (_parent != null)
                _parent._children[_parent._children.IndexOf(old)] = this;
            foreach (var child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
            old._children.Clear();
            old._parent = null;
        }

        /// <summary>Links a clone under its parent without moving anything (used while building a clone).</summary>
        internal void AttachChild(Transform child)
        {
            child._parent = this;
            _children.Add(child);
        }

        /// <summary>Removes a destroyed transform from its parent.</summary>
        internal void Detach()
        {
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = null;
        }
    }
}
