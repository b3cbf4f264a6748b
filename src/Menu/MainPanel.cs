/*
 * Main menu panel. Init makes tweens ignore time scale, keeps the screen awake, and starts the
 * panel hidden when a level is already chosen. It also records where each social button sits in
 * the layout, then collapses every one to the anchor origin at zero scale. SocialBtn_Click toggles
 * those buttons between the collapsed state and a staggered fan-out back to the recorded
 * positions. The other handlers play the button sound, and some pass on to share, more-games or
 * leaderboard calls.
 */
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts.Menu
{
    class MainPanel : UiPanel
    {

        /// <summary>
        /// Buttons moved by SocialBtn_Click; their layout positions are captured in Init before
        /// they are collapsed.
        /// </summary>
        public RectTransform[] SocialBtns;

        /// <summary>
        /// True while the buttons are spread out, so the next click folds them in; it starts false
        /// because Init collapses them.
        /// </summary>
        private bool _isHideSocial;

        /// <summary>
        /// Layout position of each SocialBtns entry at the same index, recorded before Init zeroes
        /// it.
        /// </summary>
        private Vector2[] _startPoss;

        public override void Init()
        {
            base.Init();
            // Tweens created after this keep running even while Time.timeScale is zero.
            DOTween.defaultTimeScaleIndependent = true;
            // A value of -1 is SleepTimeout.NeverSleep, so the screen stays on.
            Screen.sleepTimeout = -1;
            // When a level is already chosen, the main panel starts hidden and ignores clicks.
            if (CrossSerings.ChosenLevel != null)
            {
                PanelTransform.gameObject.SetActive(false);
                SetAlpha(0, AllGraphic);
                SetRaycastTarget(false, AllGraphic);
            }
            // Each position is stored before the button is moved to zero with zero scale; an empty
            // array leaves both loops with nothing to do.
            _startPoss = new Vector2[SocialBtns.Length];
            for (var i = 0; i < SocialBtns.Length; i++)
            {
                _startPoss[i] = SocialBtns[i].anchoredPosition;
                SocialBtns[i].anchoredPosition = Vector2.zero;
                SocialBtns[i].localScale = Vector3.zero;
            }
            Analytics.Init();
        }

        public void FaceboockBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }

        public void VKBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }

        public void TwitterBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }

        public void ShareBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            Core.GetInstance().SocialShare_btn();
        }

        public void MoreGamesBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            Core.GetInstance().MoreGame_btn();
        }

        public void SocialBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            if (_isHideSocial)
            {
                for (int i = 0; i < SocialBtns.Length; i++)
                {
                    // DOKill stops a fan-out that is still running, so the old tweens don't fight
                    // the collapse.
                    SocialBtns[i].DOKill();
                    SocialBtns[i].DOAnchorPos(Vector2.zero, .2f);
                    SocialBtns[i].DOScale(0, 0.2f);
                }
            }
            else
            {
                for (int i = 0; i < SocialBtns.Length; i++)
                {
                    SocialBtns[i].DOKill();
                    // The delay grows by 0.15 s per index, so button 2 starts at 0.3 s. OutBack
                    // overshoots the scale a little before it settles at 1.
                    SocialBtns[i].DOAnchorPos(_startPoss[i], .2f).SetDelay(i * .15f);
                    SocialBtns[i].DOScale(1, 0.2f).SetDelay(i * .15f).SetEase(Ease.OutBack);
                }
            }
            // The flip happens after the tweens start, so rapid clicks alternate between the two
            // branches.
            _isHideSocial = !_isHideSocial;
        }

        public void SettingsBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }

        public void ScoreBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            GoogleLiderboardManager.GetInstance().showLeaderBoard();
        }

        public void StatsBtn_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
    }
}
