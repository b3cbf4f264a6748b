// Stand-in for Unity's 2-D physics world (engine stand-in): stepped by the player loop.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Physics2DWorld
    {
        /// <summary>Gap within which two boxes still count as touching.</summary>
        internal const float Skin = 0.02f;

        internal const float Deg2Rad = MathF.PI / 180f;
        internal const float Rad2Deg = 180f / MathF.PI;

        /// <summary>Carried (wheel) body -> the joint's own body, from the last step.</summary>
        private static readonly Dictionary<Rigidbody2D, Rigidbody2D> _rootOf =
            new Dictionary<Rigidbody2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);

        private static readonly List<WheelJoint2D> _joints = new List<WheelJoint2D>();

        /// <summary>Pairs touching after the last step; the value tells whether the pair is a trigger pair.</summary>
        private static Dictionary<Pair, bool> _touching = new Dictionary<Pair, bool>();

        private static readonly List<Renderer> _visible = new List<Renderer>();

        /// <summary>One fixed physics step: integrate bodies, resolve contacts, send collision messages.</summary>
        internal static void Step(float dt)
        {
            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            FindJoints();

            foreach (Rigidbody2D body in bodies)
            {
                Integrate(body, dt, !_rootOf.ContainsKey(body));
            }
            foreach (WheelJoint2D joint in _joints)
            {
                Carry(joint);
            }

            // Colliders that take part, with their boxes, swept in order of left edge.
            var colliders = new List<Collider2D>();
            var bodyOf = new List<Rigidbody2D>();
            var boxes = new List<Box>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                Rigidbody2D body = collider.attachedRigidbody;
                if (collider.isActiveAndEnabled && (body == null || body.simulated))
                {
                    colliders.Add(collider);
                    bodyOf.Add(body);
                    boxes.Add(collider.Box());
                }
            }
            var order = new List<int>();
            for (int i = 0; i < colliders.Count; i++)
            {
                order.Add(i);
            }
            order.Sort((i, j) => boxes[i].minX.CompareTo(boxes[j].minX));

            var touching = new Dictionary<Pair, bool>();
            var entered = new List<Pair>();
            for (int i = 0; i < order.Count; i++)
            {
                int a = order[i];
                Box grown = boxes[a].Grow(Skin);
                // Each collider enters the sweep as its axis-aligned box, so rotated or non-box
                // colliders meet by their unrotated extents. Unity tests the actual rotated
                // shapes.
                for (int k = i + 1; k < order.Count && boxes[order[k]].minX < grown.maxX; k++)
                {
                    int b = order[k];
                    bool trigger = colliders[a].isTrigger || colliders[b].isTrigger;
                    if (!Interact(bodyOf[a], bodyOf[b], trigger) || !grown.Overlaps(boxes[b]))
                    {
                        continue;
                    }
                    var pair = new Pair(colliders[a], colliders[b]);
                    touching[pair] = trigger;
                    if (!_touching.ContainsKey(pair))
                    {
                        entered.Add(pair);
                    }
                }
            }

            // Messages go out before the push-out, so receivers see the velocities of the hit.
            foreach (Pair pair in entered)
            {
                if (touching[pair])
                {
                    // Trigger pairs get OnTriggerEnter2D here and OnTriggerExit2D further down,
                    // but no OnTriggerStay2D on the steps between. Unity sends a stay message on
                    // each step that the pair keeps overlapping.
                    Send(pair.a, "OnTriggerEnter2D", pair.b);
                    Send(pair.b, "OnTriggerEnter2D", pair.a);
                }
                else
                {
                    // Solid pairs get only OnCollisionEnter2D. Nothing is sent while they stay in
                    // contact, and nothing is sent when they part. Unity sends OnCollisionStay2D
                    // and OnCollisionExit2D as well.
                    SendCollision(pair.a, pair.b);
                }
            }
            foreach (KeyValuePair<Pair, bool> contact in touching)
            {
                if (!contact.Value)
                {
                    // The push-out removes only the closing speed along the contact normal, so
                    // there is no friction and no bounce. Unity applies a default friction to
                    // colliders that have no physics material.
                    Resolve(contact.Key.a, contact.Key.b);
                }
            }
            foreach (KeyValuePair<Pair, bool> contact in _touching)
            {
                // Only trigger pairs get an exit message. Solid pairs that part send nothing,
                // where Unity sends OnCollisionExit2D.
                if (contact.Value && !touching.ContainsKey(contact.Key))
                {
                    Send(contact.Key.a, "OnTriggerExit2D", contact.Key.b);
                    Send(contact.Key.b, "OnTriggerExit2D", contact.Key.a);
                }
            }
            _touching = touching;
        }

        /// <summary>Once per frame after LateUpdate: renderers entering the camera's view get OnBecameVisible.</summary>
        internal static void AfterFrame()
        {
            var visible = new List<Renderer>();
            // Only Camera.main is checked. Unity counts a renderer as visible when any camera sees
            // it.
            Camera camera = Camera.main;
            if (camera != null)
            {
                foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
                {
                    if (!renderer.enabled || !InView(camera, renderer.bounds))
                    {
                        continue;
                    }
                    visible.Add(renderer);
                    if (!renderer.wasVisible)
                    {
                        renderer.wasVisible = true;
                        renderer.gameObject.Dispatch("OnBecameVisible", null);
                    }
                }
            }
            foreach (Renderer renderer in _visible)
            {
                if (!visible.Contains(renderer))
                {
                    // A renderer that leaves the view only has its flag cleared, and no
                    // OnBecameInvisible is sent. Unity sends that message when a renderer stops
                    // being visible.
                    renderer.wasVisible = false;
                }
            }
            _visible.Clear();
            _visible.AddRange(visible);
        }

        /// <summary>A collider takes part when enabled on an active object and its body (if any) is simulated.</summary>
        internal static bool Participates(Collider2D collider)
        {
            if (collider == null || !collider.isActiveAndEnabled)
            {
                return false;
            }
            Rigidbody2D body = collider.attachedRigidbody;
            return body == null || body.simulated;
        }

        /// <summary>The body that moves this one: the joint's body for a carried wheel, else itself.</summary>
        internal static Rigidbody2D Root(Rigidbody2D body)
        {
            Rigidbody2D root;
            return body != null && _rootOf.TryGetValue(body, out root) ? root : body;
        }

        /// <summary>Clips [near, far] to one axis' slab of a ray; false when nothing is left.</summary>
        internal static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (MathF.Abs(direction) < 1e-9f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / direction;
            float t2 = (max - origin) / direction;
            near = MathF.Max(near, MathF.Min(t1, t2));
            far = MathF.Min(far, MathF.Max(t1, t2));
            return near <= far;
        }

        private static void FindJoints()
        {
            _rootOf.Clear();
            _joints.Clear();
            foreach (WheelJoint2D joint in Object.FindObjectsOfType<WheelJoint2D>())
            {
                Rigidbody2D body = joint.GetComponent<Rigidbody2D>();
                Rigidbody2D wheel = joint.connectedBody;
                if (joint.isActiveAndEnabled && body != null && wheel != null && wheel != body)
                {
                    _rootOf[wheel] = body;
                    _joints.Add(joint);
                }
            }
        }

        /// <summary>Places the joint's wheel at its anchor and gives it the body's velocity.</summary>
        private static void Carry(WheelJoint2D joint)
        {
            Rigidbody2D body = joint.GetComponent<Rigidbody2D>();
            Transform wheel = joint.connectedBody.transform;
            // The wheel is pinned rigidly to the anchor, and the joint's connectedAnchor,
            // suspension spring and axis travel are not read. Unity's WheelJoint2D lets the wheel
            // move along a sprung suspension axis.
            Vector3 at = body.transform.TransformPoint(joint.anchor);
            wheel.position = new Vector3(at.x, at.y, wheel.position.z);
            joint.connectedBody.SetVelocity(body.velocity);
        }

        /// <summary>
        /// Integrates one body over dt. A carried wheel (linear false) only spins; its place and
        /// velocity come from its joint.
        /// </summary>
        private static void Integrate(Rigidbody2D body, float dt, bool linear)
        {
            Vector2 force = body.force;
            float torque = body.torque;
            body.force = Vector2.zero;
            body.torque = 0f;
            if (!body.simulated || body.bodyType == RigidbodyType2D.Static || !body.awake)
            {
                return;
            }

            Vector2 velocity = body.velocity;
            float spin = body.angularVelocity;
            if (body.bodyType == RigidbodyType2D.Dynamic)
            {
                if (linear)
                {
                    velocity += (Physics2D.gravity * body.gravityScale + force * InverseMass(body)) * dt;
                    velocity *= 1f / (1f + dt * body.drag);
                }
                if (torque != 0f)
                {
                    spin += torque / body.Inertia() * Rad2Deg * dt;
                }
                spin *= 1f / (1f + dt * body.angularDrag);
            }
            if (linear && body.Frozen(RigidbodyConstraints2D.FreezePositionX))
            {
                velocity.x = 0f;
            }
            if (linear && body.Frozen(RigidbodyConstraints2D.FreezePositionY))
            {
                velocity.y = 0f;
            }
            if (body.Frozen(RigidbodyConstraints2D.FreezeRotation))
            {
                spin = 0f;
            }
            body.SetVelocity(velocity);
            body.SetAngularVelocity(spin);

            Transform transform = body.transform;
            if (linear && (velocity.x != 0f || velocity.y != 0f))
            {
                Vector3 position = transform.position;
                transform.position = new Vector3(position.x + velocity.x * dt, position.y + velocity.y * dt, position.z);
            }
            if (spin != 0f)
            {
                // Turn about the centre of mass.
                Vector3 centre = transform.TransformPoint(body.centerOfMass);
                Quaternion turn = Quaternion.Euler(0f, 0f, spin * dt);
                Vector3 position = transform.position;
                Vector3 arm = turn * new Vector3(position.x - centre.x, position.y - centre.y, 0f);
                transform.rotation = turn * transform.rotation;
                transform.position = new Vector3(centre.x + arm.x, centre.y + arm.y, position.z);
            }
        }

        /// <summary>
        /// Two colliders interact when at least one has a body, they are not moved by the same body
        /// and, for solid pairs, at least one body is dynamic.
        /// </summary>
        private static bool Interact(Rigidbody2D a, Rigidbody2D b, bool trigger)
        {
            if (a == null && b == null)
            {
                return false;
            }
            if (a != null && b != null && Root(a) == Root(b))
            {
                return false;
            }
            return trigger
                || (a != null && a.bodyType == RigidbodyType2D.Dynamic)
                || (b != null && b.bodyType == RigidbodyType2D.Dynamic);
        }

        /// <summary>Sends OnCollisionEnter2D to both sides, each seeing the other as collider.</summary>
        private static void SendCollision(Collider2D a, Collider2D b)
        {
            Box boxA = a.Box();
            Box boxB = b.Box();
            Vector2 normal = Normal(boxA, boxB);
            var point = new Vector2(
                (MathF.Max(boxA.minX, boxB.minX) + MathF.Min(boxA.maxX, boxB.maxX)) * 0.5f,
                (MathF.Max(boxA.minY, boxB.minY) + MathF.Min(boxA.maxY, boxB.maxY)) * 0.5f);
            Vector2 velocityA = Velocity(a.attachedRigidbody);
            Vector2 velocityB = Velocity(b.attachedRigidbody);
            var toA = new Collision2D(b, a, new[] { new ContactPoint2D(point, normal) }, velocityB - velocityA);
            var toB = new Collision2D(a, b, new[] { new ContactPoint2D(point, -normal) }, velocityA - velocityB);
            Send(a, "OnCollisionEnter2D", toA);
            Send(b, "OnCollisionEnter2D", toB);
        }

        /// <summary>Calls the message on the collider's object and, when elsewhere, on its body's object.</summary>
        private static void Send(Collider2D receiver, string method, object arg)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject gameObject = receiver.gameObject;
            gameObject.Dispatch(method, arg);
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != gameObject)
            {
                body.gameObject.Dispatch(method, arg);
            }
        }

        /// <summary>
        /// Pushes two overlapping solid colliders apart along the axis of smaller overlap, and
        /// stops them closing along it (a wall stops a body; two bodies share a common speed).
        /// </summary>
        private static void Resolve(Collider2D a, Collider2D b)
        {
            if (!Participates(a) || !Participates(b))
            {
                return;
            }
            Box boxA = a.Box();
            Box boxB = b.Box();
            float overlapX = MathF.Min(boxA.maxX, boxB.maxX) - MathF.Max(boxA.minX, boxB.minX);
            float overlapY = MathF.Min(boxA.maxY, boxB.maxY) - MathF.Max(boxA.minY, boxB.minY);
            if (overlapX <= 0f || overlapY <= 0f)
            {
                return;
            }
            Vector2 normal = Normal(boxA, boxB);
            float depth = normal.x != 0f ? overlapX : overlapY;
            RigidbodyConstraints2D axis = normal.x != 0f ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY;
            Rigidbody2D bodyA = Root(a.attachedRigidbody);
            Rigidbody2D bodyB = Root(b.attachedRigidbody);
            float weightA = Movable(bodyA, axis) ? InverseMass(bodyA) : 0f;
            float weightB = Movable(bodyB, axis) ? InverseMass(bodyB) : 0f;
            float total = weightA + weightB;
            if (total <= 0f)
            {
                return;
            }

            Vector2 velocityA = Velocity(bodyA);
            Vector2 velocityB = Velocity(bodyB);
            float speedA = Vector2.Dot(velocityA, normal);
            float speedB = Vector2.Dot(velocityB, normal);
            float common = (speedA * weightB + speedB * weightA) / total;
            bool closing = speedA < speedB;
            if (weightA > 0f)
            {
                Move(bodyA, normal * (depth * weightA / total), closing ? velocityA + normal * (common - speedA) : velocityA);
            }
            if (weightB > 0f)
            {
                Move(bodyB, normal * (-depth * weightB / total), closing ? velocityB + normal * (common - speedB) : velocityB);
            }
        }

        private static bool Movable(Rigidbody2D body, RigidbodyConstraints2D axis)
        {
            return body != null && body.simulated && body.bodyType == RigidbodyType2D.Dynamic && !body.Frozen(axis);
        }

        /// <summary>Shifts a body (and the wheels it carries) and sets its velocity.</summary>
        private static void Move(Rigidbody2D body, Vector2 shift, Vector2 velocity)
        {
            Transform transform = body.transform;
            Vector3 position = transform.position;
            transform.position = new Vector3(position.x + shift.x, position.y + shift.y, position.z);
            body.SetVelocity(velocity);
            foreach (WheelJoint2D joint in _joints)
            {
                if (joint != null && joint.GetComponent<Rigidbody2D>() == body)
                {
                    Carry(joint);
                }
            }
        }

        /// <summary>Unit normal along the axis of smaller overlap, pointing from box b towards box a.</summary>
        private static Vector2 Normal(Box a, Box b)
        {
            float overlapX = MathF.Min(a.maxX, b.maxX) - MathF.Max(a.minX, b.minX);
            float overlapY = MathF.Min(a.maxY, b.maxY) - MathF.Max(a.minY, b.minY);
            if (overlapX < overlapY)
            {
                return new Vector2(a.minX + a.maxX >= b.minX + b.maxX ? 1f : -1f, 0f);
            }
            return new Vector2(0f, a.minY + a.maxY >= b.minY + b.maxY ? 1f : -1f);
        }

        private static Vector2 Velocity(Rigidbody2D body)
        {
            return body != null ? body.velocity : Vector2.zero;
        }

        private static float InverseMass(Rigidbody2D body)
        {
            return 1f / MathF.Max(body.mass, 1e-4f);
        }

        /// <summary>
        /// Whether the box meets the view of a perspective camera looking down +z: at depth d the
        /// view is d * tan(fov / 2) high each way and that times aspect wide.
        /// </summary>
        private static bool InView(Camera camera, Bounds bounds)
        {
            Vector3 eye = camera.transform.position;
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            float depth = (min.z + max.z) * 0.5f - eye.z;
            if (depth <= 0f)
            {
                return false;
            }
            // The camera's rotation, near and far planes and orthographic mode are not read, and
            // the depth is taken from the box's centre. Unity tests renderers against the camera's
            // actual view volume.
            float halfHeight = depth * MathF.Tan(camera.fieldOfView * 0.5f * Deg2Rad);
            float halfWidth = halfHeight * camera.aspect;
            return max.x >= eye.x - halfWidth && min.x <= eye.x + halfWidth
                && max.y >= eye.y - halfHeight && min.y <= eye.y + halfHeight;
        }

        /// <summary>An axis-aligned box in world space.</summary>
        internal struct Box
        {
            internal float minX;
            internal float minY;
            internal float maxX;
            internal float maxY;

            internal Box(float minX, float minY, float maxX, float maxY)
            {
                this.minX = minX;
                this.minY = minY;
                this.maxX = maxX;
                this.maxY = maxY;
            }

            internal Box Grow(float by)
            {
                return new Box(minX - by, minY - by, maxX + by, maxY + by);
            }

            internal bool Overlaps(Box other)
            {
                return minX < other.maxX && other.minX < maxX && minY < other.maxY && other.minY < maxY;
            }

            internal static Box Union(Box a, Box b)
            {
                return new Box(MathF.Min(a.minX, b.minX), MathF.Min(a.minY, b.minY), MathF.Max(a.maxX, b.maxX), MathF.Max(a.maxY, b.maxY));
            }

            /// <summary>Where a ray with a unit direction enters the box (0 from inside).</summary>
            internal bool Raycast(Vector2 origin, Vector2 direction, out float distance)
            {
                float nearX = float.NegativeInfinity;
                float farX = float.PositiveInfinity;
                float nearY = float.NegativeInfinity;
                float farY = float.PositiveInfinity;
                distance = 0f;
                if (!Slab(origin.x, direction.x, minX, maxX, ref nearX, ref farX)
                    || !Slab(origin.y, direction.y, minY, maxY, ref nearY, ref farY))
                {
                    return false;
                }
                float near = MathF.Max(nearX, nearY);
                float far = MathF.Min(farX, farY);
                if (near > far || far < 0f)
                {
                    return false;
                }
                if (near > 0f)
                {
                    distance = near;
                }
                return true;
            }

            /// <summary>Separating-axis test against a box centred at c with unit axes u, v and half sizes hu, hv.</summary>
            internal bool OverlapsOrientedBox(Vector2 c, Vector2 u, Vector2 v, float hu, float hv)
            {
                var centre = new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f);
                float hx = (maxX - minX) * 0.5f;
                float hy = (maxY - minY) * 0.5f;
                Vector2 d = centre - c;
                return MathF.Abs(d.x) <= hx + hu * MathF.Abs(u.x) + hv * MathF.Abs(v.x)
                    && MathF.Abs(d.y) <= hy + hu * MathF.Abs(u.y) + hv * MathF.Abs(v.y)
                    && MathF.Abs(Vector2.Dot(d, u)) <= hu + hx * MathF.Abs(u.x) + hy * MathF.Abs(u.y)
                    && MathF.Abs(Vector2.Dot(d, v)) <= hv + hx * MathF.Abs(v.x) + hy * MathF.Abs(v.y);
            }
        }

        /// <summary>An unordered pair of colliders, compared by reference.</summary>
        private readonly struct Pair : System.IEquatable<Pair>
        {
            internal readonly Collider2D a;
            internal readonly Collider2D b;

            internal Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                    || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
