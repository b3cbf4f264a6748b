/*
 * Serializable gas tank data that adds a capacity to the Element fields; Copy returns a shallow
 * clone.
 */
namespace Assets._Scripts.DataModel
{
    [System.Serializable]
    class GasTank : Element
    {
        public float capacity;
        public float Capacity { get => capacity; set => capacity = value; }
        public override Element Copy() => MemberwiseClone() as GasTank;
    }
}
