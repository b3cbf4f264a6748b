/*
 * Holds per-level statistics through a static Instance that Awake sets. It tracks the kill count,
 * which raises OnKillCount on every set, and the score that destroyed obstacles add. It caches a
 * best score from PlayerPrefs, keyed by LevelName, and turns distance and score into a coin
 * reward.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets._Scripts.Game
{
    internal class GameStats : MonoBehaviour
    {
        public static GameStats Instance;

        public string LevelName;

        public Transform EndPoint;

        public int LevelCost;

        public event Action<float> OnKillCount;

        private int _killCount;
        public int KillCount
        {
            get { return _killCount; }
            set
            {
                _killCount = value;
                if (OnKillCount != null)
                    OnKillCount(_killCount);
            }
        }
        [HideInInspector]
        public int AdditiveScore = 0;
        public int CoinPerMeter
        {
            // EndPoint x is divided by LevelCost and truncated: an EndPoint at 500 with LevelCost
            // 100 gives 5 coins per unit of distance.
            get { return ((int)(EndPoint.position.x / LevelCost)); }
        }
        public float CoinPerAdditiveScore;
        private float? _bestScore;
        public float BestScore
        {
            get
            {
                // Loaded from PlayerPrefs on first read, with 0 when the key is missing, and
                // cached in _bestScore afterwards.
                return _bestScore ?? (_bestScore = PlayerPrefs.GetFloat("BestScore_jiaibbv8_" + LevelName)).Value;
            }
            set
            {
                // Only a higher value is stored; equal or lower values are ignored.
                if (BestScore >= value)
                    return;
                _bestScore = value;
                PlayerPrefs.SetFloat("BestScore_jiaibbv8_" + LevelName, value);
            }
        }

        /// <summary>
        /// With no CarStats entry for the active scene the reward is a flat 10. Otherwise both
        /// parts are truncated, summed, clamped at 0 and scaled by GoldCoefficient. Example: 5 per
        /// unit over 123.4 gives 617, and a score of 40 at 0.5 gives 20, for 637; a coefficient of
        /// 1.5 then yields 955.
        /// </summary>
        public int GetCoins(float way)
        {
            var stat = Save.Instance.CarStats.Find(stat_ => stat_.LevelName == SceneManager.GetActiveScene().name);
            if (stat == null)
                return 10;
            var koef = stat.GoldCoefficient;
            var result = (int)(CoinPerMeter * way) + (int)(AdditiveScore * CoinPerAdditiveScore);
            return result < 0 ? 0 : (int) (result*koef);
        }

        private void Awake()
        {
            Instance = this;
        }
    }
}
