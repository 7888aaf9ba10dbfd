// Stand-in for UnityEngine 2D physics (Rigidbody2D, BoxCollider2D, Collision2D, Physics2D), not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public Vector2 velocity { get; set; }

        // An impulse changes the velocity at once.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += force / mass;
        }

        private void OnDisable() { velocity = Vector2.zero; }
    }

    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    // Handed to one side of a contact: gameObject/transform/collider are the other side's.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        // A box in world xy: center c, half-edge vectors e1 and e2 (a parallelogram under any transform).
        private struct Box { public Vector2 c, e1, e2; }

        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        private static Box BoxOf(BoxCollider2D col)
        {
            Transform t = col.transform;
            Vector3 c = t.position;
            Vector3 a = t.TransformPoint(new Vector3(col.size.x / 2f, 0, 0)) - c;
            Vector3 b = t.TransformPoint(new Vector3(0, col.size.y / 2f, 0)) - c;
            return new Box { c = c, e1 = a, e2 = b };
        }

        private static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        // Exact sweep of box a moved by d against a still box b, by separating axes (the edge normals of both
        // boxes are the edge normals of their Minkowski difference). The boxes overlap for t in [tEnter, tExit]
        // (fractions of d); false if never.
        private static bool Sweep(Box a, Vector2 d, Box b, out float tEnter, out float tExit)
        {
            tEnter = float.NegativeInfinity;
            tExit = float.PositiveInfinity;
            Span<Vector2> edges = stackalloc Vector2[] { a.e1, a.e2, b.e1, b.e2 };
            foreach (Vector2 e in edges)
            {
                float len = Mathf.Sqrt(Dot(e, e));
                if (len < 1e-9f) continue;
                var n = new Vector2(-e.y / len, e.x / len);
                float ca = Dot(a.c, n), ra = Mathf.Abs(Dot(a.e1, n)) + Mathf.Abs(Dot(a.e2, n));
                float cb = Dot(b.c, n), rb = Mathf.Abs(Dot(b.e1, n)) + Mathf.Abs(Dot(b.e2, n));
                float gapLow = cb - rb - (ca + ra), gapHigh = cb + rb - (ca - ra);
                float v = Dot(d, n);
                if (Mathf.Abs(v) < 1e-9f)
                {
                    if (gapLow > 0 || gapHigh < 0) return false;
                    continue;
                }
                float t0 = gapLow / v, t1 = gapHigh / v;
                if (t0 > t1) (t0, t1) = (t1, t0);
                tEnter = Mathf.Max(tEnter, t0);
                tExit = Mathf.Min(tExit, t1);
                if (tEnter > tExit) return false;
            }
            return true;
        }

        private static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) =>
            a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        // One step: every active, non-kinematic body with a velocity moves by velocity*dt, swept against every
        // other enabled collider on an active object; it stops at its first new contact for the rest of
        // the step. A pair that starts touching gets OnCollisionEnter2D sent to both objects. A pair already
        // touching in the previous step does not stop the body (it goes on through).
        public static void Simulate(float dt)
        {
            var movers = new List<(Rigidbody2D, Vector2)>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.isKinematic) continue;
                Vector2 d = body.velocity * dt;
                if (d.x != 0 || d.y != 0) movers.Add((body, d));
            }
            // With nothing moving nothing can start touching: the colliders need not be looked at.
            if (movers.Count == 0) { touching = new HashSet<(Collider2D, Collider2D)>(); return; }

            var colliders = new List<BoxCollider2D>();
            var boxes = new Dictionary<BoxCollider2D, Box>();
            var bodyOf = new Dictionary<BoxCollider2D, Rigidbody2D>();
            foreach (var col in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!col.enabled) continue;
                colliders.Add(col);
                boxes[col] = BoxOf(col);
                bodyOf[col] = col.attachedRigidbody;
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            var contacts = new List<(BoxCollider2D, BoxCollider2D)>();
            var hits = new List<(BoxCollider2D, BoxCollider2D, float)>();
            foreach (var (body, d) in movers)
            {
                hits.Clear();
                float tMove = 1f;
                foreach (var own in colliders)
                {
                    if (!ReferenceEquals(bodyOf[own], body)) continue;
                    foreach (var other in colliders)
                    {
                        if (ReferenceEquals(bodyOf[other], body)) continue;
                        if (!Sweep(boxes[own], d, boxes[other], out float tEnter, out float tExit)) continue;
                        if (tExit < 0 || tEnter > 1) continue;
                        hits.Add((own, other, tEnter));
                        if (tEnter >= 0 && !touching.Contains(Key(own, other))) tMove = Mathf.Min(tMove, tEnter);
                    }
                }
                foreach (var (own, other, tEnter) in hits)
                {
                    if (tEnter > tMove + 1e-5f) continue;
                    var key = Key(own, other);
                    if (now.Add(key) && !touching.Contains(key)) contacts.Add((own, other));
                }

                Vector2 move = d * tMove;
                body.transform.position += new Vector3(move.x, move.y, 0);
                foreach (var own in colliders)
                    if (ReferenceEquals(bodyOf[own], body)) boxes[own] = BoxOf(own);
            }
            touching = now;

            foreach (var (a, b) in contacts)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        private static void Send(Collider2D self, Collider2D other)
        {
            if (self == null || other == null || !self.gameObject.activeInHierarchy) return;
            self.gameObject.SendMessage("OnCollisionEnter2D",
                new Collision2D { collider = other });
        }
    }
}
