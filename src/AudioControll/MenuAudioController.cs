using System.Collections;
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts.AudioControll {
	internal class MenuAudioController : SoundController<MenuSounds> {
		static MenuAudioController() {
			Prefix = "Menu";
			IsLocalSound = false;
			OnSoundSwithChange(Save.Instance.IsSound);
			Save.Instance.OnSoundSwithChange += OnSoundSwithChange;
            // Fades in at startup and again after every scene load.
            SoundHelper.StartCoroutine(VolumeFadeon());
			SceneManager.sceneLoaded += (arg0, mode) => {
				SoundHelper.StartCoroutine(VolumeFadeon());
			};
		}

		/// <summary>
		/// Ramps Volume from 0 to the sound setting's volume over about one second of unscaled
		/// time, so it still runs while timeScale is 0. The setting is read each frame, so a fade
		/// that overlaps another or a switch to off ends at the setting.
		/// </summary>
		private static IEnumerator VolumeFadeon() {
			Volume = 0f;
			float t = 0f;

			while (t < 1f) {
				t += Time.unscaledDeltaTime;
				Volume = Mathf.Lerp(0f, Save.Instance.IsSound ? 1 : 0, t);
				yield return null;
			}
			Volume = Save.Instance.IsSound ? 1 : 0;
		}

		private static void OnSoundSwithChange(bool isOn) {
			Volume = isOn ? 1 : 0;
		}

		public static void Play(MenuSounds sound, bool isShort) {
			try {
				if (isShort) {
					Play(sound);
				} else {
					PlaySetAtOneTime(sound);
				}
			} catch {
			}
		}
	}
}
