// Stand-in for the Unity engine: rigidbodies and box-shaped trigger colliders, stepped once a frame.
// Only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotation = 112,
    }

    public enum ForceMode { VelocityChange = 2 }

    // A box centred on its transform's position, sized by its localScale.
    public class Collider : Component
    {
        internal bool Overlaps(Collider other)
        {
            Vector3 distance = transform.position - other.transform.position;
            Vector3 size = transform.localScale + other.transform.localScale;
            return Math.Abs(distance.x) * 2 < size.x && Math.Abs(distance.y) * 2 < size.y && Math.Abs(distance.z) * 2 < size.z;
        }
    }

    public class Rigidbody : Component
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => angularVelocity += transform.rotation * torque;

        static bool Frozen(Rigidbody body, int flag) => ((int)body.constraints & flag) != 0;

        // Moves the bodies with the frame's scaled time, then tells each pair of colliders that starts to overlap.
        internal static void Step()
        {
            // Bodies move once per rendered frame by the scaled frame time, unlike Unity, which
            // steps physics at its fixed timestep.
            float dt = Time.deltaTime;
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
                if (body.useGravity) body.velocity.y -= 9.81f * dt;
                if (Frozen(body, 2)) body.velocity.x = 0;
                if (Frozen(body, 4)) body.velocity.y = 0;
                if (Frozen(body, 8)) body.velocity.z = 0;
                if (Frozen(body, 16)) body.angularVelocity.x = 0;
                if (Frozen(body, 32)) body.angularVelocity.y = 0;
                if (Frozen(body, 64)) body.angularVelocity.z = 0;
                body.transform.position += body.velocity * dt;
                float turn = body.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (turn > 0) body.transform.rotation = Quaternion.AngleAxis(turn, body.angularVelocity) * body.transform.rotation;
            }

            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // Every collider acts as a trigger here, with no isTrigger check as Unity
                    // makes; a pair still needs a Rigidbody on at least one side.
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Trigger(a, b);
                    Trigger(b, a);
                }
            }
            touching = now;
        }

        static void Trigger(Collider collider, Collider other)
        {
            foreach (MonoBehaviour behaviour in collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
                MonoBehaviour.Send(behaviour, "OnTriggerEnter", other);
        }

        internal static void Reset() => touching.Clear();
    }
}
