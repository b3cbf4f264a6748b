/*
 * Takes snapshots from a camera that renders into the target texture it already had at Awake.
 */
using UnityEngine;

namespace Assets._Scripts.Game
{
    [RequireComponent(typeof(Camera))]
    class Photographer : MonoBehaviour
    {
        private RenderTexture _renderTexture;
        private Camera _camera;
        public void Awake()
        {
            _camera = GetComponent<Camera>();
            _renderTexture = _camera.targetTexture;
        }

        public Texture2D GetPhoto()
        {
            Texture2D screenShot = new Texture2D(_renderTexture.width, _renderTexture.height, TextureFormat.RGB24, false);
            // ReadPixels copies from the active render texture, so the camera renders first and
            // its texture is made active only for the read.
            _camera.Render();
            RenderTexture.active = _renderTexture;
            screenShot.ReadPixels(new Rect(0, 0, _renderTexture.width, _renderTexture.height), 0, 0);
            RenderTexture.active = null;
            
            // Apply uploads the read pixels so the texture can be drawn.
            screenShot.Apply();
            return screenShot;
        }

    }
}
