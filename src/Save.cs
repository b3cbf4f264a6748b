/*
 * Game-wide persistent state held in one static instance. It is loaded from a JSON file in the
 * persistent data folder when the class is first used, then written straight back. The public
 * lowercase fields are what JsonUtility serializes, and the capitalised properties wrap them.
 * Several setters rewrite the whole file at once, and most of those also raise a change event
 * first. Constructor defaults apply on a first run, or when the file holds no usable data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets._Scripts
{
    public class Save
    {
        /// <summary>
        /// The part ids NitroId through BaffleId start at -1, while MotorId, TiresId and GasTankId
        /// start at 0.
        /// </summary>
        [Serializable]
        public class CarStat
        {
            public string LevelName;
            public string CarName;
            public bool IsOpen;
            public float GoldCoefficient;
            public int MotorId;
            public int TiresId;
            public int GasTankId;
            public int NitroId = -1;
            public int GunId = -1;
            public int RocketId = -1;
            public int BaffleId = -1;
        }

        public const string BestScorePrefix = "BestScore_jiaibbv8_";

        private const string FileName = "SaveData";

        public int level;

        public int lastLevel;

        /// <summary>
        /// Set once by the static constructor, so the file is read on the first access to Save.
        /// </summary>
        public static readonly Save Instance;

        public int coin;

        public bool isSound;

        public bool isMusic;

        public bool isVibro;

        public bool isInclination;

        public bool isX2;

        public bool isAds;

        public List<MapPointStat> MapPointsStats;

        public List<CarStat> CarStats;

        public List<string> OpenItems;

        /// <summary>
        /// Defaults for a fresh save: sound, music, vibro, inclination and ads on, x2 off, and
        /// seven cars with only the second one open.
        /// </summary>
        public Save()
        {
            isSound = true;
            isMusic = true;
            isVibro = true;
            isInclination = true;
            isAds = true;
            // List order matters: ShopPopup uses the last open car's coefficient and the first
            // open car's index.
            this.CarStats = new List<CarStat>()
            {
                new CarStat()
                {
                    LevelName = "Map5",
                    CarName = "Car3",
                    IsOpen = false,
                    GoldCoefficient = .1f
                },
                new CarStat()
                {
                    LevelName = "Map3",
                    CarName = "Car5",
                    IsOpen = true,
                    GoldCoefficient = 10
                },
                new CarStat()
                {
                    LevelName = "Map4",
                    CarName = "Car4",
                    IsOpen = false,
                    GoldCoefficient = 10
                },
                new CarStat()
                {
                    LevelName = "Map6",
                    CarName = "Car2",
                    IsOpen = false,
                    GoldCoefficient = 100
                },
                new CarStat()
                {
                    LevelName = "Map2",
                    CarName = "Car6",
                    IsOpen = false,
                    GoldCoefficient = 1000
                },
                new CarStat()
                {
                    LevelName = "Map1",
                    CarName = "Car1",
                    IsOpen = false,
                    GoldCoefficient = 10000
                },
                new CarStat()
                {
                    LevelName = "Map7",
                    CarName = "Car7",
                    IsOpen = false,
                    GoldCoefficient = 100000
                }
            };
            OpenItems = new List<string>();
        }

        static Save()
        {
            // The state is loaded once and written back at once, so a missing or unreadable file
            // is replaced by the defaults at start-up.
            Instance = Init();
            Instance.SaveProgress();
        }

        public bool IsSound
        {
            get { return isSound; }
            set
            {
                isSound = value;
                if (OnSoundSwithChange != null)
                {
                    OnSoundSwithChange(value);
                }
                SaveProgress();
            }
        }

        public bool IsMusic
        {
            get { return isMusic; }
            set
            {
                isMusic = value;
                if (OnMusicSwithChange != null)
                {
                    OnMusicSwithChange(value);
                }
                SaveProgress();
            }
        }

        public int Coin
        {
            get { return coin; }
            set
            {
                coin = value;
                if (OnCoinCountChange != null)
                {
                    OnCoinCountChange(coin);
                }
                SaveProgress();
            }
        }

        public int Level
        {
            get { return level; }
            set
            {
                level = value;
                if (OnLevelChange != null)
                {
                    OnLevelChange(level);
                }
                SaveProgress();
            }
        }

        /// <summary>
        /// Time.time at the last save. It is not serialized, so it starts at 0 in every session.
        /// </summary>
        private float _gameTimeTmp;

        /// <summary>
        /// Total play time in seconds, accumulated across sessions and saved with the other public
        /// fields.
        /// </summary>
        public float gameTime;

        public float GameTime
        {
            get { return gameTime; }
            private set { gameTime = value; }
        }

        public int LastLevel
        {
            get { return lastLevel; }
            // This setter neither raises an event nor saves; the value reaches the file only with
            // the next SaveProgress.
            set { lastLevel = value; }
        }

        public bool IsVibro
        {
            get { return isVibro; }
            // This setter saves without raising an event, as IsInclination's does.
            set
            {
                isVibro = value;
                SaveProgress();
            }
        }

        public bool IsInclination
        {
            get { return isInclination; }
            set
            {
                isInclination = value;
                SaveProgress();
            }
        }

        public bool IsX2
        {
            get { return isX2; }
            set
            {
                isX2 = value;
                if (OnX2CoinChange != null)
                {
                    OnX2CoinChange(isX2);
                }
                SaveProgress();
            }
        }

        public bool IsAds
        {
            get { return isAds; }
            set
            {
                isAds = value;
                if (OnAdsChange != null)
                {
                    OnAdsChange(value);
                }
                SaveProgress();
            }
        }

        /// <summary>
        /// An empty or partly written file, left by a save that was cut off, gives a fresh save.
        /// </summary>
        private static Save Init()
        {
            string fullFileName = string.Format("{0}/{1}", Application.persistentDataPath,
                FileName);
            // No file means a first run, so the defaults come from the constructor.
            if (!File.Exists(fullFileName))
            {
                return new Save();
            }
            using (var fileStream = new FileStream(fullFileName, FileMode.Open))
            {
                var sr = new StreamReader(fileStream);
                try
                {
                    return JsonUtility.FromJson<Save>(sr.ReadToEnd()) ?? new Save();
                }
                catch (Exception)
                {
                    return new Save();
                }
            }
        }

        public void SaveProgress()
        {
            // Adds the play time since the previous save; for example, saves at Time.time 30 and
            // 75 add 30 and then 45 seconds.
            GameTime += Time.time - _gameTimeTmp;
            _gameTimeTmp = Time.time;
            string fullFileName = string.Format("{0}/{1}", Application.persistentDataPath,
                FileName);
            // Serializes all public fields, including CarStats and MapPointsStats, into one JSON
            // text.
            string json = JsonUtility.ToJson(this);
            // FileMode.Create truncates the old file, so every call rewrites the whole state.
            // Flush pushes the writer's buffer out before the stream closes.
            using (var fileStream = new FileStream(fullFileName, FileMode.Create))
            {
                var sw = new StreamWriter(fileStream);
                sw.Write(json);
                sw.Flush();
            }
        }

        public void Delate()
        {
            string fullFileName = string.Format("{0}/{1}", Application.persistentDataPath,
                FileName);
            // Only the file is removed; Instance keeps its values in memory, and the next
            // SaveProgress writes them back.
            File.Delete(fullFileName);
        }

        /// <summary>
        /// Each event fires after its field is updated and before the file is written, carrying the
        /// new value.
        /// </summary>
        public event Action<bool> OnSoundSwithChange;
        public event Action<bool> OnMusicSwithChange;
        public event Action<bool> OnX2CoinChange;
        public event Action<bool> OnAdsChange;
        public event Action<int> OnCoinCountChange;
        public event Action<int> OnLevelChange;
    }
}
