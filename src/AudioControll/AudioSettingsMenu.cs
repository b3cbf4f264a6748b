/*
 * Adds a list entry for each MenuSounds name that is missing; ExecuteInEditMode runs it in the
 * editor too, so new names appear in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._Scripts.AudioControll {
	[ExecuteInEditMode]
	internal class AudioSettingsMenu : MonoBehaviour {
		public List<SoundVizual> SoundVizuals;

		private void Awake() {
			var sounds = Enum.GetNames(typeof(MenuSounds));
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
	}
}
