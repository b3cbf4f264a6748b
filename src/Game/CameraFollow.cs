using UnityEngine;

namespace Assets._Scripts.Game
{
    /// <summary>
    /// Keeps the camera over the object tagged "Player". The camera's own z is kept. It moves in
    /// Update, so later clamps in the same frame still hold.
    /// </summary>
    class CameraFollow : MonoBehaviour
    {
        private Transform _target;

        void Update()
        {
            if (_target == null)
            {
                var player = GameObject.FindGameObjectWithTag("Player");
                if (player == null)
                {
                    return;
                }
                _target = player.transform;
            }
            var position = _target.position;
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
