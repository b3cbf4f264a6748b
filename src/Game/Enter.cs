/*
 * Holds the car in place for two seconds at level start. Camera follow and a collider start
 * disabled, and a coroutine zeroes the car's horizontal velocity every frame while gravity still
 * acts on it. After 2 s, Stop ends that loop, moves the car to the "Car" sorting layer, and turns
 * the collider and camera follow back on.
 */
using Assets._Scripts.Game.Car;
using Assets._Scripts.All;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets._Scripts.Game
{
    class Enter : MonoBehaviour
    {
        public GameObject Colider;
        public CameraFollow CameraFollow;

        Collider2D _collider;
        Rigidbody2D _carRigidbody2D;
        SortingGroup _carGroup;

        bool _isPlay;

        public void Start()
        {
            CameraFollow.enabled = false;
            _collider = Colider.GetComponent<Collider2D>();
            _collider.enabled = false;

            CarWrapper car = GameObject.FindObjectOfType<CarWrapper>();

            _carRigidbody2D = car.GetComponent<Rigidbody2D>();
            _carGroup = car.GetComponent<SortingGroup>();

            // Set before the coroutine starts so its first check passes; Stop clears it.
            _isPlay = true;
            StartCoroutine(StopCar());

            Invoke("Stop", 2);
        }

        IEnumerator StopCar()
        {
            while (_isPlay)
            {
                // Keeps vertical velocity, so the car can still drop.
                _carRigidbody2D.velocity = new Vector2(0, _carRigidbody2D.velocity.y);
                yield return null;
            }
        }

        void Stop()
        {
            _isPlay = false;
            _carGroup.sortingLayerName = "Car";
            _collider.enabled = true;
            CameraFollow.enabled = true;
        }
    }
}
