/*
 * Runs the end-of-run panel. Init hides every graphic and records the player's starting x, and
 * Show later measures the distance travelled from that point. Show asks GameStats for the coin
 * reward, fills the kill, coin and score texts, and draws the level progress slider against the
 * best percent saved under the scene name. When the x2 bonus is active it doubles the coins before
 * adding them to the save. It then submits the score, picks the Win or Game over heading by
 * comparing the player's x with EndPoint, and shows a banner.
 */
using Assets._Scripts.All;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets._Scripts.Game
{
    internal class GameOverPanel : UiPanel
    {
        public Text Heder;

        public Text KillValue;

        public Text ScoreValue;

        public Text CoinValue;

        public Text X2Coin;

        public Slider WaySlider;

        private CarStatsVisualizer _visualizer;

        /// <summary>
        /// Progress bar drawn inside Line, where progress is a fraction from 0 to 1 of the level
        /// length.
        /// </summary>
        [System.Serializable]
        public class Slider
        {
            public Image CurrentProgress;

            public RectTransform LastProgress;

            public RectTransform CurrentProgressLine;

            public Text LastProgressPercent;

            public Text CurrentPrigressPercent;

            public RectTransform Line;

            /// <summary>
            /// Writes only when there is no stored value or the new one is at least as large, so
            /// the key keeps the best fraction reached.
            /// </summary>
            public void SaveProgress(string key, float progress)
            {
                if (PlayerPrefs.HasKey(key) && progress < PlayerPrefs.GetFloat(key))
                    return;
                PlayerPrefs.SetFloat(key, progress);
            }

            /// <summary>
            /// Line is centred, so marker positions subtract half its width. Example: with a Line
            /// width of 400 and progress 0.25, the bar is 100 wide, the marker sits at 100 - 200 =
            /// -100 and the label reads "25%". With no saved key, the last-progress marker is
            /// hidden.
            /// </summary>
            public void SetProgress(string key, float progress)
            {
                CurrentProgress.rectTransform.sizeDelta = new Vector2(progress * Line.sizeDelta.x, Line.sizeDelta.y);
                CurrentProgressLine.anchoredPosition = new Vector2(progress * Line.sizeDelta.x - Line.sizeDelta.x / 2, 0);
                CurrentPrigressPercent.text = (int)(progress * 100) + "%";
                if (!PlayerPrefs.HasKey(key))
                {
                    LastProgress.gameObject.SetActive(false);
                    return;
                }
                // The parameter is reused here to hold the stored best, which positions the
                // last-progress marker.
                progress = PlayerPrefs.GetFloat(key);
                LastProgress.anchoredPosition = new Vector2(progress * Line.sizeDelta.x - Line.sizeDelta.x / 2, 0);
                LastProgressPercent.text = (int)(progress * 100) + "%";
            }
        }

        private float _startPos;

        public override void Init()
        {
            base.Init();
            SetAlpha(0, AllGraphic);
            SetRaycastTarget(false, AllGraphic);
            _visualizer = GetComponent<CarStatsVisualizer>();
            // Start x for this run; Show subtracts it from the player's x to get the distance
            // passed to GetCoins.
            _startPos = GameObject.FindGameObjectWithTag("Player").transform.position.x;
        }

        public override void Show()
        {
            base.Show();
            var way = GameObject.FindGameObjectWithTag("Player").transform.position.x;
            KillValue.text = _visualizer.GameStats.KillCount.ToString();
            int coin = _visualizer.GameStats.GetCoins(way - _startPos  );
            CoinValue.text = Feature.CostFormater2(coin);
            var levelName = SceneManager.GetActiveScene().name;
            // SetProgress runs before SaveProgress, so the last-progress marker shows the best
            // from earlier runs rather than the value about to be written.
            WaySlider.SetProgress(levelName, _visualizer.WayPercent);
            WaySlider.SaveProgress(levelName, _visualizer.WayPercent);
            if (Save.Instance.IsX2)
            {
                X2Coin.text = "+" + Feature.CostFormater2(coin);
                Transform t = X2Coin.rectTransform.parent;
                t.gameObject.SetActive(true);
                // The x2 label's parent slides right as the coin text grows: 1 character gives 80,
                // 3 gives 151, and 5 or more stay at 222 because Mathf.Lerp clamps its factor.
                t.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Lerp(80, 222, (CoinValue.text.Length - 1) / 4f), t.GetComponent<RectTransform>().anchoredPosition.y);
                // The label above shows the undoubled amount as the bonus, and the doubled total
                // is what reaches the save.
                coin *= 2;
            }
            Save.Instance.Coin += coin;
            ScoreValue.text = _visualizer.GameStats.AdditiveScore.ToString();
            GoogleLiderboardManager.GetInstance().submitScore(_visualizer.GameStats.AdditiveScore);
            // Reaching the level's EndPoint x counts as a win and also opens the leaderboard.
            if (way >= _visualizer.GameStats.EndPoint.position.x)
            {
                Heder.text = LocalSettings.GetTest("Win");
                GoogleLiderboardManager.GetInstance().showLeaderBoard();
            }
            else
            {
                Heder.text = LocalSettings.GetTest("Game over");
            }
            GoogleAdMobManager.GetInstance().BannerShow();
        }
    }
}
