using System.Collections.Generic;
using System.Linq;
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract;
using UnityEngine;

namespace Assets._Scripts.AudioControll {
	internal class GameAudioController : SoundController<GameSounds> {

		/// <summary>
		/// One pooled channel. IsLock reserves it for a long sound; EndTime is when its current
		/// clip finishes.
		/// </summary>
		internal class LockSources {
			public bool IsLock;

			public GameSounds Sound;

			public AudioSource AudioSource;

			public float EndTime;

			public bool IsFree {
				get { return Time.time > EndTime; }
			}

			public void Play(AudioClip clip) {
				EndTime = Time.time + clip.length;
				if (AudioSource.isPlaying) {
					AudioSource.Stop();
				}
				AudioSource.clip = clip;
				AudioSource.Play();
			}
		}
		
		private static readonly List<LockSources> LockSourceses;

		static GameAudioController() {
			Prefix = "Game";
			IsLocalSound = false;
			// The pool is Source plus five extra AudioSources on the same GameObject: six channels
			// in all.
			LockSourceses = new List<LockSources> {
				new LockSources {
					IsLock = false,
					AudioSource = Source,
				}
			};

			for (int i = 0; i < 5; i++) {
				LockSourceses.Add(new LockSources {
					IsLock = false,
					AudioSource = Source.gameObject.AddComponent<AudioSource>()
				});
			}

			OnSoundSwithChange(Save.Instance.IsSound);
			Save.Instance.OnSoundSwithChange += OnSoundSwithChange;
		}

		private static AudioClip LoadClip(string name) {
			return null;
		}

		private static void OnSoundSwithChange(bool isOn) {
			foreach (var source in LockSourceses) {
				// When sound is on, game sounds play at volume 0.2.
				source.AudioSource.volume = isOn ? 0.2f : 0;
			}
		}

		public static void Play(GameSounds sound, bool isShort) {
			LockSources source = GetLockSources(sound, isShort);
			if (source == null) return;
			source.Play(GetClip(sound));
			source.Sound = sound;
			// Long sounds lock their channel so other long sounds cannot steal it.
			source.IsLock = !isShort;
		}

		/// <summary>
		/// Order: a long sound reuses a channel already holding it, unless that one loops, else any
		/// free channel. A short sound gives up if none is free. A long sound takes the unlocked
		/// channel that ends soonest, or gets null if all are locked.
		/// </summary>
		private static LockSources GetLockSources(GameSounds sound, bool isShort) {
			if (!isShort) {
				for (int i = 0; i < LockSourceses.Count; i++) {
					if (LockSourceses[i].Sound == sound && !LockSourceses[i].AudioSource.loop) {
						return LockSourceses[i];
					}
				}
			}
			for (int i = 0; i < LockSourceses.Count; i++) {
				if (LockSourceses[i].IsFree) {
					return LockSourceses[i];
				}
			}

			if (isShort) {
				return null;
			}

			var soursees = LockSourceses
				.OrderBy(s => s.EndTime);
			var result = soursees.FirstOrDefault(s => !s.IsLock);
			if (result == null) {
				return null;
			}
			return result;
		}

		public static void PlaySomeOf(params GameSounds[] sounds) {
			// The int overload of Random.Range excludes the max, so any index can be picked; an
			// empty array throws.
			Play(sounds[Random.Range(0, sounds.Length)], true);
		}

		public static LockSources PlayLooped(GameSounds sound) {
			// Configures the channel without starting playback. EndTime at MaxValue keeps it from
			// ever counting as free until returned. With all channels locked there is none.
			LockSources source = GetLockSources(sound, false);
			if (source == null) return null;
			source.IsLock = true;
            source.AudioSource.loop = true;
			source.AudioSource.clip = GetClip(sound);
            source.EndTime = float.MaxValue;
			source.Sound = sound;

			return source;
        }

		public static void ReturnLockSources(LockSources lockSources) {
			lockSources.AudioSource.loop = false;
            lockSources.AudioSource.Stop();
            // An EndTime of 0 makes the channel count as free again.
            lockSources.EndTime = 0;
		}
	}
}
