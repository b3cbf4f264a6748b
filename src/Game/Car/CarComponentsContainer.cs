/*
 * Gathers the car's physics parts, audio sources and input for the other car scripts, and starts
 * their setup. Awake looks up the saved upgrade selection for the active scene and copies its part
 * ids onto CarWrapper.Car. It then broadcasts Init to this object and its children, so every
 * component's Init runs after the ids are in place. Sibling scripts read input through the
 * properties here: the axes come from virtual axes cached in Init, and the buttons are read live
 * and gated by the parts CarWrapper reports as enabled. Sound muting follows a Save event that
 * Init subscribes to and OnDestroy drops.
 */
using Assets._Scripts.All.Abstract.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

namespace Assets._Scripts.Game.Car
{
    internal class CarComponentsContainer : MonoBehaviour, IInitializable
    {
        public CarWrapper CarWrapper;
        public Rigidbody2D Rigidbody;
        public Collider2D[] Wheeles;
        public Collider2D CarCollider;
        public AudioSource MoveSource;
        public AudioSource HitSource;
        public LayerMask WhatIsGround;

        private bool _isGround;
        /// <summary>
        /// Game time before which IsGrounded returns the cached _isGround without probing the
        /// wheels.
        /// </summary>
        private float _lastGroundCheckTime;

        private CrossPlatformInputManager.VirtualAxis _horizontal;
        private CrossPlatformInputManager.VirtualAxis _vertical;


        public bool IsGrounded
        {
            get
            {
                // The answer is cached: the wheels are probed at most once per fixed step, and not
                // at all for one second after SetGrounded.
                if (_lastGroundCheckTime > Time.time)
                {
                    return _isGround;
                }

                _lastGroundCheckTime = Time.time + Time.fixedDeltaTime;

                _isGround = false;
                // The car counts as grounded as soon as any one wheel collider touches a
                // WhatIsGround layer; with an empty Wheeles array it is never grounded.
                for (int i = 0; i < Wheeles.Length; i++)
                {
                    if (!Wheeles[i].IsTouchingLayers(WhatIsGround))
                    {
                        continue;
                    }
                    _isGround = true;
                    return _isGround;
                }
                return _isGround;
            }
        }

        public void SetGrounded(bool isGrounded)
        {
            _isGround = isGrounded;
            // Pins the forced value for one second of game time; IsGrounded returns it untouched
            // until then.
            _lastGroundCheckTime = Time.time + 1;
        }

        public bool IsNitro
        {
            get
            {
                // Nitro needs the part enabled, a non-negative remaining Nitro.Time and the Nitro
                // button held. CarInputControll drains Nitro.Time while this holds, so the
                // property turns false once that time drops below zero.
                return CarWrapper.IsNitroEnable && CarWrapper.Nitro.Time >= 0 && CrossPlatformInputManager.GetButton("Nitro");
            }
        }

        public float HhorizontalAxis
        {
            get
            {
                return _horizontal.GetValue;
            }
        }

        public float VerticalAxis
        {
            get
            {
                return _vertical.GetValue;
            }
        }

        public bool IsShut
        {
            get
            {
                return CarWrapper.IsGunEnable && CrossPlatformInputManager.GetButton("Shut");
            }
        }

        public bool IsRocketShut
        {
            get
            {
                return CarWrapper.IsRocketEnable && CrossPlatformInputManager.GetButton("Rocket");
            }
        }

        private void OnSoundChaged(bool isOn)
        {
            // Sound is all or nothing: both sources go either to full volume or to silence.
            MoveSource.volume = HitSource.volume = isOn ? 1 : 0;
        }

        public void Awake()
        {
            // Upgrade choices are stored per level and keyed by the scene name.
            Save.CarStat find = Save.Instance.CarStats.Find((stat) => stat.LevelName == SceneManager.GetActiveScene().name);
            if (find == null)
            {
                print("Test Level Settings");
                // Fallback for a scene with no saved entry: the car and level names are taken from
                // the Map1 entry, the gold coefficient is zero, and every part id is the last
                // index of its array.
                find = Save.Instance.CarStats.Find((stat) => stat.LevelName == "Map1");
                find = new Save.CarStat()
                {
                    CarName = find.CarName,
                    LevelName = find.LevelName,
                    GoldCoefficient = 0,
                    NitroId = CarWrapper.Car.Nitros.Length - 1,
                    BaffleId = CarWrapper.Car.Buffers.Length - 1,
                    GasTankId = CarWrapper.Car.GasTanks.Length - 1,
                    GunId = CarWrapper.Car.Guns.Length - 1,
                    MotorId = CarWrapper.Car.Motors.Length - 1,
                    RocketId = CarWrapper.Car.Rockets.Length - 1,
                    TiresId = CarWrapper.Car.Tireses.Length - 1,
                };
            }
            // The ids must be written before the Init broadcast, because the Init methods here and
            // in other components read the parts these ids select.
            CarWrapper.Car.BaffleId = find.BaffleId;
            CarWrapper.Car.GasTankId = find.GasTankId;
            CarWrapper.Car.GunId = find.GunId;
            CarWrapper.Car.MotorId = find.MotorId;
            CarWrapper.Car.NitroId = find.NitroId;
            CarWrapper.Car.RocketId = find.RocketId;
            CarWrapper.Car.TiresId = find.TiresId;

            // Calls Init on every script on this GameObject and its children, this one included.
            BroadcastMessage("Init");
        }

        public void Init()
        {
            Rigidbody.centerOfMass = Vector2.zero;

            // The axis references are cached once, so the axis properties can read them each frame
            // without a lookup by name.
            _horizontal = CrossPlatformInputManager.VirtualAxisReference("Horizontal");
            _vertical = CrossPlatformInputManager.VirtualAxisReference("Vertical");

            if (!Rigidbody)
            {
                return;
            }
            Rigidbody.mass = CarWrapper.Car.Mass;

            WheelJointsInit();

            if (CarWrapper.IsGunEnable)
            {
                GunInit();
            }
            // Subscribed here and removed in OnDestroy, so a destroyed car no longer receives
            // sound switches.
            Save.Instance.OnSoundSwithChange += OnSoundChaged;
        }

        private void OnDestroy()
        {
            Save.Instance.OnSoundSwithChange -= OnSoundChaged;
        }

        private void WheelJointsInit()
        {
            // Joints are matched to Wheeles by index, so Wheeles needs at least as many entries as
            // there are WheelJoint2D components.
            WheelJoint2D[] joints = GetComponents<WheelJoint2D>();
            for (int i = 0; i < joints.Length; i++)
            {
                // A world angle of 90 degrees makes the suspension travel vertically; its damping
                // and frequency come from the selected tires.
                JointSuspension2D wheelJointSuspension = new JointSuspension2D
                {
                    angle = 90f,
                    dampingRatio = CarWrapper.Tires.DampingRatio,
                    frequency = CarWrapper.Tires.Frequency,
                };
                joints[i].suspension = wheelJointSuspension;
                // Anchoring at the wheel's current local position keeps each wheel where it sits
                // in the prefab.
                joints[i].anchor = Wheeles[i].transform.localPosition;
                Wheeles[i].GetComponent<Rigidbody2D>().mass = CarWrapper.Tires.Mass;
            }
        }

        private void GunInit()
        {

        }
    }
}
