/*
 * Runs a drone that hovers at a fixed height above the ground while moving at Speed. While the
 * player is inside its trigger, it sends GetDamage every fixed step and plays a looped beam sound.
 * The trigger callbacks set _hasPlayer, and the _Move loop reads it.
 */
using System.Collections;
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;
using UnityEngine;

namespace Assets._Scripts.Game.Hedges
{
    internal class DroidSlowingBeam : Alien
    {
        public float Distance;

        public float GravityForce = 20;

        public LayerMask GroundLayerMask;

        private GameObject _player;

        private bool _hasPlayer = false;

        public override void Init()
        {
            base.Init();
            _player = GameObject.FindGameObjectWithTag("Player");
        }

        protected override IEnumerator _Move()
        {
            IsMove = true;
            var raycast = Physics2D.Raycast(transform.position, Vector2.down, 30, GroundLayerMask);
            // The hover target is the first downward hit within 30 units minus half of Distance.
            // Example: ground 10 below and Distance 4 give a target of 8.
            float target = raycast.distance - Distance / 2;
            // PlayLooped can return null, so every use of sound is null-conditional.
            GameAudioController.LockSources sound = GameAudioController.PlayLooped(GameSounds.SlowingBeam);
            bool old_hasPlayer = _hasPlayer;
            while (IsMove)
            {
                yield return new WaitForFixedUpdate();
                if (_hasPlayer)
                {
                    _player.SendMessage("GetDamage", this);
                }
                // Comparing with the previous step starts or stops the sound only when the player
                // enters or leaves, not on every step.
                if (old_hasPlayer && !_hasPlayer)
                {
                    sound?.AudioSource.Stop();
                }
                else if (!old_hasPlayer && _hasPlayer)
                {
                    sound?.AudioSource.Play();
                }
                old_hasPlayer = _hasPlayer;
                raycast = Physics2D.Raycast(transform.position, Vector2.down, 30, GroundLayerMask);

                var distanceToPoint = (raycast.distance - target);

                // The argument passed to Ease.Linear is 1 - (current - target) / Distance. With
                // target 8 and Distance 4, a ground distance of 8 gives 1, 12 gives 0, and below 8
                // it exceeds 1.
                Rigidbody.AddForce(Vector2.up * GravityForce * Ease.Linear(1 - distanceToPoint / Distance));
                Rigidbody.velocity = new Vector2(Speed, Rigidbody.velocity.y);
            }
            // The looped source is only given back after the loop has ended; with every channel
            // locked there was none.
            if (sound != null)
            {
                GameAudioController.ReturnLockSources(sound);
            }
        }

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            // The tag is checked on the collider's parent, so only colliders whose parent is
            // tagged Player count.
            if(other.transform.parent != null && other.transform.parent.CompareTag("Player"))
            {
                _hasPlayer = true;
            }
        }

        protected virtual void OnTriggerExit2D(Collider2D other)
        {
            if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
            {
                _hasPlayer = false;
            }
        }
    }
}
