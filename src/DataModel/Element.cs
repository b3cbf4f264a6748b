/*
 * Abstract base for the data items: it adds a name, cost, hp and mass as serializable public
 * fields, each mirrored by a property, and each subclass supplies Copy.
 */
using System;

namespace Assets._Scripts.DataModel
{
    [Serializable]
    public abstract class Element
    {
        public string name;
        public string Name { get => name; set => name = value; }
        public int cost;
        public int Cost { get => cost; set => cost = value; }
        public float hp;
        public float Hp { get => hp; set => hp = value; }
        public float mass;
        public float Mass { get => mass; set => mass = value; }

        public abstract Element Copy();
    }
}
