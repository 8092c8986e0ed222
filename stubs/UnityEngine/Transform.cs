// Stand-in for the Unity engine: Transform hierarchy and RectTransform.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform m_Parent;
        [System.NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();
        /// <summary>
        /// In this stub a root object keeps its place among the roots, as only a parent's child
        /// list is reordered; Unity also moves a root to the end of its scene's root objects.
        /// </summary>
        public void SetAsLastSibling() { var l = m_Parent?.m_Children; if (l == null) return; l.Remove(this); l.Add(this); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                if (part == "") continue;
                t = part == ".." ? t.m_Parent : t.m_Children.FirstOrDefault(c => c.m_Go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == m_Parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Detach();
            m_Parent = p;
            if (p != null) p.m_Children.Add(this); else if (!m_Go.m_Asset) EngineLoop.roots.Add(m_Go);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            RefreshTree();
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        internal void Detach()
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else EngineLoop.roots.Remove(m_Go);
            m_Parent = null;
        }

        internal void RefreshTree()
        {
            if (m_Destroyed) return;
            foreach (var c in m_Go.m_Comps.ToArray()) (c as MonoBehaviour)?.Refresh();
            foreach (var ch in m_Children.ToArray()) ch.RefreshTree();
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// This stub works offsetMax out from anchoredPosition and sizeDelta alone, which matches
        /// Unity only when both anchors sit at one point and the pivot is centred; Unity measures
        /// offsetMax from the upper-right anchor.
        /// </summary>
        public Vector2 offsetMax => anchoredPosition + sizeDelta / 2;
    }
}
