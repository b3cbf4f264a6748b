using System;

namespace Assets._Scripts.DataModel
{
    /// <summary>
    /// The car's transmission slot. It holds no stats yet, and a car copy shares it with the
    /// source car.
    /// </summary>
    [Serializable]
    public class Transmission
    {
    }
}
