/*
 * Serializable element with a baffle fraction and damage scale, whose ranges only limit the
 * inspector sliders; Copy returns a shallow clone.
 */
using System;
using UnityEngine;

namespace Assets._Scripts.DataModel {
	[Serializable]
	public class Baffle : Element {
		[Range(0, 1)] public float bafflePerset;
		[Range(1, 3)] public float damageScale = 1;

		public float BafflePerset {
			get { return bafflePerset; }
			set { bafflePerset = value; }
		}
		public float DamageScale {
			get { return damageScale; }
			set { damageScale = value; }
		}

		public override Element Copy() {
			return (Baffle) MemberwiseClone();
		}
	}
}
