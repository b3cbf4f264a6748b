/*
 * Serializable element that adds a speed; Copy returns a shallow memberwise clone.
 */
using System;

namespace Assets._Scripts.DataModel {
	[Serializable]
	class Alien : Hedges {
		private float speed;

		public float Speed {
			get { return speed; }
			set { speed = value; }
		}

		public override Element Copy() {
			return (Alien) MemberwiseClone();
		}
	}
}
