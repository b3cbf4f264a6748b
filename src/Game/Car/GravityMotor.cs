/*
 * Keeps a 2D car body off the ground and steadies its rotation, using per-point raycasts in each
 * physics step. Init must run before FixedUpdate: it caches the container and the body's starting
 * angular drag, and it picks the leftmost and rightmost points by world x. Each step, every
 * GravityPoint casts a ray, stores whether it hit and how far the hit is, marks the container
 * grounded, and pushes the body at that point. After the loop, angular drag is set from the
 * grounded state, and spin is either nudged by the height difference between the two end points or
 * clamped.
 */
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract.Interfaces;
using System;
using System.Linq;
using UnityEngine;

namespace Assets._Scripts.Game.Car
{
    [ExecuteInEditMode]
    class GravityMotor : MonoBehaviour, IInitializable
    {
        public float MinDistance;
        public GravityPoint[] GravityPoints;
        public bool IsGround;

        private CarComponentsContainer _container;
        private int _index;

        private RaycastHit2D _raycastHit;

        GravityPoint _left;
        GravityPoint _right;

        bool _groundClose;

        float _angularDrag;

        public void Init()
        {
            _container = GetComponent<CarComponentsContainer>();
            _angularDrag = _container.Rigidbody.angularDrag;

            // Min and Max throw on an empty array, so at least one point is required. Positions
            // are read once, here. If two points share an x, First keeps the earlier one in the
            // array; with a single point, _left and _right are the same object.
            float min = GravityPoints.Min((GravityPoint point) => { return point.Point.position.x; });
            float max = GravityPoints.Max((GravityPoint point) => { return point.Point.position.x; });

            _left = GravityPoints.First((GravityPoint point) => { return point.Point.position.x == min; });
            _right = GravityPoints.First((GravityPoint point) => { return point.Point.position.x == max; });
        }

        void FixedUpdate()
        {
            // Both grounded flags start false each step and are set again only by a ray that hits.
            _container.SetGrounded(false);
            IsGround = false;

            for (_index = 0; _index < GravityPoints.Length; _index++)
            {
                // The ray points along DirectionCorrection minus the point's world up vector, so a
                // zero correction casts straight "down" in the point's own frame. Its length is
                // Distance, and it is filtered by the container's ground mask.
                _raycastHit = Physics2D.Raycast(GravityPoints[_index].Point.position, (GravityPoints[_index].DirectionCorrection - (Vector2)GravityPoints[_index].Point.up), GravityPoints[_index].Distance, (int)_container.WhatIsGround);
                // Hits on trigger colliders do not count as ground.
                bool isGroundHit = _raycastHit && _raycastHit.collider.isTrigger == false;
                GravityPoints[_index].IsGroundPoint = isGroundHit;

                if (!isGroundHit)
                    continue;

                // The distance is measured from the car's transform origin, not from the ray's
                // start, to the hit point.
                GravityPoints[_index].DistanceToPoint = Vector2.Distance(_container.transform.position, _raycastHit.point);
                GravityPoints[_index].RaycastHit = _raycastHit;

                IsGround = true;
                _container.SetGrounded(true);

                if (GravityPoints[_index].IsAutoforce)
                {
                    // Force runs along the point's up vector and is scaled by 1 minus the distance
                    // ratio passed through Hedges.Ease.Linear. For example, Distance 2 and a
                    // measured 0.5 give a ratio input of 0.75.
                    _container.Rigidbody.AddForceAtPosition(GravityPoints[_index].Point.up * GravityPoints[_index].NormalForce * Hedges.Ease.Linear(1 - GravityPoints[_index].DistanceToPoint / GravityPoints[_index].Distance), GravityPoints[_index].Point.position); //formule
                }
                else
                {
                    // Pushes straight up in world space; within 10% of Distance the push is
                    // applied twice this step. For example, Distance 2 and 0.15 away gives 2 ×
                    // NormalForce.
                    if (GravityPoints[_index].DistanceToPoint <= 0.1f * GravityPoints[_index].Distance)
                    {
                        _container.Rigidbody.AddForceAtPosition(Vector2.up * GravityPoints[_index].NormalForce, GravityPoints[_index].Point.position);
                    }
                    _container.Rigidbody.AddForceAtPosition(Vector2.up * GravityPoints[_index].NormalForce, GravityPoints[_index].Point.position);
                }

            }

            // Reads the flag just set by the SetGrounded calls in the loop.
            if (_container.IsGrounded)
            {
                // On the ground the body has a tenth of its drag at Init, in the air all of it.
                _container.Rigidbody.angularDrag = _angularDrag / 10;
            }
            else
            {
                _container.Rigidbody.angularDrag = _angularDrag;
            }


            // Applies only when both end points touch ground and their distances differ by more
            // than 0.1. Left 1.0 and right 0.6 subtract 0.4 × 7 = 2.8 from the angular velocity.
            if(_left.IsGroundPoint && _right.IsGroundPoint && Mathf.Abs(_left.DistanceToPoint - _right.DistanceToPoint) > 0.1f)
            {
                _container.Rigidbody.angularVelocity -= (_left.DistanceToPoint - _right.DistanceToPoint) * 7f;
            }
            else if(_container.IsGrounded)
            {
                // Otherwise, while grounded, spin is held to ±10.
                _container.Rigidbody.angularVelocity = Mathf.Clamp(_container.Rigidbody.angularVelocity, -10, 10);
            }
        }
    }


    /// <summary>
    /// Inspector settings for one support point, plus results that FixedUpdate writes every step.
    /// </summary>
    [Serializable]
    class GravityPoint
    {
        /// <summary>
        /// Auto-properties are not serialized by Unity, so these per-step results stay out of the
        /// inspector.
        /// </summary>
        public bool IsGroundPoint { get; set; }
        public float DistanceToPoint { get; set; }
        public RaycastHit2D RaycastHit { get; set; }

        public Transform Point;
        public Vector2 DirectionCorrection;
        public float Distance;
        public float NormalForce;
        public bool IsAutoforce;
    }
}
