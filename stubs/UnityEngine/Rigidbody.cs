// Stand-in for UnityEngine.Rigidbody: moves its object by its velocity each frame; gravity (-9.81 y) and
// forces change the velocity, drag slows it, torque turns the object; a kinematic body is not moved by them.
// There are no collisions.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; } = Vector3.zero;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;

        Vector3 m_AngularVelocity = Vector3.zero;   // radians per second
        const float AngularDrag = 0.05f;

        // A force applied over one physics step (Unity's ForceMode.Force).
        public void AddForce(Vector3 force)
        {
            if (isKinematic) return;
            velocity = velocity + force * (Time.fixedDeltaTime / Mass);
        }

        public void AddTorque(Vector3 torque)
        {
            if (isKinematic) return;
            m_AngularVelocity = m_AngularVelocity + torque * (Time.fixedDeltaTime / Mass);
        }

        float Mass { get { return mass > 0f ? mass : 1f; } }

        internal void Step(float dt)
        {
            if (isKinematic || dt <= 0f) return;
            Vector3 v = velocity;
            if (useGravity) v = v + new Vector3(0f, -9.81f, 0f) * dt;
            v = v * Math.Max(0f, 1f - drag * dt);
            velocity = v;
            Transform t = transform;
            t.position = t.position + v * dt;

            m_AngularVelocity = m_AngularVelocity * Math.Max(0f, 1f - AngularDrag * dt);
            Vector3 turn = m_AngularVelocity * (dt * 57.29578f);
            if (turn.x != 0f || turn.y != 0f || turn.z != 0f)
                t.rotation = Quaternion.Euler(turn.x, turn.y, turn.z) * t.rotation;
        }
    }
}
