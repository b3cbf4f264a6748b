/*
 * Shows a hint arrow after more than half a second in one of two states. Arrow1 appears when nitro
 * time is used up while the gas tank still has fuel and the horizontal axis stays below 0.2.
 * Arrow2 appears when the tank is empty while nitro time remains and the "Nitro" button is not
 * held. Start hides both arrows, finds the car container, waits one frame and then leaves the
 * component enabled only if the car has nitro. Both states share one timer, _time, which restarts
 * whenever the input changes or neither state holds.
 */
using System.Collections;
using Assets._Scripts.Game.Car;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace Assets._Scripts.Game
{
    internal class GameGasNitroArrow : MonoBehaviour
    {
        private CarComponentsContainer Container;

        public GameObject Arrow1;

        public GameObject Arrow2;

        /// <summary>
        /// Seconds the current hint state has lasted without the matching input; the arrow shows
        /// only once this exceeds 0.5, so at 60 fps it takes 31 frames.
        /// </summary>
        private float _time = 0;

        public IEnumerator Start()
        {
            Arrow1.SetActive(false);
            Arrow2.SetActive(false);
            // If the component was disabled before Start runs, the arrows stay hidden and
            // Container is never looked up.
            if (!enabled)
                yield break;
            Container = FindObjectOfType<CarComponentsContainer>();
            yield return null;
            // IsNitroEnable is read one frame after the container is found, and it decides whether
            // Update keeps running.
            enabled = Container.CarWrapper.IsNitroEnable;
        }

        // Update is called once per frame
        void Update()
        {
            if (Container.CarWrapper.Nitro == null)
                return;

            if (Container.CarWrapper.Nitro.Time <= 0 && Container.CarWrapper.GasTank.Capacity > 0)
            {
                // An axis value of 0.2 or more counts as the player responding, so the timer
                // restarts and Arrow1 hides at once.
                if (Container.HhorizontalAxis < 0.2f)
                {
                    _time += Time.deltaTime;
                }
                else
                {
                    _time = 0;
                    Arrow1.SetActive(false);
                }
                if (_time > 0.5f)
                    Arrow1.SetActive(true);
            }
            else if (Container.CarWrapper.Nitro.Time > 0 && Container.CarWrapper.GasTank.Capacity <= 0)
            {
                // Holding the button is the response for this state, so it clears the timer and
                // hides Arrow2.
                if (!CrossPlatformInputManager.GetButton("Nitro"))
                {
                    _time += Time.deltaTime;
                }
                else
                {
                    _time = 0;
                    Arrow2.SetActive(false);
                }
                if (_time > 0.5f)
                    Arrow2.SetActive(true);
            }
            else
            {
                // Neither state holds, so both arrows hide and the next state starts timing from
                // zero.
                _time = 0;
                Arrow1.SetActive(false);
                Arrow2.SetActive(false);
            }
        }
    }
}
