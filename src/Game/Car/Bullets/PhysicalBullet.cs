/*
 * A sprite projectile that a coroutine moves at Speed units per second. It either chases a target
 * Transform or flies a fixed distance along the firing point's right axis while probing ahead for
 * obstacles. Both modes start at the firing point, freeze in place while paused and raise
 * OnComplate on arrival. Init must run first so Enable and Disable can reach the SpriteRenderer.
 */
using Assets._Scripts.Game.Hedges;
using System;
using System.Collections;
using UnityEngine;

namespace Assets._Scripts.Game.Car.Bullets
{
    class PhysicalBullet : Bullet
    {
        public float Speed;

        SpriteRenderer _spriteRenderer;

        bool _isPause;

        public override void Init() => _spriteRenderer = GetComponent<SpriteRenderer>();

        public override void Pause() => _isPause = true;

        public override void Restore() => _isPause = false;

        public override void ShutStrict(Transform startPos, float distance, Action<HedgesBehaviour> onComplate = null)
        => StartCoroutine(_Shut(startPos, distance, onComplate));

        public override void Shut(Transform startPos, Transform target, Action onComplate = null)
        => StartCoroutine(_Shut(startPos, target, onComplate));

        public override void Enable() => _spriteRenderer.enabled = true;

        public override void Disable() => _spriteRenderer.enabled = false;

        public override event Action<IBullet> OnComplate;

        IEnumerator _Shut(Transform startPos, Transform target, Action onComplate)
        {
            transform.position = startPos.position;
            // Arrival means within about 0.316 units (squared distance 0.1). The target position
            // is re-read each frame, so the coroutine keeps running until the bullet reaches it.
            while((transform.position - target.position).sqrMagnitude > 0.1)
            {
                // Paused frames skip movement; this mode has no deadline to extend.
                if (_isPause) { yield return null; continue; }
                // MoveTowards on Vector2 drops z, so after the first step the bullet sits at z =
                // 0.
                transform.position = Vector2.MoveTowards(transform.position, target.position, Speed * Time.deltaTime);
                yield return null;
            }
            onComplate?.Invoke();

            OnComplate?.Invoke(this);
        }

        IEnumerator _Shut(Transform startPos, float distance, Action<HedgesBehaviour> onComplate)
        {
            transform.position = startPos.position;
            // The end point is fixed at launch; for example, firing from (1,0) facing right with
            // distance 5 gives (6,0).
            var target = startPos.position + distance * startPos.right;
            while ((transform.position - target).sqrMagnitude > .1)
            {
                if (_isPause) { yield return null; continue; }
                transform.position = Vector2.MoveTowards(transform.position, target, Speed * Time.deltaTime);
                // A 0.2-unit ray along the bullet's own right axis looks for Hadges colliders just
                // ahead.
                RaycastHit2D rh = Physics2D.Raycast(transform.position, transform.right, 0.2f, LayerMask.GetMask("Hadges"));
                if (rh)
                {
                    // The bullet keeps flying after a hit, so the callback can fire on several
                    // frames for the same obstacle.
                    onComplate?.Invoke(rh.transform.GetComponent<HedgesBehaviour>());
                }
                yield return null;
            }

            OnComplate?.Invoke(this);
        }
    }
}
