/*
 * Moves a background layer for parallax. Awake measures the combined width of the child sprites
 * and half the camera's visible width. Each LateUpdate then subtracts the parent's horizontal
 * movement times SpeedReduce from every sprite, so the layer lags behind the parent. Any sprite
 * that passes the camera's left edge jumps forward by the measured width. The component needs a
 * parent transform, at least one child sprite and a perspective main camera.
 */
using System.Linq;
using UnityEngine;

namespace Assets._Scripts.Game
{
    class BackMover : MonoBehaviour
    {
        [Range(0,1)]public float SpeedReduce;
        SpriteRenderer[] _childs;
        Transform _parent;
        Vector2 _privPos;
        float _distance;
        float _halfCameraSize;

        void Awake()
        {
            _childs = transform.GetComponentsInChildren<SpriteRenderer>();
            _parent = transform.parent;
            var arr = _childs.OrderBy(sr => sr.transform.position.x).ToArray();
            // Span from the left edge of the leftmost sprite to the right edge of the rightmost
            // one. For example, sprites centred at 0 and 20 with half-width 10 give 40, so a
            // wrapped sprite lands just past the others.
            _distance = arr[arr.Length - 1].transform.position.x
                - arr[0].transform.position.x
                + arr[arr.Length - 1].bounds.extents.x 
                + arr[0].bounds.extents.x;
            // Visible height of a perspective camera at this depth is 2·z·tan(fov/2); multiplying
            // by the aspect ratio gives the width.
            var h = 2 * transform.localPosition.z * Mathf.Tan(Camera.main.fieldOfView * .5f * Mathf.Deg2Rad);
            var w = h * Camera.main.aspect;
            _halfCameraSize = w / 2;
            _privPos = _parent.position;
        }

        void LateUpdate()
        {
            var dif = (Vector2)_parent.position - _privPos;
            _privPos = _parent.position;
            var leftCameraEdge = _parent.position.x - _halfCameraSize;
            for (int i = 0; i < _childs.Length; ++i)
            {
                _childs[i].transform.position -= new Vector3(dif.x * SpeedReduce, 0);
                // When a sprite's right edge is left of the camera's left edge, it is moved to the
                // right end of the strip.
                if (_childs[i].transform.position.x + _childs[i].bounds.extents.x < leftCameraEdge)
                {
                    _childs[i].transform.position += new Vector3(_distance, 0);
                }
            }
        }
    }
}
