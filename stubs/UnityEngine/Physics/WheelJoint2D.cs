// Stand-in for UnityEngine.WheelJoint2D and JointSuspension2D (engine stand-in): a wheel carried rigidly by its body.
namespace UnityEngine
{
    /// <summary>Suspension settings; stored only, the stand-in joint has no suspension travel.</summary>
    public struct JointSuspension2D
    {
        public float angle { get; set; }

        public float dampingRatio { get; set; }

        public float frequency { get; set; }
    }

    /// <summary>
    /// Joins connectedBody to the Rigidbody2D on this object. No joint is simulated: each step the
    /// connected body is placed at the anchor (a local point of this body) and given this body's
    /// velocity; it keeps spinning with its own angular velocity.
    /// </summary>
    public class WheelJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }

        public Vector2 anchor { get; set; }

        public JointSuspension2D suspension { get; set; }
    }
}
