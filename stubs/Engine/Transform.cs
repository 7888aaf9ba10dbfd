// Stand-in for UnityEngine.Transform and RectTransform (hierarchy and local/world space), not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        internal Transform() { }

        internal virtual void CopyLocal(Transform src)
        {
            localPos = src.localPos; localRot = src.localRot; localScl = src.localScl;
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT) || destroyed) return;
            for (var t = p; t is not null; t = t.parentT)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform to its own child"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                var ps = p is null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (go is not null) Engine.Refresh(go);
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root { get { var t = this; while (t.parentT is not null) t = t.parentT; return t; } }

        // Direct children by name, or a path "a/b/c"; inactive children included.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var ch in t.children) if (ch.go.name == part) { next = ch; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentT is null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT is null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT is null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentT is null ? p : parentT.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta, anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r) { sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; }
        }

        // Size of the parent's rect, for anchors that stretch (a parent that is not a RectTransform counts as the screen).
        Vector2 ParentSize => parentT is RectTransform pr ? pr.rect.size : new Vector2(Screen.width, Screen.height);

        public Vector2 anchoredPosition
        {
            get
            {
                var ps = ParentSize;
                var lp = localPosition;
                // anchor reference point, relative to the parent's pivot-centred frame
                var pp = parentT is RectTransform pr ? pr.pivot : new Vector2(0.5f, 0.5f);
                float ax = (Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x) - pp.x) * ps.x;
                float ay = (Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y) - pp.y) * ps.y;
                return new Vector2(lp.x - ax, lp.y - ay);
            }
            set
            {
                var ps = ParentSize;
                var pp = parentT is RectTransform pr ? pr.pivot : new Vector2(0.5f, 0.5f);
                float ax = (Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x) - pp.x) * ps.x;
                float ay = (Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y) - pp.y) * ps.y;
                localPosition = new Vector3(value.x + ax, value.y + ay, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = (anchorMax.x - anchorMin.x) * ps.x + sizeDelta.x, h = (anchorMax.y - anchorMin.y) * ps.y + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            int i = (int)axis;
            if (i == 0) sizeDelta.x = size - (anchorMax.x - anchorMin.x) * ps.x;
            else sizeDelta.y = size - (anchorMax.y - anchorMin.y) * ps.y;
        }
    }
}
