// Stand-in for the game engine (UnityEngine): 2D box colliders with point and circle queries,
// 2D bodies that move under gravity, and 3D box colliders that send OnTriggerEnter/OnTriggerExit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box of the size the scene sets, scaled with its transform.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Rotation and any offset are ignored here, while Unity's bounds enclose the
                // rotated, offset box.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);

        static IEnumerable<Collider2D> Colliders() =>
            Scene.FindAll(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled);

        public static Collider2D OverlapPoint(Vector2 point) => OverlapCircle(point, 0f);

        /// <summary>The first active, enabled collider that the circle touches.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            foreach (Collider2D c in Colliders())
            {
                Bounds b = c.bounds;
                float dx = Math.Max(Math.Abs(point.x - b.center.x) - b.extents.x, 0);
                float dy = Math.Max(Math.Abs(point.y - b.center.y) - b.extents.y, 0);
                if (dx * dx + dy * dy <= radius * radius) return c;
            }
            return null;
        }

        internal static void Step()
        {
            foreach (Rigidbody2D body in Scene.FindAll(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList())
            {
                // Bodies never hit colliders here, while Unity's 2D physics stops them at solid
                // colliders.
                body.velocity += gravity * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        /// <summary>An impulse changes the velocity at once; a force over one frame.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode) =>
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : Time.deltaTime);
    }

    public class Collider : Component
    {
        public bool enabled = true;

        internal virtual Bounds WorldBounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Sends OnTriggerEnter and OnTriggerExit to both objects of each pair of active,
        /// enabled boxes that start or stop overlapping.</summary>
        internal static void Step()
        {
            // Any two overlapping boxes on different objects trigger here, while Unity also needs
            // one of them to be a trigger and a Rigidbody on one side.
            List<Collider> all = Scene.FindAll(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].gameObject != all[j].gameObject && Overlap(all[i].WorldBounds, all[j].WorldBounds))
                        now.Add((all[i], all[j]));
            foreach ((Collider a, Collider b) in now.Where(p => !Scene.touching.Contains(p)).ToList())
            {
                Messages.Send(a.gameObject, "OnTriggerEnter", b);
                Messages.Send(b.gameObject, "OnTriggerEnter", a);
            }
            foreach ((Collider a, Collider b) in Scene.touching.Where(p => !now.Contains(p)).ToList())
            {
                if (a == null || b == null || !all.Contains(a) || !all.Contains(b)) continue;
                Messages.Send(a.gameObject, "OnTriggerExit", b);
                Messages.Send(b.gameObject, "OnTriggerExit", a);
            }
            Scene.touching = now;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x &&
            Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y &&
            Math.Abs(a.center.z - b.center.z) < a.extents.z + b.extents.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 scaled = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z));
                return new Bounds(transform.position + Vector3.Scale(center, s), scaled);
            }
        }
    }
}
