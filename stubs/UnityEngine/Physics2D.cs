// Stand-in for the Unity engine's 2D physics: no motion or gravity; each frame reports contacts between
// overlapping non-trigger circle colliders (one with a dynamic body) as OnCollisionEnter2D/Stay2D/Exit2D.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float mass = 1;
        /// <summary>
        /// AddForce does nothing in this stub, unlike Unity, where the force is applied to the body
        /// and changes its velocity.
        /// </summary>
        public void AddForce(Vector2 force) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal Vector3 Centre => transform.TransformPoint(offset);
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
    }

    public class Collision2D
    {
        internal Collider2D m_Collider;
        public Transform transform => m_Collider.transform;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(CircleCollider2D, CircleCollider2D)> s_Contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        internal static void Step()
        {
            // Only circle colliders are found here, so box, polygon and other 2D collider shapes
            // never touch anything, unlike Unity, where every Collider2D shape takes part in
            // contacts.
            var all = Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.enabled && !c.isTrigger).ToArray();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (!Dynamic(a) && !Dynamic(b)) continue;
                    if (Vector2.Distance(a.Centre, b.Centre) >= a.WorldRadius + b.WorldRadius) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(key);
                    Report(key, s_Contacts.Contains(key) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
                }
            foreach (var key in s_Contacts.Where(k => !now.Contains(k)).ToList()) Report(key, "OnCollisionExit2D");
            s_Contacts.Clear();
            s_Contacts.UnionWith(now);
        }

        static bool Dynamic(CircleCollider2D c) { var rb = c.GetComponent<Rigidbody2D>(); return rb != null && rb.bodyType == RigidbodyType2D.Dynamic; }

        static void Report((CircleCollider2D a, CircleCollider2D b) k, string msg)
        {
            Send(k.a, k.b, msg);
            Send(k.b, k.a, msg);
        }
        static void Send(CircleCollider2D self, CircleCollider2D other, string msg)
        {
            if (!self || !other) return;
            var info = new Collision2D { m_Collider = other };
            foreach (var b in self.GetComponents<MonoBehaviour>()) if (b.m_On) b.Send(msg, info);
        }
    }
}
