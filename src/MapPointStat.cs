using System;

namespace Assets._Scripts
{
    /// <summary>
    /// Saved state of one level on the map. Id is set per map point in the inspector and is also
    /// the index of the level's car in CarStats.
    /// </summary>
    [Serializable]
    public class MapPointStat
    {
        public int Id;
        public bool IsOpen;
        public bool IsComplate;
    }
}
