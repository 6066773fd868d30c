// Stand-in for UnityEngine.Transform and RectTransform: the parent/child tree, positions, rotations and scales as plain stored numbers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 local = Vector3.zero;
        private Quaternion rot = Quaternion.identity;
        private Vector3 scale = Vector3.one;

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        // World position: the parent's position plus the local one (no rotation or scale applied).
        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Quaternion rotation
        {
            // This getter and setter use the same stored value whatever the parent's rotation,
            // unlike Unity, where rotation is the world rotation composed from the parents.
            get { return rot; }
            set { rot = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            for (Transform t = p; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, this)) return;
            }
            Vector3 world = position;
            bool was = owner.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (!ReferenceEquals(p, null))
            {
                p.children.Add(this);
                owner.sceneData = p.owner.sceneData;
            }
            if (worldPositionStays) position = world;
            bool now = owner.activeInHierarchy;
            if (was != now) Engine.ActivityChanged(owner, now);
        }

        // A child by name, or a path of names separated by '/'.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in current.children)
                {
                    if (!c.destroyed && c.name == part) { next = c; break; }
                }
                if (next == null && current.gameObject.placeholder)
                {
                    // A placeholder has whatever child the code looks for, itself a blank placeholder.
                    GameObject child = new GameObject(part);
                    child.placeholder = true;
                    child.transform.SetParent(current, false);
                    next = child.transform;
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public void Rotate(Vector3 eulers)
        {
            rot = Quaternion.Multiply(rot, Quaternion.Euler(eulers.x, eulers.y, eulers.z));
        }

        public void SetAsFirstSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal void CopyPlacementFrom(Transform other)
        {
            local = other.local;
            rot = other.rot;
            scale = other.scale;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These four are stored separately, so setting one leaves the others unchanged, unlike
        /// Unity, where offsetMin and offsetMax are derived from anchoredPosition, sizeDelta and
        /// the pivot.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        internal void CopyRectFrom(RectTransform other)
        {
            anchoredPosition = other.anchoredPosition;
            sizeDelta = other.sizeDelta;
            offsetMin = other.offsetMin;
            offsetMax = other.offsetMax;
        }
    }
}
