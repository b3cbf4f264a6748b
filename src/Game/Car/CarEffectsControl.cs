/*
 * Drives the car's sound and visual effects from the state held by CarComponentsContainer. Init,
 * called through the container's broadcast, starts the looping engine clip and shows the part
 * sprites that match the selected upgrades. Every frame the engine pitch follows throttle and
 * speed, and the nitro trail, particles and clip switch on or off when the nitro state changes.
 * Body collisions above a small relative speed flash a hit sprite and play sparks and a hit sound
 * at the contact point.
 */
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract.Interfaces;
using UnityEngine;

namespace Assets._Scripts.Game.Car
{
    [RequireComponent(typeof(CarComponentsContainer))]
    public class CarEffectsControl : MonoBehaviour, IInitializable
    {
        public AudioClip EngineClip;
        public AudioClip NitroClip;
        public AudioClip GrountClip;

        public ParticleSystem NitroParticle;
        public ParticleSystem Sparks;
        public TrailRenderer Nitro;
        public SpriteRenderer Hit;
        public SpriteRenderer Gun;
        public SpriteRenderer Baffle;
        public SpriteRenderer Nitros;
        public SpriteRenderer Rocket;
        public SpriteRenderer[] Tires;
        public Sprite[] TiresSprites;

        private float _pitchModifier;
        private float _minPitch;
        private float _maxPitch;

        private CarComponentsContainer _container;

        public void Init()
        {
            _container = GetComponent<CarComponentsContainer>();

            _container.MoveSource.clip = EngineClip;
            _container.MoveSource.loop = true;
            _container.MoveSource.Play();

            Nitro.enabled = false;

            _minPitch = 0.8f;
            // Pitch spans 0.8 to 2 over the throttle-times-speed ratio computed in
            // UpdateAudioEffects.
            _maxPitch = 2f;

            SetVisualComponents();
        }

        public void SetVisualComponents()
        {
            Gun.gameObject.SetActive(_container.CarWrapper.IsGunEnable);
            Baffle.gameObject.SetActive(_container.CarWrapper.IsBuffleEnable);
            Nitros.gameObject.SetActive(_container.CarWrapper.IsNitroEnable);
            Rocket.gameObject.SetActive(_container.CarWrapper.IsRocketEnable);
            foreach (SpriteRenderer tire in Tires)
            {
                // TiresId indexes TiresSprites directly, so the sprite array needs an entry for
                // every tire id in use.
                tire.sprite = TiresSprites[_container.CarWrapper.Car.TiresId];
            }
        }

        private void Update()
        {
            UpdateAudioEffects();
            UpdateNitroEffects();
        }

        private void UpdateNitroEffects()
        {

            // Nitro.enabled doubles as the remembered previous state, so the clips and particles
            // change only on the frame nitro turns on or off instead of restarting every frame.
            if (_container.IsNitro && !Nitro.enabled)
            {
                Nitro.enabled = _container.IsNitro;
                NitroParticle.Play(true);

                _container.MoveSource.clip = NitroClip;
                _container.MoveSource.Play();
            }
            else if(!_container.IsNitro && Nitro.enabled)
            {
                NitroParticle.Stop(false);
                Nitro.enabled = _container.IsNitro;

                _container.MoveSource.clip = EngineClip;
                _container.MoveSource.Play();
            }

        }

        public void UpdateAudioEffects()
        {
            _pitchModifier = _maxPitch - _minPitch;
            // Example: full throttle at MaxSpeed gives 0.8 + 1 * 1 * 1.2 = 2, while no throttle
            // gives 0.8 whatever the speed.
            _container.MoveSource.pitch = _minPitch + _container.HhorizontalAxis * _container.Rigidbody.velocity.x / _container.CarWrapper.Motor.MaxSpeed * _pitchModifier;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // otherCollider is this object's own collider. Only contacts on its Car-layer body
            // count, and contacts against Wheel-layer colliders are ignored.
            if (collision.otherCollider.gameObject.layer != LayerMask.NameToLayer("Car"))
            {
                return;
            }

            if (collision.collider.gameObject.layer == LayerMask.NameToLayer("Wheel"))
            {
                return;
            }

            // Contacts slower than 0.5 units per second produce no effect.
            if (Mathf.Abs(collision.relativeVelocity.magnitude) > 0.5f)
            {
                ContactPoint2D contact = collision.contacts.Some();

                Hit.transform.position = contact.point;
                Hit.color = new Color(Hit.color.r, Hit.color.g, Hit.color.b, 1);

                // Cancelling first restarts the 0.2 second timer, so repeated hits keep the hit
                // sprite visible until 0.2 seconds after the last one.
                CancelInvoke("HideHit");
                Invoke("HideHit", 0.2f);

                Sparks.transform.position = contact.point;
                Sparks.Play(true);

                // Only a hit against layer 8 assigns GrountClip; any other layer replays whatever
                // clip HitSource already holds.
                switch (collision.collider.gameObject.layer)
                {
                    case 8:
                        _container.HitSource.clip = GrountClip;
                        break;

                    default:
                        break;
                }

                _container.HitSource.Play();
            }
        }

        private void HideHit()
        {
            Hit.color = new Color(Hit.color.r, Hit.color.g, Hit.color.b, 0);
        }
    }
}
