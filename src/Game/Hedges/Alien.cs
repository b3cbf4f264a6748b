/*
 * Runs an alien obstacle at a fixed horizontal Speed with an action animation once it becomes
 * visible. Init snapshots the parent and local position, rotation and scale of every transform
 * under it, so ToStart can rebuild it after it has been torn apart. Destroy counts a kill. In
 * Smeared mode it detaches the body parts and flings them away from the player instead of hiding.
 * Subclasses change only the movement by overriding _Move, which runs while IsMove is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;

namespace Assets._Scripts.Game.Hedges
{
    internal class Alien : HedgesBehaviour
    {
        public Animator Animator;

        public float Speed;

        public AlienPart[] AlienParts;

        public bool IsMovable;
        
        public bool IsMove;

        /// <summary>
        /// Detachable body part: Root is unparented on Free, OffSprites show while the alien is
        /// intact, and OnSprites show once the part is torn off.
        /// </summary>
        [System.Serializable]
        public class AlienPart
        {
            public Transform Root;

            public SpriteRenderer[] OffSprites;

            public SpriteRenderer[] OnSprites;

            /// <summary>
            /// Swaps the sprite sets and turns on physics for every rigidbody under Root. It queues
            /// an outward impulse from the player through Feature.Invoke with a WaitForFixedUpdate,
            /// sized as the player's speed divided by 40 plus up to 0.5; a speed of 20 gives at
            /// least 0.5. It also adds a random torque of up to 0.3.
            /// </summary>
            public void Free()
            {
                Root.SetParent(null);
                foreach (var sprite in OffSprites)
                {
                    sprite.enabled = false;
                }
                foreach (var sprite in OnSprites)
                {
                    sprite.enabled = true;
                }
                var playerMagnitude = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity.magnitude / 40;
                var playerPos = GameObject.FindGameObjectWithTag("Player").transform.position;
                foreach (var child in Root.GetComponentsInChildren<Rigidbody2D>())
                {
                    // A per-iteration local for the deferred lambda, so each queued push targets
                    // its own rigidbody.
                    var child1 = child;
                    Feature.Invoke(new WaitForFixedUpdate(),
                        () =>
                        {
                            child1.AddForce((child1.transform.position - playerPos).normalized * (playerMagnitude + Random.Range(0f, 0.5f)), ForceMode2D.Impulse);
                            child1.AddTorque(Random.Range(0f, 0.3f), ForceMode2D.Impulse);
                        });
                    child.simulated = true;
                    child.constraints = RigidbodyConstraints2D.None;
                }
            }

            /// <summary>
            /// Reverses Free for the sprites and freezes every rigidbody under Root with zero
            /// motion; reparenting is left to ToStart.
            /// </summary>
            public void Stop()
            {
                foreach (var sprite in OffSprites)
                {
                    sprite.enabled = true;
                }
                foreach (var sprite in OnSprites)
                {
                    sprite.enabled = false;
                }
                foreach (var child in Root.GetComponentsInChildren<Rigidbody2D>())
                {
                    child.velocity = Vector2.zero;
                    child.angularVelocity = 0;
                    child.simulated = false;
                    child.constraints = RigidbodyConstraints2D.FreezeAll;
                }
            }
        }

        private class DefaultStat
        {
            public Transform Obj;

            public Transform Parent;

            public Vector3 LocalPosition;

            public Vector3 LocalRotation;

            public Vector3 LocalScale;
        }

        private List<DefaultStat> DefaultStats;

        public override void Init()
        {
            base.Init();
            DefaultStats = new List<DefaultStat>();
            Feature.RecursivelyAction(transform, t => DefaultStats.Add(new DefaultStat
            {
                Obj = t,
                Parent = t.parent,
                LocalPosition = t.localPosition,
                LocalRotation = t.localEulerAngles,
                LocalScale = t.localScale
            }));
        }

        public override void Pause()
        {
            Animator.enabled = false;
            base.Pause();
        }

        public override void Restore()
        {
            Animator.enabled = true;
            base.Restore();
        }

        /// <summary>
        /// The kill is counted before the mode check, so every destroy mode adds one.
        /// </summary>
        public override void Destroy()
        {
            GameStats.Instance.KillCount++;
            if (Stats.DestroyMode != DestroyMode.Smeared)
            {
                base.Destroy();
                return;
            }
            // Smeared path: the animator stops, the parts fly off, and clearing IsMove ends the
            // _Move loop on its next step.
            Animator.enabled = false;
            foreach (var part in AlienParts)
            {
                part.Free();
            }
            Effect.Play(true);
            Collider.enabled = false;
            IsMove = false;
        }

        /// <summary>
        /// Parts are stopped before the transforms are restored, so frozen bodies are moved back
        /// rather than simulated ones. Parents are set before local values because those values are
        /// relative to the parent.
        /// </summary>
        public void ToStart()
        {
            foreach (var part in AlienParts)
            {
                part.Stop();
            }
            Animator.enabled = true;
            Collider.enabled = true;
            IsMove = false;
            Rigidbody.velocity = Vector2.zero;
            Rigidbody.angularVelocity = 0;
            Rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            foreach (var stat in DefaultStats)
            {
                stat.Obj.SetParent(stat.Parent);
                stat.Obj.SetParent(stat.Parent);
                stat.Obj.localScale = stat.LocalScale;
                stat.Obj.localPosition = stat.LocalPosition;
                stat.Obj.localEulerAngles = stat.LocalRotation;
            }
        }

        /// <summary>
        /// The IsPlay guard also stops the Play and Move calls between each other from looping.
        /// Movable aliens unfreeze only themselves, while the rest go through the base Play, which
        /// also wakes their Block.
        /// </summary>
        protected override void Play()
        {
            if (IsPlay)
                return;
            if (IsMovable)
            {
                IsPlay = true;
                Rigidbody.constraints = RigidbodyConstraints2D.None;
            }
            else
            {
                base.Play();
            }
            Move();
            // Rotation is frozen after unfreezing, so the alien stays upright while the other axes
            // stay free.
            Rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        }

        public string ActionAnimationName;

        public float AnimatorTimeScale;

        protected void Move()
        {
            Animator.Play(ActionAnimationName);
            Animator.speed = AnimatorTimeScale;
            if (IsMovable)
                Play();
            StartCoroutine(_Move());
        }

        /// <summary>
        /// Each fixed step overwrites only the x velocity with Speed and keeps y, so gravity still
        /// acts. The loop ends when Destroy or ToStart clears IsMove.
        /// </summary>
        protected virtual IEnumerator _Move()
        {
            IsMove = true;
            while (IsMove)
            {
                yield return new WaitForFixedUpdate();
                Rigidbody.velocity = new Vector2(Speed, Rigidbody.velocity.y);
            }
        }

        /// <summary>
        /// Movement starts when any camera begins rendering the alien.
        /// </summary>
        private void OnBecameVisible()
        {
            Move();
        }
    }
}
