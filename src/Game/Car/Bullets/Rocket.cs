/*
 * Flies a projectile with DOTween, moving x and y as two joined tweens whose progress follows the
 * MoveX and MoveY animation curves, so the path can bend. ShutStrict aims a fixed distance along
 * the firing point's right axis and checks each update for ground or obstacles. Shut heads for the
 * target's position at launch and runs a callback on arrival. Pause and Restore act on the latest
 * shot's sequence. Init must run before Enable or Disable.
 */
using Assets._Scripts.Game.Hedges;
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets._Scripts.Game.Car.Bullets
{
    class Rocket : Bullet
    {
        public float Speed;
        public AnimationCurve MoveX;
        public AnimationCurve MoveY;
        SpriteRenderer _spriteRenderer;
        ParticleSystem _ps;
        /// <summary>
        /// Sequence of the latest shot, replaced on each fire; RobotRocket also stores its jump
        /// tween here.
        /// </summary>
        protected Sequence Tween;

        public override void Init()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _ps = GetComponent<ParticleSystem>();
        }

        public override void Pause() => Tween.Pause();

        public override void Restore() => Tween.Play();

        public override void ShutStrict(Transform startPos, float distance, Action<HedgesBehaviour> onComplate = null)
        {
            // Start plus distance along the right axis; for example, from (0,0) facing right with
            // distance 8 the target is (8,0).
            var target = startPos.position + distance * startPos.right;
            transform.position = startPos.position;
            // Duration is distance over Speed, for example 8 / 4 = 2 seconds, and both axis tweens
            // share it.
            var time = Vector2.Distance(target, transform.position) / Speed;

            Tween = DOTween.Sequence();
            {
                Tween.Append
                (
                    transform.DOMoveX(target.x, time).SetEase(MoveX)
                );
                // Join runs the y tween at the same time as the x tween rather than after it.
                Tween.Join
                (
                    transform.DOMoveY(target.y, time).SetEase(MoveY)
                );
                Tween.OnComplete(() => OnComplate?.Invoke(this))
                    .OnUpdate(() =>
                    {
                        // On every tween update, a 0.2-unit probe along the rocket's right axis
                        // looks for Hadges or Ground colliders.
                        RaycastHit2D rh = Physics2D.Raycast(transform.position, transform.right, 0.2f, LayerMask.GetMask("Hadges", "Ground"));
                        // A Ground hit ends the shot without the hit callback. Kill does not
                        // trigger the sequence's OnComplete, so OnComplate is raised once on each
                        // path.
                        if (rh && rh.transform.gameObject.layer == LayerMask.NameToLayer("Ground"))
                        {
                            Tween.Kill();
                            OnComplate?.Invoke(this);
                        }
                        else if (rh)
                        {
                            Tween.Kill();
                            // Passes null when the hit object has no HedgesBehaviour.
                            onComplate?.Invoke(rh.transform.GetComponent<HedgesBehaviour>());
                            OnComplate?.Invoke(this);
                        }
                        
                    });
            }
        }

        public override void Shut(Transform startPos, Transform target, Action onComplate = null)
        {
            transform.position = startPos.position;
            var distance = Vector2.Distance(target.position, transform.position);
            var time = distance / Speed;

            // Offsets are captured at launch, so the rocket flies to where the target was when
            // fired, even if it moves.
            float x = target.position.x - transform.position.x;
            float y = target.position.y - transform.position.y;
            Tween = DOTween.Sequence();
            // xPos and yPos hold each tween's progress from 0 to 1. Each setter writes only its
            // own axis as start plus progress times offset, so the two tweens do not overwrite
            // each other.
            float xPos = 0;
            float yPos = 0;
            var startX = transform.position.x;
            var startY = transform.position.y;
            {
                Tween.Append
                (
                DOTween.To(() => xPos, (f) => { transform.position = new Vector3(startX + x * f, transform.position.y); xPos = f;}, 1, time).SetEase(MoveX)
                );
                Tween.Join
                (
                    DOTween.To(() => yPos, (f) => { transform.position = new Vector3(transform.position.x, startY + y * f); yPos = f;}, 1, time).SetEase(MoveY)
                );
                // On arrival, the per-shot callback runs first and then OnComplate through
                // Complate.
                Tween.OnComplete
                (
                    () =>
                    {
                        onComplate?.Invoke();
                        Complate(this);
                    }
                );
            }
        }

        public override void Enable()
        {
            _spriteRenderer.enabled = true;
            // The particle system is optional, so both Enable and Disable check it for null.
            if(_ps != null) _ps.Play(true);
        }

        public override void Disable()
        {
            _spriteRenderer.enabled = false;
            if(_ps != null) _ps.Stop(true);
        }
        public override event Action<IBullet> OnComplate;

        /// <summary>
        /// Lets subclasses such as RobotRocket raise OnComplate.
        /// </summary>
        protected void Complate(IBullet bullet) => OnComplate?.Invoke(bullet);
    }
}
