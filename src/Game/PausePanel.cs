/*
 * Pause screen that starts hidden and fills in distance, kills and score from the
 * CarStatsVisualizer on the same object each time it is shown. It follows the saved sound and
 * music switches through Save events and swaps each icon to match.
 */
using Assets._Scripts.All;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Game
{
    class PausePanel : UiPanel
    {
        public Text WayValue;
        public Text KillValue;
        public Text ScoreValue;
        public Image SoundState;
        public Image MusicState;
        private CarStatsVisualizer _visualizer;
        public override void Init()
        {
            base.Init();
            // Starts fully transparent and ignores clicks until it is shown.
            SetAlpha(0,AllGraphic);
            SetRaycastTarget(false,AllGraphic);
            _visualizer = GetComponent<CarStatsVisualizer>();
            Save.Instance.OnMusicSwithChange += Save_OnMusicSwithChange;
            Save.Instance.OnSoundSwithChange += Save_OnSoundSwithChange;
            // Applies the current saved states right away, since the events only fire on later
            // changes.
            Save_OnMusicSwithChange(Save.Instance.IsMusic);
            Save_OnSoundSwithChange(Save.Instance.IsSound);
        }

        private void Save_OnSoundSwithChange(bool state)
        {
            // StatSprites order: sound on, sound off, music on, music off.
            SoundState.sprite = state ? StatSprites[0] : StatSprites[1];
        }

        private void Save_OnMusicSwithChange(bool state)
        {
            MusicState.sprite = state ? StatSprites[2] : StatSprites[3];
        }

        private void OnDestroy()
        {
            // Unsubscribes so the Save singleton doesn't keep calling a destroyed panel.
            Save.Instance.OnMusicSwithChange -= Save_OnMusicSwithChange;
            Save.Instance.OnSoundSwithChange -= Save_OnSoundSwithChange;
        }

        public override void Show()
        {
            base.Show();
            // WayPercent is a fraction, so 0.456 is shown as "45.6%".
            WayValue.text = string.Format("{0:F1}%", _visualizer.WayPercent * 100);
            KillValue.text = _visualizer.GameStats.KillCount.ToString();
            ScoreValue.text = _visualizer.GameStats.AdditiveScore.ToString();
        }


        public Sprite[] StatSprites;
    }
}
