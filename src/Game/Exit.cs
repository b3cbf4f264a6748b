/*
 * Plays out the finish once the car passes GameStats.EndPoint. Until the car is 3 units past this
 * object's x, the coroutine drives it at 7 forward, eases its fall while airborne, levels big
 * leans, and stops the camera's right edge at this object. It then calls Win once and keeps
 * holding the camera there for as long as the object lives.
 */
using Assets._Scripts.Game.Car;
using System.Collections;
using UnityEngine;

namespace Assets._Scripts.Game
{
    // Win trigger
    class Exit : MonoBehaviour
    {
        Camera _mainCamera;
        Transform _endLevel;
        CarComponentsContainer _car;
        float _cameraXOffset;
        private void Start()
        {
            _mainCamera = Camera.main;
            _endLevel = GameObject.FindObjectOfType<GameStats>().EndPoint;
            _car = FindObjectOfType<CarComponentsContainer>();

            StartCoroutine(Monitore());
        }

        IEnumerator Monitore()
        {
            // Waits idle until the car reaches the level's end point.
            while (_car.transform.position.x < _endLevel.position.x)
            {
                yield return null;
            }

            while (_car.transform.position.x < transform.position.x + 3)
            {
                if (!_car.IsGrounded)
                {
                    // Each frame moves vertical speed a deltaTime fraction of the way toward -10,
                    // about a sixtieth of the gap at 60 fps.
                    _car.Rigidbody.velocity = new Vector2(_car.Rigidbody.velocity.x, Mathf.Lerp(_car.Rigidbody.velocity.y, -10, Time.deltaTime));
                }

                _car.Rigidbody.velocity = new Vector2(7, _car.Rigidbody.velocity.y);


                // Leans over 45 degrees either way are eased back to level and spin is stopped.
                // eulerAngles.z is 0 to 360, so a backward lean reads above 315.
                if (_car.transform.eulerAngles.z > 45 && _car.transform.eulerAngles.z < 315)
                {
                    _car.transform.rotation = Quaternion.Lerp(_car.transform.rotation, Quaternion.identity, 5 * Time.deltaTime);
                    _car.Rigidbody.angularVelocity = 0;
                }

                // Height of the perspective view at distance |z| is 2·|z|·tan(fov/2), and half the
                // width is that times aspect over 2. With z -10, fov 60 and aspect 16/9, that is
                // about 11.55 high and a half width of 10.26.
                float frustumHeight = 2.0f * Mathf.Abs(_mainCamera.transform.position.z) * Mathf.Tan(_mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                _cameraXOffset = frustumHeight * _mainCamera.aspect / 2.0f;

                // If the camera's right edge would pass this object, the camera is pulled back so
                // the edge sits exactly on it.
                if (_mainCamera.transform.position.x + _cameraXOffset > transform.position.x)
                {
                    _mainCamera.transform.position = new Vector3(transform.position.x - _cameraXOffset, _mainCamera.transform.position.y, _mainCamera.transform.position.z);
                }

                yield return null;
            }

            // Runs once, when the car is 3 units past this object.
            FindObjectOfType<CarStatsVisualizer>().Win();
            while (true)
            {
                float frustumHeight = 2.0f * Mathf.Abs(_mainCamera.transform.position.z) * Mathf.Tan(_mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                _cameraXOffset = frustumHeight * _mainCamera.aspect / 2.0f;

                if (_mainCamera.transform.position.x + _cameraXOffset > transform.position.x)
                {
                    _mainCamera.transform.position = new Vector3(transform.position.x - _cameraXOffset, _mainCamera.transform.position.y, _mainCamera.transform.position.z);
                }
                yield return null;
            }
        }
    }
}
