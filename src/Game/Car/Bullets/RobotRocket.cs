/*
 * A Rocket variant that lobs toward a target in a single DOTween jump. While its collider is
 * enabled, touching an object tagged Player ends the shot. Enable and Disable also switch that
 * collider.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Assets._Scripts.Game.Car.Bullets
{
    class RobotRocket : Rocket
    {
        public float UpPower = 3;
        public override void Shut(Transform startPos, Transform target, Action onComplate = null)
        {
            transform.position = startPos.position;
            var distance = Vector2.Distance(target.position, transform.position);
            // Flight time depends only on straight-line distance, not arc height; for example, 10
            // units at Speed 5 takes 2 seconds.
            var time = distance / Speed;
            // If the jump finishes without touching the player, the rocket is only hidden and
            // OnComplate is not raised.
            Tween = transform.DOJump(target.transform.position, UpPower, 1, time)
                .SetEase(Ease.InCubic)
                .OnComplete(Disable);
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.transform.CompareTag("Player"))
            {
                // The jump is killed first so its OnComplete does not run Disable a second time
                // later.
                Tween.Kill();
                Disable();
                // Uses the base helper because C# allows an event to be invoked only inside its
                // declaring class.
                Complate(this);
            }
        }

        public override void Disable()
        {
            base.Disable();
            GetComponent<Collider2D>().enabled = false;
        }

        public override void Enable()
        {
            base.Enable();
            GetComponent<Collider2D>().enabled = true;
        }
    }
}
