// Stand-in for UnityEngine.Collision2D and ContactPoint2D (engine stand-in): what OnCollisionEnter2D receives.
namespace UnityEngine
{
    /// <summary>One contact point; the normal points from the other collider towards the receiver.</summary>
    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector2 point { get; }

        public Vector2 normal { get; }
    }

    /// <summary>
    /// A collision as seen by one side: collider, gameObject and transform are the other side's;
    /// otherCollider and otherRigidbody are the receiver's own.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, ContactPoint2D[] contacts, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            otherRigidbody = otherCollider.attachedRigidbody;
            this.contacts = contacts;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; }

        public Collider2D otherCollider { get; }

        public Rigidbody2D otherRigidbody { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public ContactPoint2D[] contacts { get; }

        /// <summary>The other body's velocity minus the receiver's, when they met.</summary>
        public Vector2 relativeVelocity { get; }
    }
}
