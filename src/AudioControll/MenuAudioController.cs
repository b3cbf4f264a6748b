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
		/// Ramps Volume from 0 back to its prior value over about one second of unscaled time, so
		/// it still runs while timeScale is 0.
		/// </summary>
		private static IEnumerator VolumeFadeon() {
			var vol = Volume;
			Volume = 0f;
			float t = 0f;

			while (t < 1f) {
				t += Time.unscaledDeltaTime;
				Volume = Mathf.Lerp(0f, vol, t);
				yield return null;
			}
			Volume = vol;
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
