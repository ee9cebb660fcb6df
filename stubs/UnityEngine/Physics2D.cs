// Stand-in for the Unity engine's 2D physics (not a physics engine): axis-aligned boxes, gravity,
// bodies stopped by static boxes, trigger messages and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Unity's Collider2D also reports collisions and contacts; in this stub its only job is to
    /// give Box, the axis-aligned bounds at an offset.
    /// </summary>
    public abstract class Collider2D : Behaviour {
        public bool isTrigger;
        internal abstract (Vector2 min, Vector2 max) Box(Vector2 shift);
    }

    /// <summary>An axis-aligned box around the object's world position plus offset.</summary>
    public class BoxCollider2D : Collider2D {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal override (Vector2 min, Vector2 max) Box(Vector2 shift) {
            Vector2 centre = (Vector2)transform.position + offset + shift;
            return (centre - size * 0.5f, centre + size * 0.5f);
        }
    }

    /// <summary>
    /// Unity's RigidbodyType2D also has Static; this stub has only Dynamic and Kinematic.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float gravityScale = 1;
        public float angularVelocity;
        internal Vector2? moveTo;

        /// <summary>The body is put there at the next physics step, in place of that step's move.</summary>
        public void MovePosition(Vector2 position) => moveTo = position;
        /// <summary>
        /// The torque goes straight into angularVelocity, which Step never applies to rotation,
        /// unlike Unity, which turns the body.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque;
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>Boxes that touch, or cross by less than 0.001, do not overlap.</summary>
        static bool Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) =>
            Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x) > 0.001f && Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y) > 0.001f;

        internal static void Step() {
            List<Collider2D> colliders = Colliders();
            // Dynamic bodies are stopped only by non-trigger colliders without a Rigidbody2D,
            // never by other bodies, unlike Unity, where bodies collide with each other too.
            List<Collider2D> walls = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null)) {
                if (body.moveTo is Vector2 to) {
                    body.transform.position = new Vector3(to.x, to.y, body.transform.position.z);
                    body.moveTo = null;
                } else if (body.bodyType == RigidbodyType2D.Dynamic) {
                    body.velocity += gravity * body.gravityScale * Time.deltaTime;
                    List<Collider2D> own = colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger).ToList();
                    if (Move(body, own, walls, new Vector2(body.velocity.x * Time.deltaTime, 0))) {
                        body.velocity.x = 0;
                    }
                    if (Move(body, own, walls, new Vector2(0, body.velocity.y * Time.deltaTime))) {
                        body.velocity.y = 0;
                    }
                }
            }

            // Trigger pairs are found without needing a Rigidbody2D on either side, and no
            // OnTriggerStay2D is ever sent, unlike Unity, which needs a Rigidbody2D on one of the
            // two and sends Stay each step.
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a.Box(Vector2.zero), b.Box(Vector2.zero))) {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) {
                Tell(a, b, "OnTriggerExit2D");
            }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) {
                Tell(a, b, "OnTriggerEnter2D");
            }
            touching = now;
        }

        static void Tell(Collider2D a, Collider2D b, string message) {
            if (a && b) {
                a.gameObject.SendMessage(message, b);
                b.gameObject.SendMessage(message, a);
            }
        }

        /// <summary>
        /// Moves the body by delta along one axis, stopped flush against any wall that its boxes
        /// did not already overlap. True when stopped.
        /// </summary>
        static bool Move(Rigidbody2D body, List<Collider2D> own, List<Collider2D> walls, Vector2 delta) {
            bool stopped = false;
            foreach (Collider2D box in own) {
                var from = box.Box(Vector2.zero);
                foreach (Collider2D wall in walls) {
                    var w = wall.Box(Vector2.zero);
                    if (Overlap(from, w) || !Overlap(box.Box(delta), w)) {
                        continue;
                    }
                    delta = delta.x > 0 ? new Vector2(w.min.x - from.max.x, 0)
                        : delta.x < 0 ? new Vector2(w.max.x - from.min.x, 0)
                        : delta.y > 0 ? new Vector2(0, w.min.y - from.max.y)
                        : new Vector2(0, w.max.y - from.min.y);
                    stopped = true;
                }
            }
            body.transform.position += (Vector3)delta;
            return stopped;
        }

        /// <summary>
        /// The nearest enabled non-trigger box on a layer in the mask; a ray that starts inside a
        /// box hits it at distance 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            var hit = new RaycastHit2D();
            foreach (Collider2D c in Colliders().Where(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0)) {
                var box = c.Box(Vector2.zero);
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, box.min.x, box.max.x, ref near, ref far)
                    && Slab(origin.y, direction.y, box.min.y, box.max.y, ref near, ref far) && (!hit || near < hit.distance)) {
                    hit = new RaycastHit2D { collider = c, point = origin + direction * near, distance = near };
                }
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far) {
            if (direction == 0) {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
