/*
 * Runs a drone that steers toward the player each fixed step and, once within a squared distance
 * of 1, damages the player and destroys itself through the Alien path.
 */
using System.Collections;
using UnityEngine;

namespace Assets._Scripts.Game.Hedges
{
    internal class DroidKamikaze : Alien
    {
        private Transform _player;

        public override void Init()
        {
            base.Init();
            _player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        protected override IEnumerator _Move()
        {
            IsMove = true;
            while (IsMove && (_player.position - transform.position).sqrMagnitude > 1)
            {
                yield return new WaitForFixedUpdate();
                var delta = (_player.position - transform.position);
                // The x component is made non-positive, so the drone never flies toward larger x;
                // a delta of (3, 2) becomes (-3, 2).
                if (delta.x > 0)
                {
                    delta.x *= -1f;
                }
                Rigidbody.velocity = ((Vector2)delta.normalized * Speed);
            }
            // Checked again after the loop, so a stop caused by IsMove being cleared does not
            // trigger the crash.
            if ((_player.position - transform.position).sqrMagnitude <= 1)
            {
                Crack();
            }
        }

        protected void Crack()
        {
            // The drone itself is passed to the player's GetDamage, and Destroy then counts the
            // kill.
            _player.SendMessage("GetDamage", this);
            Destroy();
        }
    }
}
