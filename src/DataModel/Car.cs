/*
 * Holds one car's data as serializable fields: a level, an integer id for each part slot, and
 * arrays of motors, tires, nitros, guns, rockets (typed as Gun), baffles and gas tanks, plus a
 * single transmission. Each field is mirrored by a property.
 */
using UnityEngine;

namespace Assets._Scripts.DataModel
{
    [System.Serializable]
    class Car : Element
    {
        public int level;
        public int MotorId;
        public int TiresId;
        public int NitroId;
        public int GunId;
        public int RocketId;
        public int BaffleId;
        public int GasTankId;

        public int Level { get => level; set => level = value; }

        public Motor[] motors;
        public Motor[] Motors { get => motors; set => motors = value; }
        public Tires[] tireses;
        public Tires[] Tireses {get => tireses; set => tireses = value; }
        public Nitro[] nitros;
        public Nitro[] Nitros { get => nitros; set => nitros = value; }
        public Gun[] guns;
        public Gun[] Guns {get => guns ; set => guns = value; }
        public Gun[] rockets;
        public Gun[] Rockets { get => rockets; set => rockets = value; }
        public Baffle[] buffers;
        public Baffle[] Buffers { get => buffers; set => buffers = value; }
        public GasTank[] gasTanks;
        public GasTank[] GasTanks { get => gasTanks; set => gasTanks = value; }
        public Transmission transmission;
        public Transmission Transmission { get => transmission; set => transmission = value; }

        /// <summary>
        /// MemberwiseClone gives a shallow copy, so the part arrays and the transmission are shared
        /// by reference and editing an element inside them changes both cars.
        /// </summary>
        public override Element Copy() => MemberwiseClone() as Car;
    }
}
