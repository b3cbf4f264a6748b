/*
 * Plays or stops the AudioSource to match the saved music switch, once in Awake and then on each
 * change, unsubscribing on destroy.
 */
using UnityEngine;

namespace Assets._Scripts.AudioControll {
	internal class BgMusic : MonoBehaviour {
		public AudioSource AudioSource;

		private void Awake() {
			Save.Instance.OnMusicSwithChange += OnMusicSwithChange;
			OnMusicSwithChange(Save.Instance.IsMusic);
		}

		private void OnDestroy() {
			Save.Instance.OnMusicSwithChange -= OnMusicSwithChange;
		}

		private void OnMusicSwithChange(bool isOn) {
			if (isOn) {
                AudioSource.Play ();
			} else {
				AudioSource.Stop();
            }
        }
	}
}
