/*
 * Draws a flickering line for Timeout seconds from a firing point to a target, or to whatever a
 * ray hits. Init fetches the LineRenderer and must run before firing, Enable or Disable. Both
 * coroutines share one loop: each unpaused frame they re-anchor the line to the firing point and
 * toggle the renderer for a flicker. Paused frames push the deadline forward. When time runs out
 * they raise OnComplate.
 */
using Assets._Scripts.Game.Hedges;
using System;
using System.Collections;
using UnityEngine;

namespace Assets._Scripts.Game.Car.Bullets
{
    class BulletTrail : Bullet
    {
        public float Timeout;
        LineRenderer _laserRenderer;

        bool _isPause;

        public override void Init() => _laserRenderer = GetComponent<LineRenderer>();

        public override void Pause() => _isPause = true;

        public override void Restore() => _isPause = false;

        public override void ShutStrict(Transform startPos, float distance, Action<HedgesBehaviour> onComplate = null)
        => StartCoroutine(_Shut(startPos, distance, onComplate));

        public override void Shut(Transform startPos, Transform target, Action onComplate = null)
        => StartCoroutine(_Shut(startPos, target, onComplate));

        public override void Enable() => _laserRenderer.enabled = true;

        public override void Disable() => _laserRenderer.enabled = false;

        public override event Action<IBullet> OnComplate;

        IEnumerator _Shut(Transform startPos, Transform target, Action onComplate = null)
        {
            // Deadline in game time; pausing adds each paused frame's deltaTime, so a pause does
            // not shorten the shot.
            var returnTime = Timeout + Time.time;
            bool swith = true;
            while (returnTime >= Time.time)
            {
                if (_isPause)
                {
                    // Adding this frame's duration keeps the remaining time unchanged while
                    // paused.
                    returnTime += Time.deltaTime;
                    yield return null;
                    continue;
                }
                
                    transform.position = startPos.position;
                    _laserRenderer.SetPosition(0, startPos.position);
                    // A random vertical offset between -0.5 and 0.5 makes the end point jitter
                    // around the target each frame.
                    _laserRenderer.SetPosition(1, target.position + new Vector3(0, UnityEngine.Random.value-0.5f));
                    // Alternating the flag shows the line every other frame. The state from the
                    // last frame stays as it is when the loop ends.
                    _laserRenderer.enabled = swith;
                swith = !swith;
                yield return null;
            }
            // The per-shot callback runs before the OnComplate event.
            onComplate?.Invoke();
            OnComplate?.Invoke(this);
        }

        IEnumerator _Shut(Transform startPos, float distance, Action<HedgesBehaviour> onComplate = null)
        {
            var returnTime = Timeout + Time.time;
            bool swith = true;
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
                    // Ray length is distance plus a random amount between -0.5 and 0.5, and the
                    // ray hits only colliders on the Hadges and Alien layers.
                    RaycastHit2D rh = Physics2D.Raycast(startPos.transform.position, startPos.right, distance + UnityEngine.Random.value-0.5f, 
                        LayerMask.GetMask("Hadges", "Alien"));
                    if (rh)
                    {
                        _laserRenderer.SetPosition(1, rh.transform.position);
                        // Fires on every unpaused frame the ray hits, not once per shot, and
                        // passes null when the hit object has no HedgesBehaviour.
                        onComplate?.Invoke(rh.transform.GetComponent<HedgesBehaviour>());
                    }
                    else
                    {
                        // On a miss, the line ends at full distance along the firing point's right
                        // axis, with the same vertical jitter.
                        _laserRenderer.SetPosition(1, startPos.position + distance * startPos.right + new Vector3(0, UnityEngine.Random.value-0.5f));
                    }
                    _laserRenderer.enabled = swith;
                swith = !swith;
                yield return null;
            }
            // This overload takes no plain completion callback, so only OnComplate is raised.
            OnComplate?.Invoke(this);
        }
    }
}
