/*
 * Serializable wrapper that lets JsonUtility read a list of hedge records.
 */
using System.Collections.Generic;
using Assets._Scripts.DataModel;

namespace Assets._Scripts.Game
{
    [System.Serializable]
    public class HedgesStats
    {
        public List<HedgesStat> Hedges;
    }
}
