/*
 * Slows the car and damages a hedge when a wheel strikes it, weighting the slowdown by how the
 * contact normals lean against the car's up direction. Init finds the container once, and
 * collisions then use its rigidbody and part settings.
 */
using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.Game.Hedges;
using UnityEngine;

namespace Assets._Scripts.Game.Car
{
    internal class CarWheelCollision : MonoBehaviour, IInitializable
    {
        private CarComponentsContainer _container;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.transform.CompareTag("Hedges"))
            {
                float angle = 0;
                foreach (ContactPoint2D point in collision.contacts)
                {
                    // Adds up, over all contacts, how far each contact normal's x differs from the
                    // car's up x; a larger sum means more slowdown.
                    angle += point.normal.x - _container.transform.up.x;
                }

                HedgesBehaviour hedgesBehaviour = collision.transform.GetComponent<HedgesBehaviour>();

                Vector2 decelerVelocity = _container.Rigidbody.velocity;
                // Example: a single contact with normal x 0.3 on a level car gives an angle of 0.3
                // and a blend of 0.6, so speed 10 with DecelerationForce 0.5 becomes 10 + (5 - 10)
                // * 0.6 = 7. At 0.1 or below, the speed is kept.
                if (angle > 0.1)
                {
                    decelerVelocity = Vector2.Lerp(_container.Rigidbody.velocity,
                _container.Rigidbody.velocity * hedgesBehaviour.Stats.DecelerationForce, Mathf.Clamp01(angle * 2));
                }

                if (_container.CarWrapper.IsBuffleEnable)
                {
                    hedgesBehaviour.GetDamage(
                        Mathf.Abs(collision.otherRigidbody.velocity.magnitude) *
                        _container.CarWrapper.Buffer.DamageScale, "Car");

                    // The baffle blends the result back toward the unslowed velocity by
                    // BafflePerset.
                    _container.Rigidbody.velocity = Vector2.Lerp(decelerVelocity, _container.Rigidbody.velocity, _container.CarWrapper.Buffer.BafflePerset);
                }
                else
                {
                    hedgesBehaviour.GetDamage(
                        Mathf.Abs(collision.otherRigidbody.velocity.magnitude), "Car");

                    _container.Rigidbody.velocity = decelerVelocity;
                }
            }
        }

        public void Init()
        {
            // FindObjectOfType returns one container from the scene, which is not necessarily this
            // wheel's car if several exist.
            _container = FindObjectOfType<CarComponentsContainer>();
        }
    }
}
