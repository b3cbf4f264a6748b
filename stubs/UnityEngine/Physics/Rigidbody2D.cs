// Stand-in for UnityEngine.Rigidbody2D, ForceMode2D, RigidbodyConstraints2D and RigidbodyType2D (engine stand-in):
// a body whose forces, gravity and velocity Physics2DWorld integrates each fixed step.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    /// <summary>
    /// A 2-D body. Dynamic bodies fall with Physics2D.gravity * gravityScale and move by their
    /// velocity; kinematic bodies only move by their velocity; static bodies never move.
    /// Angular velocity is in degrees per second about z.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        private float _angularVelocity;

        /// <summary>Forces and torque gathered since the last step (ForceMode2D.Force).</summary>
        internal Vector2 force;
        internal float torque;

        /// <summary>False after Sleep() until WakeUp() or a new push.</summary>
        internal bool awake = true;

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;

        public float mass { get; set; } = 1f;

        /// <summary>Local point the body turns about (and where gravity acts).</summary>
        public Vector2 centerOfMass { get; set; }

        public float drag { get; }

        public float angularDrag { get; set; } = 0.05f;

        public float gravityScale { get; } = 1f;

        public RigidbodyConstraints2D constraints { get; set; }

        /// <summary>A body that is not simulated neither moves nor touches anything.</summary>
        public bool simulated { get; set; } = true;

        public Vector2 velocity
        {
            get { return _velocity; }
            set
            {
                _velocity = value;
                if (value.x != 0f || value.y != 0f)
                {
                    awake = true;
                }
            }
        }

        public float angularVelocity
        {
            get { return _angularVelocity; }
            set
            {
                _angularVelocity = value;
                if (value != 0f)
                {
                    awake = true;
                }
            }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        /// <summary>Force is applied over the next step; Impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity = _velocity + force * (1f / mass);
            }
            else
            {
                this.force += force;
                awake = true;
            }
        }

        /// <summary>A force at a world point: the force, plus the torque it makes about the centre of mass.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            Vector2 centre = transform.TransformPoint(centerOfMass);
            Vector2 arm = position - centre;
            this.force += force;
            torque += arm.x * force.y - arm.y * force.x;
            awake = true;
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity = _angularVelocity + torque / Inertia() * Physics2DWorld.Rad2Deg;
            }
            else
            {
                this.torque += torque;
                awake = true;
            }
        }

        public void Sleep()
        {
            awake = false;
        }

        public void WakeUp()
        {
            awake = true;
        }

        /// <summary>Sets the velocity without waking the body (joints carrying a wheel).</summary>
        internal void SetVelocity(Vector2 value)
        {
            _velocity = value;
        }

        internal void SetAngularVelocity(float value)
        {
            _angularVelocity = value;
        }

        internal bool Frozen(RigidbodyConstraints2D flag)
        {
            return (constraints & flag) == flag;
        }

        /// <summary>Rotational inertia of a box the size of the body's colliders (1x1 without any).</summary>
        internal float Inertia()
        {
            bool any = false;
            Physics2DWorld.Box union = default;
            foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
            {
                if (collider.attachedRigidbody != this)
                {
                    continue;
                }
                Physics2DWorld.Box box = collider.Box();
                union = any ? Physics2DWorld.Box.Union(union, box) : box;
                any = true;
            }
            float w = any ? union.maxX - union.minX : 1f;
            float h = any ? union.maxY - union.minY : 1f;
            float inertia = mass * (w * w + h * h) / 12f;
            return inertia > 1e-4f ? inertia : 1e-4f;
        }
    }
}
