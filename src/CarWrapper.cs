/*
 * Exposes the parts fitted to a Car by looking each one up in the car's part lists through its
 * stored index. Nitro, gun, rocket and baffle treat a negative id as not fitted and then return
 * null, while motor, tires and gas tank are indexed directly.
 */
using Assets._Scripts.DataModel;
using UnityEngine;

namespace Assets._Scripts {
	class CarWrapper : MonoBehaviour {
		public Car Car;

		public bool IsNitroEnable {
			get { return Car.NitroId >= 0; }
		}

		public bool IsGunEnable {
			get { return Car.GunId >= 0; }
		}

		public bool IsBuffleEnable {
			get { return Car.BaffleId >= 0; }
		}

		public bool IsRocketEnable {
			get { return Car.RocketId >= 0; }
		}

		public Motor Motor {
			get { return Car.Motors[Car.MotorId]; }
		}

		public Tires Tires {
			get { return Car.Tireses[Car.TiresId]; }
		}

		public Nitro Nitro {
			get { return IsNitroEnable ? Car.Nitros[Car.NitroId] : null; }
		}

		public Gun Gun {
			get { return IsGunEnable ? Car.Guns[Car.GunId] : null; }
		}

		public Gun Rocket {
			get { return IsRocketEnable ? Car.Rockets[Car.RocketId] : null; }
		}

		public Baffle Buffer {
			get { return IsBuffleEnable ? Car.Buffers[Car.BaffleId] : null; }
		}

		public GasTank GasTank {
			get { return Car.GasTanks[Car.GasTankId]; }
		}

		public Transmission Transmission {
			get { return Car.Transmission; }
		}
	}
}
