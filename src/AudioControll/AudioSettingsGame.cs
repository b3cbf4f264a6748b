/*
 * In Awake, adds an entry to the inspector list for each GameSounds name that has none, so
 * existing clip assignments stay; the object then persists across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._Scripts.AudioControll {
	internal class AudioSettingsGame : MonoBehaviour {
		public List<SoundVizual> SoundVizuals;

		private void Awake() {
			var sounds = Enum.GetNames(typeof(GameSounds));
			if (SoundVizuals == null) {
				SoundVizuals = new List<SoundVizual>();
			}
			for (int i = 0; i < sounds.Length; i++) {
				if (SoundVizuals.Find(vizual => vizual.name == sounds[i]) == null) {
					SoundVizuals.Add(
						new SoundVizual {
							name = sounds[i]
						});
				}
			}
		}

		private void Start() {
			DontDestroyOnLoad(gameObject);
        }
	}
}
