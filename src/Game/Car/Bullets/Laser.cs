/*
 * A beam projectile. For Timeout seconds of unpaused time, it keeps a LineRenderer stretched from
 * the firing point to a target, or to whatever a ray hits, while the ParticleSystem on the same
 * object plays. Init caches both components and must run first. Both coroutines extend their
 * deadline by paused frames and finish by raising OnComplate. Unlike BulletTrail, the beam stays
 * lit every frame and the ray length is exact.
 */
using Assets._Scripts.Game.Hedges;
using System;
using System.Collections;
using UnityEngine;

namespace Assets._Scripts.Game.Car.Bullets
{
    class Laser : Bullet
    {
        public float Timeout;
        LineRenderer _laserRenderer;
        ParticleSystem _particleSystem;

        bool _isPause;

        public override void Init()
        {
            _laserRenderer = GetComponent<LineRenderer>();
            _particleSystem = GetComponent<ParticleSystem>();
        }
        public override void Pause() => _isPause = true;

        public override void Restore() => _isPause = false;

        public override void ShutStrict(Transform startPos, float distance, Action<HedgesBehaviour> onComplate = null)
        => StartCoroutine(_Shut(startPos, distance, onComplate));

        public override void Shut(Transform startPos, Transform target, Action onComplate = null)
        => StartCoroutine(_Shut(startPos, target, onComplate));

        public override void Enable() => _laserRenderer.enabled = true;

        public override void Disable()
        {
            _laserRenderer.enabled = false;
            // Passing true also stops child particle systems.
            _particleSystem.Stop(true);
        }

        public override event Action<IBullet> OnComplate;

        IEnumerator _Shut(Transform startPos, Transform target, Action onComplate = null)
        {
            var returnTime = Timeout + Time.time;
            // Particles start with the beam but stop only in Disable, not when this coroutine
            // ends.
            _particleSystem.Play(true);
            while (returnTime >= Time.time)
            {
                if (_isPause)
                {
                    // Each paused frame's duration is added to the deadline, so the beam resumes
                    // with the same time left.
                    returnTime += Time.deltaTime;
                    yield return null;
                    continue;
                }
                
                transform.position = startPos.position;
                _laserRenderer.SetPosition(0, startPos.position);
                // The end point is read from the target every frame, so the beam follows a moving
                // target.
                _laserRenderer.SetPosition(1, target.position);
                yield return null;
            }
            // The per-shot callback runs before OnComplate.
            onComplate?.Invoke();

            OnComplate?.Invoke(this);
        }

        IEnumerator _Shut(Transform startPos, float distance, Action<HedgesBehaviour> onComplate)
        {
            var returnTime = Timeout + Time.time;
            _particleSystem.Play(true);
            while (returnTime >= Time.time)
            {
                if (_isPause)
                {
                    returnTime += Time.deltaTime;
                    yield return null;
                    continue;
                }
                    transform.position = startPos.position;
                    _laserRenderer.SetPosition(0, startPos.position);
                    // The ray follows the firing point's right axis and hits only colliders on the
                    // Hadges layer.
                    RaycastHit2D rh = Physics2D.Raycast(startPos.position, startPos.right, distance, LayerMask.GetMask("Hadges"));
                    if (rh)
                    {
                        _laserRenderer.SetPosition(1, rh.transform.position);
                        // Called on every unpaused frame while the ray hits, with null when the
                        // hit object lacks a HedgesBehaviour.
                        onComplate?.Invoke(rh.transform.GetComponent<HedgesBehaviour>());
                    }
                    else
                    {
                        // On a miss, the beam is drawn at full length along the right axis.
                        _laserRenderer.SetPosition(1, startPos.position + distance * startPos.right);
                    }
                yield return null;
            }
            OnComplate?.Invoke(this);
        }
    }
}
