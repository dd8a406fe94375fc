// Plain stand-in of Unity's 2D physics, so that the game's scripts run here: bodies of mass 1 that
// integrate forces and torques, circle colliders, and the trigger and collision messages they send.
// There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag;
        private Vector2 force;
        private float torque;

        public void AddForce(Vector2 addedForce)
        {
            force += addedForce;
        }

        public void AddTorque(float addedTorque)
        {
            torque += addedTorque;
        }

        public Vector2 GetRelativeVector(Vector2 relativeVector)
        {
            return transform.rotation * relativeVector;
        }

        internal void Step(float step)
        {
            // No gravity is applied and mass counts as 1, so force adds straight to velocity; a
            // Unity Rigidbody2D falls under gravityScale 1 by default and divides force by its
            // mass.
            velocity = (velocity + force * step) / (1 + step * drag);
            angularVelocity = (angularVelocity + torque * step) / (1 + step * angularDrag);
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * step);
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + angularVelocity * step);
        }
    }

    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal float WorldRadius
        {
            get { return radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y)); }
        }

        internal Vector2 Velocity
        {
            get { return GetComponent<Rigidbody2D>()?.velocity ?? Vector2.zero; }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D otherCollider;
        public Vector2 relativeVelocity;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Moves the bodies, then tells each pair with a body that starts (or, with a trigger, stops)
        /// overlapping.
        /// </summary>
        internal static void Step(float step)
        {
            foreach (Rigidbody2D body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                body.Step(step);
            }
            List<Collider2D> colliders = Engine.objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.isActiveAndEnabled).ToList();
            contacts.RemoveWhere(pair => !pair.Item1.isActiveAndEnabled || !pair.Item2.isActiveAndEnabled);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (!a.isActiveAndEnabled || !b.isActiveAndEnabled || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null))
                    {
                        continue;
                    }
                    bool touching = Vector2.Distance(a.transform.position, b.transform.position) < a.WorldRadius + b.WorldRadius;
                    if (touching == contacts.Contains((a, b)))
                    {
                        continue;
                    }
                    if (touching)
                    {
                        contacts.Add((a, b));
                    }
                    else
                    {
                        contacts.Remove((a, b));
                    }
                    // Only enter messages and trigger exits are sent here; Unity also sends
                    // OnTriggerStay2D, OnCollisionStay2D and OnCollisionExit2D.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a, touching ? "OnTriggerEnter2D" : "OnTriggerExit2D", b);
                        Tell(b, touching ? "OnTriggerEnter2D" : "OnTriggerExit2D", a);
                    }
                    else if (touching)
                    {
                        Tell(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, otherCollider = b, relativeVelocity = b.Velocity - a.Velocity });
                        Tell(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, otherCollider = a, relativeVelocity = a.Velocity - b.Velocity });
                    }
                }
            }
        }

        private static void Tell(Collider2D target, string message, object argument)
        {
            foreach (MonoBehaviour script in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(script, message, argument);
            }
        }
    }
}
