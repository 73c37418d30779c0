// Stand-in for Unity's 2D physics (Rigidbody2D, colliders, contacts, Raycast, RaycastAll, LayerMask): bodies
// move by velocity, force and drag; shapes are axis-aligned boxes around their objects; walls
// (colliders without a body) bounce a body back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        internal Vector2 force;
        bool sleeping;

        /// <summary>Mass 1: the force adds force·dt to the velocity in the next step.</summary>
        public void AddForce(Vector2 f)
        {
            force += f;
            sleeping = false;
        }
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Rect Local => new Rect(0, 0, 0, 0);
        internal Rect Box
        {
            get
            {
                Rect r = Local;
                Vector3 p = transform.position;
                return new Rect(p.x + r.x, p.y + r.y, r.width, r.height);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Rect Local => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Rect Local
        {
            get
            {
                float x0 = points.Min(p => p.x), y0 = points.Min(p => p.y);
                return new Rect(x0, y0, points.Max(p => p.x) - x0, points.Max(p => p.y) - y0);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Rigidbody2D rigidbody => collider.GetComponent<Rigidbody2D>();
        public Transform transform => collider.transform;
        internal Collision2D(Collider2D other) { collider = other; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class LayerMask
    {
        public static int NameToLayer(string name) => Engine.Layers.TryGetValue(name, out int layer) ? layer : -1;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.All().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>Every collider on the mask's layers that the ray meets within distance, nearest first;
        /// an origin inside a collider meets it at 0, so a zero direction tests the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float len = direction.magnitude;
            Vector2 d = len > 0 ? direction / len : Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Rect b = c.Box;
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, b.x, b.x + b.width, ref near, ref far) && Slab(origin.y, d.y, b.y, b.y + b.height, ref near, ref far))
                    hits.Add(new RaycastHit2D { collider = c, distance = near, point = origin + d * near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>The nearest of RaycastAll's hits, or no hit.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (d == 0) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>Moves the bodies, then sends trigger and collision messages for overlaps that began
        /// and for contacts that parted; a body inside a wall is reflected off its face and moved out.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D b in Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()))
            {
                if (b.IsSleeping()) continue;
                // No gravity is applied here, whereas a Unity body with the default gravity scale
                // is pulled down each step.
                b.velocity = (b.velocity + b.force * dt) * (1 / (1 + b.drag * dt));
                b.force = Vector2.zero;
                b.transform.position += (Vector3)(b.velocity * dt);
            }
            List<Collider2D> all = Colliders();
            contacts.RemoveWhere(p => !all.Contains(p.Item1) || !all.Contains(p.Item2));
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.GetComponent<Rigidbody2D>(), rb = b.GetComponent<Rigidbody2D>();
                    if (ra == null && rb == null || a.gameObject == b.gameObject) continue;
                    bool overlap = Overlap(a.Box, b.Box, out float dx, out float dy), trigger = a.isTrigger || b.isTrigger;
                    // Only a body against a wall is pushed out; two bodies that overlap just
                    // exchange messages, where Unity would separate them.
                    if (overlap && !trigger && ra == null) Bounce(rb, b.Box, a.Box, dx, dy);
                    if (overlap && !trigger && rb == null) Bounce(ra, a.Box, b.Box, dx, dy);
                    // Stay messages are never sent, and a trigger pair that parts is dropped from
                    // contacts without OnTriggerExit2D, which Unity would send.
                    if (overlap && contacts.Add((a, b)))
                    {
                        string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
                        Engine.SendAll(a.gameObject, message, trigger ? b : new Collision2D(b));
                        Engine.SendAll(b.gameObject, message, trigger ? a : new Collision2D(a));
                    }
                    else if ((dx < -0.01f || dy < -0.01f) && contacts.Remove((a, b)) && !trigger)
                    {
                        Engine.SendAll(a.gameObject, "OnCollisionExit2D", new Collision2D(b));
                        Engine.SendAll(b.gameObject, "OnCollisionExit2D", new Collision2D(a));
                    }
                }
        }

        static bool Overlap(Rect a, Rect b, out float dx, out float dy)
        {
            dx = Math.Min(a.x + a.width, b.x + b.width) - Math.Max(a.x, b.x);
            dy = Math.Min(a.y + a.height, b.y + b.height) - Math.Max(a.y, b.y);
            return dx > 0 && dy > 0;
        }

        /// <summary>Reflects the body's velocity off the wall face it crossed least and moves it out.</summary>
        static void Bounce(Rigidbody2D body, Rect box, Rect wall, float dx, float dy)
        {
            Vector3 p = body.transform.position;
            Vector2 v = body.velocity;
            if (dx < dy)
            {
                float side = box.x + box.width / 2 < wall.x + wall.width / 2 ? -1 : 1;
                p.x += side * dx;
                // The normal speed is reflected in full, as if perfectly bouncy; with Unity's
                // default material, whose bounciness is 0, the body would not bounce back.
                if (v.x * side < 0) v.x = -v.x;
            }
            else
            {
                float side = box.y + box.height / 2 < wall.y + wall.height / 2 ? -1 : 1;
                p.y += side * dy;
                if (v.y * side < 0) v.y = -v.y;
            }
            body.transform.position = p;
            body.velocity = v;
        }
    }
}
