/*
 * Pulses the attached Image's alpha while CarWrapper.IsBuffleEnable is true. _value moves between
 * 0 and about 0.2 at 0.2 per second, so alpha swings between 1 and about 0.8. While the flag is
 * false, Update returns early and the last colour stays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Menu
{
    internal class CarReflector : MonoBehaviour
    {
        public CarWrapper CarWrapper;
        private Image _image;
        private float _value;
        private bool _isUp;

        private void Start()
        {
            _image = GetComponent<Image>();
        }

        private void Update()
        {
            if (!CarWrapper.IsBuffleEnable)
            {
                return;
            }
            // The colour is applied before _value steps, so it trails by one frame. For example,
            // _value 0.2 gives alpha 0.8, and each ramp takes about one second.
            _image.color = new Color(1f, 1f, 1f, 1f - _value);
            if (_isUp)
            {
                _value += Time.deltaTime*0.2f;
                if (_value > 0.2f)
                {
                    _isUp = false;
                }
            }
            else
            {
                _value -= Time.deltaTime*0.2f;
                if (_value < 0f)
                {
                    _isUp = true;
                }
            }
        }
    }
}
