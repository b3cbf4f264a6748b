/*
 * Loading overlay that hides itself in Init. Show(sceneName) shows the overlay, spins the circle
 * endlessly and starts loading the scene in the background, with activation held until the
 * Feature.Invoke callback.
 */
using Assets._Scripts.All;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts.Menu
{
    class Preloader : UiPanel
    {
        [SerializeField]
        private RectTransform Circle;

        public override void Init()
        {
            base.Init();
            Hide();
        }

        public void Show(string sceneName)
        {
            Show();
            Circle.DORotate(new Vector3(0, 0, -360), 2, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
            var ao = SceneManager.LoadSceneAsync(sceneName);
            // While this is false, the loaded scene does not replace the current one, so the
            // overlay stays up until the callback allows it.
            ao.allowSceneActivation = false;
            ao.priority = 100;
            Feature.Invoke(2, () =>
                           { ao.allowSceneActivation = true; });
        }

        void OnDestroy()
        {
            Time.timeScale = 1;
        }
    }
}
