/*
 * Turns player input into car motion and weapon fire on each fixed step. Init, reached through the
 * container's Init broadcast, pools gun and rocket projectiles sized by each weapon's bullet
 * count. FixedUpdate then fires when the container's buttons say so, applies throttle, nitro and
 * drag to the rigidbody, and spins the car from the vertical axis. Targets are hedges found in a
 * box ahead of the car. Collisions with hedges damage them and slow the car, less so when the
 * baffle part is fitted, and StopCar switches control off so the grounded car brakes to a halt.
 */
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.AudioControll;
using Assets._Scripts.Game.Car.Bullets;
using Assets._Scripts.Game.Hedges;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace Assets._Scripts.Game.Car
{
    [RequireComponent(typeof(CarComponentsContainer))]
    internal class CarInputControll : MonoBehaviour, IInitializable
    {
        #region Members

        public float frontForce;
        public float backForce;
        public float RoketSplesh = 16f;
        public bool wheelie;

        public Bullet BulletPrefab;
        public Bullet RocketPrefab;
        public Transform ShutPosition;
        public Transform Gun;
        public Transform RocketShutPosition;

        public ParticleSystem GunShotEffect;
        public ParticleSystem RocketShotEffect;
        public ParticleSystem GunHitEffect;
        public ParticleSystem RocketHitEffect;

        /// <summary>
        /// Game time before which the next gun shot is refused; each shot sets it from Gun.Reload.
        /// </summary>
        private float _nextShutTime;
        private float _nextRocketShutTime;

        /// <summary>
        /// FillTargets refills this list on every query, and GetNearTarget and GetNearTargets read
        /// it afterwards.
        /// </summary>
        private readonly List<HedgesBehaviour> _triggerList = new List<HedgesBehaviour>();
        /// <summary>
        /// Fixed buffer for the overlap query; colliders beyond 60 in the box are not seen.
        /// </summary>
        private Collider2D[] _targets = new Collider2D[60];
        private CarComponentsContainer _container;

        private CarGun _carGun;
        private CarGun _carRocket;

        /// <summary>
        /// Set by StopCar and never cleared here. It blocks firing, throttle and rotation, and
        /// brakes the car hard while grounded.
        /// </summary>
        private bool _isLoseControll;

        #endregion

        public void Init()
        {
            if (GunHitEffect != null)
            {
                // Detached so the hit effects stay at the world position they are moved to instead
                // of following the car.
                GunHitEffect.transform.parent = null;
            }

            if (RocketHitEffect != null)
            {
                RocketHitEffect.transform.parent = null;
            }

            _container = GetComponent<CarComponentsContainer>();
            if (_container.CarWrapper.IsGunEnable)
            {
                // Each pool holds exactly the bullet count at start, and every shot takes one
                // pooled projectile.
                IBullet[] bullets = new IBullet[_container.CarWrapper.Gun.BulletCount];
                for (int i = 0; i < _container.CarWrapper.Gun.BulletCount; i++)
                {
                    bullets[i] = Instantiate(BulletPrefab);
                }

                _carGun = new CarGun(bullets);
            }
            if (_container.CarWrapper.IsRocketEnable)
            {
                IBullet[] bullets = new IBullet[_container.CarWrapper.Rocket.BulletCount];
                for (int i = 0; i < _container.CarWrapper.Rocket.BulletCount; i++)
                {
                    bullets[i] = Instantiate(RocketPrefab);
                }

                _carRocket = new CarGun(bullets);
            }
        }

        public void ResetCar()
        {
            transform.position = Vector3.zero;
            _container.Rigidbody.velocity = Vector2.zero;
            // The rigidbody sleeps after the teleport, and WakeUp is handed to the 0.5f.Invoke
            // helper.
            _container.Rigidbody.Sleep();
            transform.localRotation = Quaternion.Euler(0, 0, 0);
            0.5f.Invoke(_container.Rigidbody.WakeUp);
        }

        public void FixedUpdate()
        {
            if (_container.IsShut)
            {
                Shut();
            }

            if (_container.IsRocketShut)
            {
                RocketShut();
            }

            AcelerateVehicle();
            RotateVehicle();

            // Eases the gun back toward its rest angle after Shut aims it; the blend factor is
            // fixedDeltaTime, for example 0.02 per step.
            Gun.localRotation = Quaternion.Lerp(Gun.localRotation, Quaternion.identity, Time.fixedDeltaTime);
        }

        private void AcelerateVehicle()
        {
            if (_container.IsNitro)
            {
                // Nitro time and fuel drain before the ground check, so both are used up even
                // while airborne.
                _container.CarWrapper.Nitro.Time -= Time.fixedDeltaTime;
            }

            if (_container.HhorizontalAxis > 0.2f)
            {
                _container.CarWrapper.GasTank.Capacity -= Time.fixedDeltaTime * _container.CarWrapper.Motor.GasMileage;
            }

            if (!_container.IsGrounded)
            {
                return;
            }

            if (_isLoseControll)
            {
                // Below 1 unit per second the car is stopped outright. Above that, each step
                // removes 20 * fixedDeltaTime of the velocity, for example 40 percent per step at
                // 0.02.
                if (_container.Rigidbody.velocity.sqrMagnitude < 1)
                {
                    _container.Rigidbody.velocity = Vector2.zero;
                }

                _container.Rigidbody
                  .velocity -= _container.Rigidbody.velocity * 20 * Time.fixedDeltaTime;
                return;
            }

            if (_container.IsNitro)
            {
                // The force is Acceleration * (1 + TiresKof) * AddinionVelocity, scaled by ToTime.
                // For example, Acceleration 10, TiresKof 0.5 and AddinionVelocity 2 give a force
                // of 30 along the car's right.
                _container.Rigidbody
                    .AddForce(transform.right * _container.CarWrapper.Nitro.AddinionVelocity
                              * (_container.CarWrapper.Motor.Acceleration +
                                 _container.CarWrapper.Motor.Acceleration * _container.CarWrapper.Tires.TiresKof)
                              * ToTime());

                // Only the world x speed is capped, at MaxSpeed + AddinionVelocity; the y speed is
                // kept.
                if (_container.Rigidbody.velocity.x < _container.CarWrapper.Motor.MaxSpeed + _container.CarWrapper.Nitro.AddinionVelocity)
                {
                    return;
                }
                _container.Rigidbody.velocity = new Vector2(_container.CarWrapper.Motor.MaxSpeed + _container.CarWrapper.Nitro.AddinionVelocity, _container.Rigidbody.velocity.y);
            }
            else if (_container.HhorizontalAxis > 0.2f && _container.CarWrapper.GasTank.Capacity > 0)
            {
                // Normal throttle needs axis input over 0.2 and fuel left. It applies the same
                // force without the nitro multiplier and caps the x speed at MaxSpeed.
                _container.Rigidbody.AddForce(transform.right * (_container.CarWrapper.Motor.Acceleration +
                                _container.CarWrapper.Motor.Acceleration * _container.CarWrapper.Tires.TiresKof) * ToTime());

                if (_container.Rigidbody.velocity.x < _container.CarWrapper.Motor.MaxSpeed)
                {
                    return;
                }

                _container.Rigidbody.velocity = new Vector2(_container.CarWrapper.Motor.MaxSpeed, _container.Rigidbody.velocity.y);
            }

            else if (_container.CarWrapper.GasTank.Capacity > 0)
            {
                // Coasting with fuel: the velocity loses (1 - TiresKof) * fixedDeltaTime per step,
                // for example 1 percent at TiresKof 0.5 and a 0.02 step.
                _container.Rigidbody.velocity -= _container.Rigidbody.velocity * (1 - _container.CarWrapper.Tires.TiresKof) * Time.fixedDeltaTime;
            }
            else 
            {
                // With an empty tank the drag is fixed at 1.5 * fixedDeltaTime per step, which is
                // 3 percent at 0.02.
                _container.Rigidbody.velocity -= _container.Rigidbody.velocity * 1.5f * Time.fixedDeltaTime;
            }
        }

        private void RotateVehicle()
        {
            if (_isLoseControll)
            {
                return;
            }


            // Positive vertical input turns the car clockwise, which is negative angular velocity
            // in Unity 2D. The spin is set to -53 degrees per second times ToTime unless it
            // already turns faster than frontForce * 10 in that direction.
            if (_container.VerticalAxis > 0.2f)
            {
                if (_container.Rigidbody.angularVelocity > -frontForce * 10)
                {
                    _container.Rigidbody.angularVelocity = -53 * ToTime();
                }
            }
            else if (_container.VerticalAxis < -0.2f)
            {
                // Mirror case: the spin is set counterclockwise to 53 * ToTime unless it already
                // exceeds backForce * 10.
                if (_container.Rigidbody.angularVelocity < backForce * 10)
                {
                    _container.Rigidbody.angularVelocity = 53 * ToTime();
                }
            }
        }

        public void GetDamage(HedgesBehaviour hedge)
        {
            // The velocity after the hit is scaled by 1 - DecelerationForce, and with the baffle
            // BafflePerset blends it back toward the pre-hit velocity. Example: speed 10,
            // DecelerationForce 0.4 and BafflePerset 0.5 give 6 without the baffle and 8 with it.
            Vector2 decelerVelocity =
                        _container.Rigidbody.velocity - _container.Rigidbody.velocity * hedge.Stats.DecelerationForce;
            _container.Rigidbody.velocity = _container.CarWrapper.IsBuffleEnable ? Vector2.Lerp(decelerVelocity, _container.Rigidbody.velocity, _container.CarWrapper.Buffer.BafflePerset) : decelerVelocity;
        }

        #region Service Methods

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.transform.CompareTag("Hedges"))
            {
                HedgesBehaviour hedgesBehaviour = collision.transform.GetComponent<HedgesBehaviour>();
                if (_container.CarWrapper.IsBuffleEnable)
                {
                    // Damage equals the speed of this object's rigidbody, multiplied by
                    // Buffer.DamageScale when the baffle is fitted.
                    hedgesBehaviour.GetDamage(
                        Mathf.Abs(collision.otherRigidbody.velocity.magnitude) *
                        _container.CarWrapper.Buffer.DamageScale, "Car");
                }
                else
                {
                    hedgesBehaviour.GetDamage(
                        Mathf.Abs(collision.otherRigidbody.velocity.magnitude), "Car");
                }
                GetDamage(hedgesBehaviour);
            }
        }

        public void Shut()
        {
            if (_isLoseControll)
            {
                return;
            }

            if (!_container.CarWrapper.IsGunEnable || _container.CarWrapper.Gun.BulletCount <= 0)
            {
                return;
            }

            // Reload gate: no shot is fired until Time.time passes _nextShutTime.
            if (_nextShutTime >= Time.time)
            {
                return;
            }

            HedgesBehaviour target = GetNearTarget();

            if (GunShotEffect != null)
            {
                GunShotEffect.Play(true);
            }

            _nextShutTime = _container.CarWrapper.Gun.Reload + Time.time;
            // BulletCount is the remaining ammunition and drops by one per shot; Init fixed the
            // pool size from it.
            _container.CarWrapper.Gun.BulletCount--;

            GameAudioController.Play(GameSounds.GunShot);
            // With no hedge in range, the gun is straightened and the projectile flies a fixed
            // distance, damaging whatever hedge its callback receives.
            if (!target)
            {
                Gun.localRotation = Quaternion.Euler(0, 0, 0);
                _carGun.GetFreeObject().ShutStrict(ShutPosition, _container.CarWrapper.Gun.distance,
                              h => h.GetDamage(100, "Attack"));
                return;
            }

            // The aim angle comes from the Angle2D helper, measured from a point 0.3 above the gun
            // to the target, plus 90 degrees.
            Gun.rotation = Quaternion.Euler(0, 0, (Gun.position + new Vector3(0f, 0.3f)).Angle2D(target.transform.position) + 90);
            _carGun.GetFreeObject().Shut(ShutPosition, target.transform);
            if (GunHitEffect != null)
            {
                GunHitEffect.transform.position = target.transform.position;
            }
            if (GunHitEffect != null)
            {
                GunHitEffect.Play(true);
            }
            // When there is a target, the damage lands immediately within this step.
            target.GetComponent<HedgesBehaviour>().GetDamage(100, "Attack");
        }

        private void RocketShut()
        {
            if (_isLoseControll)
            {
                return;
            }

            if (!_container.CarWrapper.IsRocketEnable || _container.CarWrapper.Rocket.BulletCount <= 0)
            {
                return;
            }

            // Targets are gathered before the reload check, so the box query runs on every step
            // the rocket button is held.
            List<HedgesBehaviour> targets = GetNearTargets();

            if (_nextRocketShutTime >= Time.time)
            {
                return;
            }

            if (RocketShotEffect != null)
            {
                RocketShotEffect.Play(true);
            }

            _nextRocketShutTime = _container.CarWrapper.Rocket.Reload + Time.time;
            _container.CarWrapper.Rocket.BulletCount--;
            GameAudioController.Play(GameSounds.RocketShot);
            // GetNearTargets returns null rather than an empty list when no hedge is found.
            if (targets == null)
            {
                _carRocket.GetFreeObject().ShutStrict(RocketShutPosition, _container.CarWrapper.Rocket.distance,
                                      h =>
                                      {
                                          h.GetDamage(100, "Attack");
                                          GameAudioController.Play(GameSounds.RocketExplosion);
                                      });
                return;
            }

            IBullet bullet = _carRocket.GetFreeObject();
            // Damage to the main target and to every hedge in its splash list is deferred into the
            // callback handed to Shut.
            bullet.Shut(RocketShutPosition, targets[0].transform, () =>
            {
                GameAudioController.Play(GameSounds.RocketExplosion);
                if (RocketHitEffect != null)
                {
                    RocketHitEffect.transform.position = targets[0].transform.position;
                }
                if (RocketHitEffect != null)
                {
                    RocketHitEffect.Play(true);
                }
                for (int i = 0; i < targets.Count; i++)
                {
                    targets[i].GetDamage(100, "Attack");
                }
            });
        }

        private void FillTargets()
        {
            // The box is Rocket.Distance long and 10 high, centred half that length ahead along
            // the car's right and rotated with the car. For example, a Distance of 20 covers 0 to
            // 20 units ahead and 5 units either side of the centre line. The gun uses the same
            // box.
            int count = Physics2D.OverlapBoxNonAlloc(
                transform.position + transform.right * _container.CarWrapper.Rocket.Distance / 2,
                new Vector2(_container.CarWrapper.Rocket.Distance, 10), transform.eulerAngles.z,
                _targets);

            _triggerList.Clear();
            for (int i = 0; i < count; i++)
            {
                if (!_targets[i].CompareTag("Hedges"))
                {
                    continue;
                }

                HedgesBehaviour hedgesBehaviour = _targets[i].GetComponent<HedgesBehaviour>();
                // Hedges without a HedgesBehaviour, or already at zero Hp, are skipped.
                if (hedgesBehaviour == null || hedgesBehaviour.Stats.Hp <= 0)
                {
                    continue;
                }
                _triggerList.Add(hedgesBehaviour);
            }
        }

        private HedgesBehaviour GetNearTarget()
        {
            FillTargets();
            if (_triggerList.Count == 0)
            {
                return null;
            }

            // The search starts at a squared distance of 100, so a hedge wins on distance only
            // when it is within 10 units; if none is that close, the first hedge found is
            // returned.
            float nearDistance = 100;
            HedgesBehaviour target = _triggerList[0];

            for (int i = 0; i < _triggerList.Count; i++)
            {
                float tempDis = (_triggerList[i].transform.position - transform.position).sqrMagnitude;
                if (tempDis < nearDistance)
                {
                    nearDistance = tempDis;
                    target = _triggerList[i];
                }
            }

            return target;
        }

        private List<HedgesBehaviour> GetNearTargets()
        {
            HedgesBehaviour target = GetNearTarget();

            if (target == null)
            {
                return null;
            }

            List<HedgesBehaviour> nears = new List<HedgesBehaviour> { target };
            for (int i = 0; i < _triggerList.Count; i++)
            {
                // RoketSplesh is compared with the squared distance, so the default of 16 takes in
                // hedges within 4 units of the main target.
                if ((_triggerList[i].transform.position - target.transform.position).sqrMagnitude <= RoketSplesh && target != _triggerList[i])
                {
                    nears.Add(_triggerList[i]);
                }
            }

            return nears;
        }

        public void StopCar()
        {
            _isLoseControll = true;
        }

        /// <summary>
        /// Scales per-step values to a 0.02 second fixed step: the result is 1 at 0.02 and 0.5 at
        /// 0.01.
        /// </summary>
        private float ToTime()
        {
            return Time.fixedDeltaTime / 0.02f;
        }

     
        #endregion
    }
}
