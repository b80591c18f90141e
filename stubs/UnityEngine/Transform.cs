// Stand-in for Unity's Transform and RectTransform (UnityEngine): local pose, world pose through the parent
// chain, ordered children, reparenting that keeps the world pose, and the rect size a UI element keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentRef;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        // A zero quaternion is taken as identity rather than spreading NaN.
        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value.x == 0f && value.y == 0f && value.z == 0f && value.w == 0f ? Quaternion.identity : value;
        }

        public Vector3 position
        {
            get => parentRef is null ? localPos : parentRef.TransformPoint(localPos);
            set => localPos = parentRef is null ? value : parentRef.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRef is null ? localRot : parentRef.rotation * localRot;
            set => localRotation = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Transform parent => parentRef;
        public int childCount => children.Count;

        internal Transform Root
        {
            get
            {
                Transform t = this;
                while (t.parentRef is not null)
                    t = t.parentRef;
                return t;
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
                throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        // New children go to the end of the sibling list; worldPositionStays keeps the world pose.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRef))
                return;
            for (Transform t = p; t is not null; t = t.parentRef)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: a transform cannot become a child of itself or of its children.");
                    return;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            parentRef?.children.Remove(this);
            parentRef = p;
            parentRef?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScl = parentRef is null ? ws : Div(ws, parentRef.lossyScale);
            }
            Engine.RefreshTree(go);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentRef is null)
                return;
            List<Transform> list = parentRef.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        // Turns forward toward the point, with world up as up.
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        // Moves along the object's own axes (Space.Self).
        public void Translate(Vector3 translation) => position += rotation * translation;

        // Direct children in sibling order (a snapshot, so the loop may reparent them).
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // Local point of this transform to world, and back.
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRot * Mul(localScl, p) + localPos;
            return parentRef is null ? v : parentRef.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 v = parentRef is null ? w : parentRef.InverseTransformPoint(w);
            return Div(Quaternion.Inverse(localRot) * (v - localPos), localScl);
        }

        public Vector3 lossyScale => parentRef is null ? localScl : Mul(parentRef.lossyScale, localScl);

        internal void Detach()
        {
            parentRef?.children.Remove(this);
            parentRef = null;
        }

        // Takes the place of another transform of the same object (pose, parent slot, children).
        internal void TakeOver(Transform old)
        {
            localPos = old.localPos;
            localRot = old.localRot;
            localScl = old.localScl;
            parentRef = old.parentRef;
            if (parentRef is not null)
                parentRef.children[parentRef.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children)
                c.parentRef = this;
            old.children.Clear();
            old.parentRef = null;
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    // No anchors: the rect is sizeDelta around the pivot.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; } = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
