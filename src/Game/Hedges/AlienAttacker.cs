/*
 * Runs an alien that advances like its base but stops and plays its attack animation once close
 * enough to the player. OnAttack triggers the radius explosion and then applies the alien's own
 * Force to it as Attack damage.
 */
using System.Collections;
using UnityEngine;

namespace Assets._Scripts.Game.Hedges
{
    internal class AlienAttacker : Alien
    {
        public float ActionDistance;

        public string AttackAnumationName;

        private Transform _player;

        public override void Init()
        {
            base.Init();
            _player = GameObject.FindGameObjectWithTag("Player").transform;
        }

        public void OnAttack()
        {
            Explose();
            GetDamage(Force, "Attack");
        }

        protected override IEnumerator _Move()
        {
            IsMove = true;
            while (IsMove)
            {
                yield return new WaitForFixedUpdate();

                // Only the signed x gap is compared. Example: an alien at 30 and a player at 22
                // give 8, which is under an ActionDistance of 10, so it attacks; an alien already
                // behind the player always qualifies.
                if (ActionDistance > transform.position.x - _player.transform.position.x)
                {
                    Animator.Play(AttackAnumationName);
                    Rigidbody.velocity = Vector2.zero;
                    // The coroutine ends here, so the alien stays still while the attack animation
                    // plays.
                    yield break;
                }
                Rigidbody.velocity = new Vector2(Speed, Rigidbody.velocity.y);
            }
        }
    }
}
