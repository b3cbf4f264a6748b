/*
 * Pairs a sound's enum name, hidden in the inspector, with its clip.
 */
using System;
using UnityEngine;

namespace Assets._Scripts.AudioControll {
	[Serializable]
	internal class SoundVizual {
		[HideInInspector]
		public string name;

		public AudioClip Clip;
	}
}
