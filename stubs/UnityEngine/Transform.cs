// Stand-in for Unity's UnityEngine (Transform, RectTransform), written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale, and the parent/children hierarchy (children kept in order).
    /// Kept plain: a child's world position is its parent's position plus its local position; rotation and scale are its own.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField]
        private Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField]
        private Quaternion m_Rotation = Quaternion.identity;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? m_LocalPosition : parentTransform.position + m_LocalPosition; }
            set { m_LocalPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return m_Rotation; }
            set { m_Rotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>The rotation's +z axis.</summary>
        public Vector3 forward
        {
            get
            {
                Quaternion q = m_Rotation;
                return new Vector3(2 * (q.x * q.z + q.w * q.y), 2 * (q.y * q.z - q.w * q.x), 1 - 2 * (q.x * q.x + q.y * q.y));
            }
            set { m_Rotation = FromForward(value); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Moves this transform under a new parent, keeping its world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            SetParentRaw(newParent);
            position = worldPosition;
            Runtime.Refresh(gameObject);
        }

        /// <summary>Reparents with no messages and no change of local values.</summary>
        internal void SetParentRaw(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        /// <summary>The rotation turning +z onto the given direction (shortest arc).</summary>
        private static Quaternion FromForward(Vector3 direction)
        {
            float length = direction.magnitude;
            if (length == 0)
            {
                return Quaternion.identity;
            }
            float dx = direction.x / length, dy = direction.y / length, dz = direction.z / length;
            if (dz < -0.999999f)
            {
                return new Quaternion(0, 1, 0, 0);
            }
            // axis = (0,0,1) x d = (-dy, dx, 0); w = 1 + dot((0,0,1), d); then normalise
            float x = -dy, y = dx, z = 0, w = 1 + dz;
            float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / n, y / n, z / n, w / n);
        }
    }

    /// <summary>The rectangle of a UI element; its localPosition is the Transform's.</summary>
    public class RectTransform : Component
    {
        [SerializeField]
        private Rect m_Rect;

        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public Vector3 localPosition
        {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }
    }
}
