/*
 * Serializable nitro data that adds a velocity value and a time value to the Element fields; Copy
 * makes a shallow clone.
 */
namespace Assets._Scripts.DataModel
{
    [System.Serializable]
    class Nitro : Element
    {
        public float addinionVelocity;
        public float AddinionVelocity { get => addinionVelocity; set => addinionVelocity = value; }
        public float time;
        public float Time { get => time; set => time = value; }
        public override Element Copy() => MemberwiseClone() as Nitro;
    }
}
