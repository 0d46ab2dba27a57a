// Plain stand-in for the UnityEngine game engine: a plain 2D physics step of bodies and circle
// colliders, no contact solving.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        float angularVelocity;
        Vector2? target;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Force mode adds the force times Time.deltaTime, as on a unit mass. Unity instead
            // divides by the body's mass and applies the force over its physics step.
            float k = mode == ForceMode2D.Impulse ? 1 : Time.deltaTime;
            velocity = new Vector2(velocity.x + force.x * k, velocity.y + force.y * k);
        }

        /// <summary>Turns the body; the torque is taken in radians about z, on a unit mass.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += torque * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime) * 180 / (float)Math.PI;
        }

        /// <summary>Moves the body there at the next physics step; a body out of that step loses it.</summary>
        public void MovePosition(Vector2 position)
        {
            target = position;
        }

        internal void Step(float dt)
        {
            Vector3 p = transform.position;
            if (!simulated || !gameObject.activeInHierarchy)
            {
                target = null;
            }
            else if (target is Vector2 to)
            {
                transform.position = new Vector3(to.x, to.y, p.z);
                target = null;
            }
            else
            {
                if (bodyType == RigidbodyType2D.Dynamic)
                {
                    velocity.y -= 9.81f * gravityScale * dt;
                    transform.Rotate(new Vector3(0, 0, angularVelocity * dt));
                }
                transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            }
        }
    }

    /// <summary>A circle of the given radius in world units.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        Rigidbody2D Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the simulated bodies, then tells each pair of colliders that has just begun to
        /// overlap, where one of them has a body.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.objects.SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                body.Step(Time.deltaTime);
            }
            List<Collider2D> all = Engine.Live<Collider2D>();
            List<bool> bodies = all.Select(c => c.Body() != null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Vector3 d = all[i].transform.position - all[j].transform.position;
                    float reach = all[i].radius + all[j].radius;
                    // The radii are added without the object's scale, and overlapping bodies are
                    // never pushed apart. Unity scales a circle's radius by its transform and
                    // resolves contacts between colliders that are not triggers.
                    if ((bodies[i] || bodies[j]) && d.x * d.x + d.y * d.y < reach * reach)
                    {
                        now.Add((all[i], all[j]));
                    }
                }
            }
            List<(Collider2D, Collider2D)> entered = now.Where(pair => !contacts.Contains(pair)).ToList();
            contacts = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.transform));
                    Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.transform));
                }
            }
        }
    }

    public class Collision2D
    {
        public Transform transform { get; }

        internal Collision2D(Transform transform)
        {
            this.transform = transform;
        }
    }
}
