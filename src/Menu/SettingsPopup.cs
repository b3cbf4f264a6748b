/*
 * Settings popup that starts hidden and shows with a dimming overlay behind it. Init and each
 * toggle handler map a saved boolean to a sprite pair: index 0 for on and 1 for off. A toggle
 * writes the inverted value to Save, whose setter saves the file at once, and then refreshes the
 * sprite. The remaining handlers only play the button sound.
 */
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Menu
{
    class SettingsPopup : UiPanel
    {
        /// <summary>
        /// Overlay faded to 70% black while the popup is open; it catches raycasts only while
        /// shown, blocking clicks behind the popup.
        /// </summary>
        public Image Hider;

        public Image Vibration;
        public Image Sound;
        public Image Music;
        public Image Inclination;
        /// <summary>
        /// Each sprite array needs two entries: [0] for the enabled state and [1] for the disabled
        /// one.
        /// </summary>
        public Sprite[] InclinationStats;
        public Sprite[] VibrationStats;
        public Sprite[] SoundStats;
        public Sprite[] MusicStats;

        public override void Init()
        {
            base.Init();
            PanelTransform.gameObject.SetActive(false);
            SetAlpha(0, AllGraphic);
            SetRaycastTarget(false, AllGraphic);
            // The overlay starts fully transparent and click-through, matching the hidden popup.
            Hider.raycastTarget = false;
            Hider.color = new Color(0,0,0,0);
            Inclination.sprite = Save.Instance.IsInclination ? InclinationStats[0] : InclinationStats[1];
            Sound.sprite = Save.Instance.IsSound ? SoundStats[0] : SoundStats[1];
            Music.sprite = Save.Instance.IsMusic ? MusicStats[0] : MusicStats[1];
            Vibration.sprite = Save.Instance.IsVibro ? VibrationStats[0] : VibrationStats[1];
        }

        public override void Hide()
        {
            base.Hide();
            // Raycasts turn off only when the 0.3 s fade ends, so the overlay keeps catching
            // clicks during the fade-out.
            Hider.DOFade(0,.3f).OnComplete(()=> Hider.raycastTarget = false);
        }

        public override void Show()
        {
            // Killing the fade-out also drops its completion callback, which would otherwise turn
            // raycasts off after this Show turned them on.
            Hider.DOKill();
            Hider.raycastTarget = true;
            Hider.DOFade(.7f, .3f);
            base.Show();
        }

        public void Inclination_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            // This goes through the property setter, which also calls SaveProgress and notifies
            // listeners of that setting, if it has any.
            Save.Instance.IsInclination = !Save.Instance.IsInclination;
            Inclination.sprite = Save.Instance.IsInclination ? InclinationStats[0]:InclinationStats[1];
        }
        public void Sound_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            Save.Instance.IsSound = !Save.Instance.IsSound;
            Sound.sprite = Save.Instance.IsSound ? SoundStats[0] : SoundStats[1];
        }
        public void Music_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            Save.Instance.IsMusic = !Save.Instance.IsMusic;
            Music.sprite = Save.Instance.IsMusic ? MusicStats[0] : MusicStats[1]; 
        }
        public void Vibration_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
            Save.Instance.IsVibro = !Save.Instance.IsVibro;
            Vibration.sprite = Save.Instance.IsVibro ? VibrationStats[0] : VibrationStats[1]; 
        }
        public void Info_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
        public void Landuage_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
        public void Nitification_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
        public void FacebookLogin_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
        public void TwitterLogin_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
        public void Player_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
        public void GameCenter_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
        public void ResetStats_Click()
        {
            MenuAudioController.Play(MenuSounds.Button);
        }
    }
}
