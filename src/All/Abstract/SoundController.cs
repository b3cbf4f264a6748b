using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets._Scripts.AudioControll;
using UnityEngine;

namespace Assets._Scripts.All.Abstract {
	/// <summary>
	/// Static sound player for the sounds of T. Each closed type has its own AudioSource and
	/// coroutine helper on one object, made on first use. Clips come from the SoundVizuals of the
	/// "AudioSettings" + Prefix component, matched by sound name.
	/// </summary>
	public abstract class SoundController<T> where T : struct {
		/// <summary>
		/// Runs on the AudioSource's object so the controller can start coroutines.
		/// </summary>
		private class Helper : MonoBehaviour {
		}

		private static AudioSource _source;

		private static MonoBehaviour _soundHelper;

		private static readonly Dictionary<T, AudioClip> Clips = new Dictionary<T, AudioClip>();

		/// <summary>
		/// Set by the derived class: "Game" or "Menu", naming its AudioSettings component.
		/// </summary>
		protected static string Prefix;

		/// <summary>
		/// When false the sound object survives scene loads.
		/// </summary>
		protected static bool IsLocalSound;

		/// <summary>
		/// A one-argument Play called through the derived name binds to this class, and would
		/// never run the derived static constructor that sets Prefix. Running it here makes the
		/// derived setup happen whichever class is touched first.
		/// </summary>
		static SoundController() {
			var derived = typeof(SoundController<T>).Assembly.GetTypes()
				.FirstOrDefault(type => type.BaseType == typeof(SoundController<T>));
			if (derived != null) {
				RuntimeHelpers.RunClassConstructor(derived.TypeHandle);
			}
		}

		protected static AudioSource Source {
			get {
				if (_source == null) {
					CreateSoundObject();
				}
				return _source;
			}
		}

		protected static MonoBehaviour SoundHelper {
			get {
				if (_soundHelper == null) {
					CreateSoundObject();
				}
				return _soundHelper;
			}
		}

		protected static float Volume {
			get { return Source.volume; }
			set { Source.volume = value; }
		}

		private static void CreateSoundObject() {
			var go = new GameObject(typeof(T).Name + "Controller");
			if (!IsLocalSound) {
				Object.DontDestroyOnLoad(go);
			}
			_source = go.AddComponent<AudioSource>();
			_soundHelper = go.AddComponent<Helper>();
		}

		/// <summary>
		/// Plays a short sound; it may overlap with others.
		/// </summary>
		public static void Play(T sound) {
			Source.PlayOneShot(GetClip(sound));
		}

		/// <summary>
		/// Plays a long sound as the source's clip, cutting the one before.
		/// </summary>
		protected static void PlaySetAtOneTime(T sound) {
			Source.clip = GetClip(sound);
			Source.Play();
		}

		/// <summary>
		/// The clip named after the sound, or null when none is found yet. Found clips are kept.
		/// </summary>
		protected static AudioClip GetClip(T sound) {
			AudioClip clip;
			if (Clips.TryGetValue(sound, out clip)) {
				return clip;
			}
			clip = FindClip(sound.ToString());
			if (clip != null) {
				Clips[sound] = clip;
			}
			return clip;
		}

		/// <summary>
		/// Looks through every "AudioSettings" + Prefix component, since copies without clips
		/// can exist beside the one set up in the scene.
		/// </summary>
		private static AudioClip FindClip(string name) {
			var settingsName = "AudioSettings" + Prefix;
			foreach (var settings in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (settings.GetType().Name != settingsName) {
					continue;
				}
				var field = settings.GetType().GetField("SoundVizuals");
				var vizuals = (List<SoundVizual>) field.GetValue(settings);
				if (vizuals == null) {
					continue;
				}
				var vizual = vizuals.Find(v => v.name == name && v.Clip != null);
				if (vizual != null) {
					return vizual.Clip;
				}
			}
			return null;
		}
	}
}
