// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform. Parent and children,
// world position and rotation that follow the parent (scale is kept but not applied).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 localPos;
        [NonSerialized] Quaternion localRot = Quaternion.identity;
        [NonSerialized] Vector3 scale = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
        }

        /// <summary>
        /// Scale is never applied: TransformPoint, and so position, ignores localScale of this and
        /// every parent, whereas Unity scales the point by the lossy scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) { return position + rotation * point; }
        public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir);
        }

        /// <summary>Turns about an axis in the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }
    }

    /// <summary>
    /// Adds no members in this stub; Unity's RectTransform has anchors, pivot, sizeDelta and rect.
    /// </summary>
    public class RectTransform : Transform { }
}
