// Stand-in for the Unity engine: Transform and RectTransform on a 2D model (turns about z only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // World position = parent.position + rotateZ(parent world z angle, parent world scale * localPosition);
    // world euler angles = parent's + local ones; world scale = parent's * local one.
    public class Transform : Component
    {
        internal Vector3 lp, le, ls = Vector3.one;
        internal Vector2 size = new Vector2(100, 100); // RectTransform.sizeDelta
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        public Transform parent => p;
        public int childCount => kids.Count;
        public Transform GetChild(int i) => kids[i];

        // "a/b": by name, child by child, inactive children included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
                if ((t = t.kids.Find(k => k.name == n)) is null) return null;
            return t;
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => Mathf.Angles(le); set => le = value; }
        Vector3 WE => p is null ? le : p.WE + le;
        public Quaternion rotation { get => Quaternion.Euler(WE); set => le = p is null ? value.raw : value.raw - p.WE; }
        Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);

        public Vector3 position
        {
            get => p is null ? lp : p.position + Turn(p.WE.z, Vector3.Scale(p.lossyScale, lp));
            set => lp = p is null ? value : Div(Turn(-p.WE.z, value - p.position), p.lossyScale);
        }

        static Vector3 Turn(float deg, Vector3 v)
        {
            double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            if (Math.Abs(c) < 1e-9) c = 0; // exact quarter turns
            if (Math.Abs(s) < 1e-9) s = 0;
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public void SetParent(Transform parent) => SetParent(parent, true);

        // Appends as the last child; worldPositionStays keeps world position, angles and scale.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, p)) return;
            for (Transform t = parent; t is not null; t = t.p)
                if (t == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            Vector3 wp = position, we = WE, ws = lossyScale;
            bool was = gameObject.activeInHierarchy;
            p?.kids.Remove(this);
            p = parent;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                le = p is null ? we : we - p.WE;
                ls = p is null ? ws : Div(ws, p.lossyScale);
                position = wp;
            }
            if (was != gameObject.activeInHierarchy) Host.Refresh(gameObject);
        }

        internal void CopyFrom(Transform s) { lp = s.lp; le = s.le; ls = s.ls; size = s.size; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get => size; set => size = value; }
        // Anchors sit at the parent's centre here, so the anchored position is the local x, y. A root
        // Canvas drives its own rect, so a write to it does not move it.
        public Vector2 anchoredPosition { set { if (p is null && GetComponent<Canvas>() != null) return; lp = new Vector3(value.x, value.y, lp.z); } }
        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
    }
}
