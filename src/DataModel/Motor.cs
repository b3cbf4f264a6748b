/*
 * Serializable motor data that adds max speed, acceleration (0.1 by default) and gas mileage to
 * the Element fields; Copy returns a shallow clone.
 */
using System;

namespace Assets._Scripts.DataModel
{
    [Serializable]
    class Motor : Element
    {
        public float maxSpeed;
        public float MaxSpeed {get => maxSpeed; set => maxSpeed = value; }
        public float acceleration = 0.1f;
        public float Acceleration { get => acceleration; set => acceleration = value; }
        public float gasMileage;
        public float GasMileage { get => gasMileage; set => gasMileage = value; }

        public override Element Copy() => MemberwiseClone() as Motor;
    }
}
