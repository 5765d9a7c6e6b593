// Stand-in for UnityEngine's 2D physics: circle and box triggers that overlap get OnTriggerEnter2D/Stay2D/Exit2D, checked each fixed step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Unity's Collider2D starts with isTrigger false; here every collider is a trigger until
        /// set otherwise.
        /// </summary>
        public bool isTrigger { get; set; } = true;
        public Vector2 offset { get; set; }

        internal Vector2 worldCenter { get { return transform.TransformPoint(offset); } }
        internal Vector2 worldScale { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float worldRadius { get { Vector2 s = worldScale; return radius * Mathf.Max(s.x, s.y); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal Vector2 worldHalfSize { get { Vector2 s = worldScale; return new Vector2(size.x * s.x / 2f, size.y * s.y / 2f); } }
    }

    public static class Physics2D
    {
        static HashSet<KeyValuePair<Collider2D, Collider2D>> contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>Sends the trigger messages for pairs of active colliders on different objects, at least one a trigger.</summary>
        internal static void Step()
        {
            List<Collider2D> all = Engine.colliders.Where(c => !c.destroyed && c.isActiveAndEnabled).ToList();
            var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Unity sends trigger messages only when one of the two objects has a
                    // Rigidbody2D; this stub needs no body at all.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(a, b)) continue;
                    now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            foreach (var pair in now)
            {
                string message = contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Notify(pair.Key, pair.Value, message);
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
                if (pair.Key && pair.Value) Notify(pair.Key, pair.Value, "OnTriggerExit2D");
            contacts = now;
        }

        static void Notify(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>())
                if (a && b && mb.isActiveAndEnabled) Engine.Send(mb, message, b);
            foreach (MonoBehaviour mb in b.gameObject.GetComponents<MonoBehaviour>())
                if (a && b && mb.isActiveAndEnabled) Engine.Send(mb, message, a);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D) return Overlap(b, a);
            Vector2 ca = a.worldCenter, cb = b.worldCenter;
            if (a is CircleCollider2D && b is CircleCollider2D)
            {
                float r = ((CircleCollider2D)a).worldRadius + ((CircleCollider2D)b).worldRadius;
                return (ca - cb).sqrMagnitude <= r * r;
            }
            if (a is CircleCollider2D && b is BoxCollider2D)
            {
                Vector2 h = ((BoxCollider2D)b).worldHalfSize;
                Vector2 nearest = new Vector2(Mathf.Clamp(ca.x, cb.x - h.x, cb.x + h.x), Mathf.Clamp(ca.y, cb.y - h.y, cb.y + h.y));
                float r = ((CircleCollider2D)a).worldRadius;
                return (ca - nearest).sqrMagnitude <= r * r;
            }
            if (a is BoxCollider2D && b is BoxCollider2D)
            {
                Vector2 ha = ((BoxCollider2D)a).worldHalfSize, hb = ((BoxCollider2D)b).worldHalfSize;
                // Unity's boxes turn with their transform; this test ignores rotation and compares
                // axis-aligned extents only.
                return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y;
            }
            return false;
        }
    }
}
