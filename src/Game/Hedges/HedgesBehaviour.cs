/*
 * Base behaviour for obstacles and aliens. Each one stays frozen until Play wakes it, which
 * happens through damage or a collision with an active obstacle, and Play also wakes every member
 * of its Block. GetDamage lowers Stats.Hp, picks a sound by the Stats.Name prefix and calls
 * Destroy at zero, which acts on DestroyMode. Explose pushes and damages bodies within a radius.
 * InitA groups all obstacles in the scene by x overlap, once per scene load. Pause and Restore
 * hide and show an obstacle with its body frozen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.AudioControll;
using Assets._Scripts.DataModel;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts.Game.Hedges
{
    public class HedgesBehaviour : MonoBehaviour, IInitializable, IPauseble
    {
        public float ExploseRadius;

        public Vector2 ExploseCenterOffset;

        public DataModel.Hedges Stats;

        public int BlockId = -1;

        public bool IsAlien;
        public ParticleSystem Effect;

        private Renderer _renderer;

        [SerializeField]
        protected Collider2D Collider;

        public float Force = 20;

        public Bounds Bounds
        {
            get
            {
                return Collider.bounds;
            }
        }

        public Vector2 Offset
        {
            get
            {
                return Collider.offset;
            }
        }

        protected Rigidbody2D Rigidbody;

        protected bool IsPlay;

        /// <summary>
        /// OverlapCircleNonAlloc fills at most these 10 slots, so an explosion touches at most 10
        /// colliders.
        /// </summary>
        private Collider2D[] _buffer = new Collider2D[10];

        private static List<List<HedgesBehaviour>> _blocks;

        /// <summary>
        /// Obstacles are sorted by the left edge of a square box centred on their position, sized
        /// by the larger collider dimension. A new block starts when a box begins at least 0.5 past
        /// the furthest right edge seen so far. Example: with that edge at 10, a box starting at
        /// 10.4 joins the block, but one starting at 10.5 opens a new one. The method expects at
        /// least one obstacle in the scene.
        /// </summary>
        public static void InitA()
        {
            if (isInit)
                return;
            isInit = true;
            _blocks = new List<List<HedgesBehaviour>>();
            var hedgess = FindObjectsOfType<HedgesBehaviour>().OrderBy(e=>new Bounds(e.transform.position, Vector3.one * Mathf.Max(e.Collider.bounds.size.x, e.Collider.bounds.size.y )).min.x).ToList();
            var masterBound = new Bounds(hedgess[0].transform.position, Vector3.one * Mathf.Max(hedgess[0].Collider.bounds.size.x, hedgess[0].Collider.bounds.size.y));
            List<HedgesBehaviour> currentBlock = new List<HedgesBehaviour>();
            currentBlock.Add(hedgess[0]);
            for (int i = 1; i < hedgess.Count; i++)
            {
                var hedge = new Bounds(hedgess[i].transform.position, Vector3.one * Mathf.Max(hedgess[i].Collider.bounds.size.x, hedgess[i].Collider.bounds.size.y));
                if (masterBound.max.x + 0.5f <= hedge.min.x)
                {
                    _blocks.Add(currentBlock);
                    currentBlock = new List<HedgesBehaviour>();
                }
                currentBlock.Add(hedgess[i]);
                // Keeping the furthest-reaching box means a long obstacle holds the shorter ones
                // after it in its block.
                if (masterBound.max.x < hedge.max.x)
                    masterBound = hedge;
            }
            _blocks.Add(currentBlock);
            foreach (var block in _blocks)
            {
                foreach (var t in block)
                {
                    foreach (var hedgesBehaviour in block)
                    {
                        // Each pair in a block is linked by a red debug line for 20 seconds; these
                        // lines show only in the editor.
                        Debug.DrawLine(t.transform.position, hedgesBehaviour.transform.position, Color.red, 20); 
                    }
                }
            }
        }
        private static bool isInit;

        static HedgesBehaviour()
        {
            // Unloading any scene clears the flag, so the next InitA call rebuilds the blocks for
            // the new scene.
            SceneManager.sceneUnloaded += arg0 => isInit = false;
        }

        /// <summary>
        /// Obstacles woken together with this one by EnablePhysic.
        /// </summary>
        public HedgesBehaviour[] Block;

        public void EnablePhysic()
        {
            for (var i = 0; i < Block.Length; i++)
            {
                Block[i].Play();
            }
        }

        /// <summary>
        /// IsPlay is set before EnablePhysic, so members that list each other stop at the ones
        /// already playing instead of recursing forever.
        /// </summary>
        protected virtual void Play()
        {
            if (IsPlay)
                return;
            IsPlay = true;
            Rigidbody.constraints = RigidbodyConstraints2D.None;
            EnablePhysic();
            
        }

        private Coroutine _waitForDestroy;

        private Transform _car;

        protected Transform Car
        {
            // The car container is found on first use and cached.
            get { return _car ?? (_car = FindObjectOfType<Car.CarComponentsContainer>().transform); }
        }
        /// <summary>
        /// Hits are ignored once Hp is 0 or lower, but any later hit first wakes the obstacle.
        /// Aliens accept only Car and Attack hits, which subtract 100500, and other layers stop
        /// after the wake. A non-alien that survives a car hit, such as one with Hp 30 taking 12,
        /// starts one watchdog.
        /// </summary>
        public void GetDamage(float force, string attakerLayer)
        {
            if (Stats.Hp <= 0)
            {
                return;
            }
            Play();
            if (IsAlien)
            {
                if (attakerLayer == "Car" || attakerLayer == "Attack")
                {
                    if (attakerLayer == "Car")
                        Spray.AlienSmashed();
                    force = 100500;
                }
                else
                    return;
            }
            else if (attakerLayer == "Car" && Stats.Hp > force)
            {
                if (_waitForDestroy == null)
                    _waitForDestroy = StartCoroutine(_WaitForDestroy());
            }
            Stats.Hp -= force;
            bool death = Stats.Hp <= 0;
            // A sound plays on every accepted hit, fatal or not. An Attack hit on an "Enemy" gives
            // a gunned sound, and other hits on an "Enemy" give a crushed sound.
            if (attakerLayer == "Attack" && Stats.Name.StartsWith("Enemy"))
            {
                GameAudioController.PlaySomeOf(GameSounds.AlienGunned1, GameSounds.AlienGunned2, GameSounds.AlienGunned3);
            }
            else if (Stats.Name.StartsWith("Enemy"))
            {
                GameAudioController.PlaySomeOf(GameSounds.AlienCrushed1, GameSounds.AlienCrushed2, GameSounds.AlienCrushed3);
            }
            else if (Stats.Name.StartsWith("Dron") || Stats.Name.StartsWith("Robot"))
            {
                GameAudioController.PlaySomeOf(GameSounds.RobotCrushed1, GameSounds.RobotCrushed2, GameSounds.RobotCrushed3);
            }
            else
            {
                GameAudioController.PlaySomeOf(GameSounds.ObctacleCrushed1, GameSounds.ObctacleCrushed2, GameSounds.ObctacleCrushed3);
            }
            if (death)
            {
                Destroy();
            }
        }

        /// <summary>
        /// Records the squared distance to the car plus 10%; a squared distance of 25 becomes 27.5.
        /// The watchdog stops when the car moves farther than that. If the car stays closer for
        /// more than one second, it deals lethal Attack damage, and it also ends once Hp reaches 0.
        /// </summary>
        private IEnumerator _WaitForDestroy()
        {
            var startDist = (transform.position - Car.position).sqrMagnitude;
            startDist *= 1.1f;
            float time = 0;
            while (Stats.Hp > 0)
            {
                yield return null;
                time += Time.deltaTime;
                if (startDist < (transform.position - Car.position).sqrMagnitude)
                    break;
                if (time > 1)
                    GetDamage(100500, "Attack");
            }
            _waitForDestroy = null;
        }

        private void Awake()
        {
            // Setup runs in Awake, so each instance is ready before any Play, Pause or damage
            // call.
            Init();
        }

        /// <summary>
        /// Crash only hides, and Explode pushes neighbours before hiding. Burn and Smeared do
        /// nothing here; Alien handles Smeared itself.
        /// </summary>
        public virtual void Destroy()
        {
            switch (Stats.DestroyMode)
            {
                case DestroyMode.Crash:
                    Hide();
                    break;
                case DestroyMode.Burn:
                    break;
                case DestroyMode.Explode:
                    Explose();
                    Hide();
                    break;
                case DestroyMode.Smeared:
                    break;
            }
        }

        protected void Explose()
        {
            if (Stats.Name.StartsWith("Enemy"))
            {
                GameAudioController.Play(GameSounds.AlienExplosion, false);
            }
            else
            {
                GameAudioController.Play(GameSounds.ObstacleExplosion, false);
            }
            // Skips itself and colliders without a rigidbody, and pushes the others away with a
            // Force impulse. Neighbours tagged Hedges also take Force as Attack damage, so
            // explosions can chain.
            var colliders = InArray();
            while (colliders.MoveNext())
            {
                var col = colliders.Current;
                if (col == null) continue;
                if (col.attachedRigidbody != null && col.transform != transform)
                {
                    col.attachedRigidbody.AddForce((col.transform.position - transform.position).normalized * Force, ForceMode2D.Impulse);
                    if (col.CompareTag("Hedges"))
                    {
                        col.GetComponent<HedgesBehaviour>().GetDamage(Force, "Attack");
                    }
                }
            }
        }

        /// <summary>
        /// As an iterator, this runs the overlap query on the first MoveNext, not on the call, and
        /// reads the shared _buffer.
        /// </summary>
        protected IEnumerator<Collider2D> InArray()
        {
            var count = Physics2D.OverlapCircleNonAlloc((Vector2)transform.position + ExploseCenterOffset, ExploseRadius, _buffer);
            for (var i = 0; i < count; i++)
            {
                yield return _buffer[i];
            }
        }

        /// <summary>
        /// The score is added before Pause hides the obstacle and freezes its body.
        /// </summary>
        protected virtual void Hide()
        {
            GameStats.Instance.AdditiveScore += Stats.Score;
            Effect.Play(true);
            Pause();
        }

        /// <summary>
        /// The rigidbody comes from the collider's attached body, with its mass taken from Stats.
        /// The body starts fully frozen until Play.
        /// </summary>
        public virtual void Init()
        {
            tag = "Hedges";
            _tergets = LayerMask.GetMask("Alien", "Hadges");
            _renderer = GetComponent<Renderer>();
            Rigidbody = Collider.attachedRigidbody;
            Rigidbody.mass = Stats.Mass;
            Rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
        }

        private LayerMask _tergets;

        /// <summary>
        /// Maps a layer to a damage category: Wheel and GravityWheel count as Car, AlienPart maps
        /// to "Ignore", and any unlisted layer maps to "Unknown".
        /// </summary>
        public static string GetLayer(GameObject contactObject)
        {
            var layer = LayerMask.LayerToName(contactObject.layer);
            switch (layer)
            {
                case "Ground":
                    return layer;
                case "Car":
                    return layer;
                case "Wheel":
                    return "Car";
                case "Alien":
                    return layer;
                case "GravityWheel":
                    return "Car";
                case "AlienPart":
                    return "Ignore";
                case "Hadges":
                    return layer;
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Collisions count only while the obstacle is playing. The damage equals the relative
        /// speed, and a touched Hedges object is woken too.
        /// </summary>
        protected virtual void OnCollisionEnter2D(Collision2D collision)
        {
            if (!IsPlay)
                return;

            GetDamage(Mathf.Abs(collision.relativeVelocity.magnitude), GetLayer(collision.gameObject));
            if (collision.transform.CompareTag("Hedges"))
            {
                collision.transform.GetComponent<HedgesBehaviour>().Play();
            }
        }

        public virtual void Pause()
        {
            Collider.enabled = false;
            IsPlay = false;
            _renderer.enabled = false;
            Rigidbody.velocity = Vector2.zero;
            Rigidbody.angularVelocity = 0;
            Rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
        }

        /// <summary>
        /// The body is forced to Dynamic but stays frozen, and IsPlay is cleared so the next Play
        /// can wake it again.
        /// </summary>
        public virtual void Restore()
        {
            Collider.enabled = true;
            _renderer.enabled = true;
            Rigidbody.velocity = Vector2.zero;
            Rigidbody.angularVelocity = 0;
            Rigidbody.bodyType = RigidbodyType2D.Dynamic;
            Rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
            IsPlay = false;
        }
    }
}
