/*
 * A ranged enemy that, while moving, checks its distance to the object tagged "Player" after each
 * physics step and, once within AttackRange, starts one volley from its pooled bullets. The volley
 * schedules one Shut call per bullet, spaced InvikeTime apart. When a bullet reports completion,
 * the player gets a GetDamage message and the bullet is disabled. Destroy resets the bullet index
 * and the attack flag.
 */
using Assets._Scripts.Game.Car;
using Assets._Scripts.Game.Car.Bullets;
using UnityEngine;

namespace Assets._Scripts.Game.Hedges
{
    class RobotGunner : Alien
    {
        public Transform ShutPos;
        public float AttackRange;
        public float InvikeTime = 0.6f;
        public Bullet[] Bullets;
        int _index;
        Transform _player;
        bool _isAttacking;

        public override void Init()
        {
            base.Init();
            _player = GameObject.FindGameObjectWithTag("Player").transform;
            foreach (Bullet bullet in Bullets)
            {
                bullet.Init();
                bullet.Disable();
                bullet.OnComplate += BulletOnComplate;
            }
        }

        /// <summary>
        /// Sends this enemy as the damage source, then hides the bullet again.
        /// </summary>
        void BulletOnComplate(IBullet bullet)
        {
            _player.SendMessage("GetDamage", this);
            bullet.Disable();
        }

        public override void Destroy()
        {
            base.Destroy();
            _index = 0;
            _isAttacking = false;
            foreach (Bullet bullet in Bullets)
            {
                bullet.Disable();
            }
        }

        public void Shut()
        {
            if (!IsMove)
                return;

            Bullets[_index].Enable();
            // The index only advances on a fired shot; Attack schedules exactly Bullets.Length
            // calls, and Destroy puts the index back to 0.
            Bullets[_index++].Shut(ShutPos, _player,null);
        }

        protected override System.Collections.IEnumerator _Move()
        {
            IsMove = true;
            while (IsMove)
            {
                yield return new WaitForFixedUpdate();
                if (Vector2.Distance(transform.position, _player.position) <= AttackRange)
                {
                    Attack();
                }
            }
        }

        void Attack()
        {
            // The flag is cleared only in Destroy, so each life fires one volley; with 3 bullets
            // and InvikeTime 0.6 the shots go at 0, 0.6 and 1.2 seconds.
            if (_isAttacking)
                return;
            _isAttacking = true;
            for (int i = 0; i < Bullets.Length; i++)
            {
                Invoke("Shut", i * InvikeTime);
            }
        }
    }
}
