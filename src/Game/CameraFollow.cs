using UnityEngine;

namespace Assets._Scripts.Game
{
    /// <summary>
    /// Keeps the camera over the car: the Target if set, else the object tagged "Player". The
    /// camera's own z is kept. It moves in Update, so later clamps in the same frame still hold.
    /// </summary>
    class CameraFollow : MonoBehaviour
    {
        public Transform Target;

        void Update()
        {
            if (Target == null)
            {
                var player = GameObject.FindGameObjectWithTag("Player");
                if (player == null)
                {
                    return;
                }
                Target = player.transform;
            }
            var position = Target.position;
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
