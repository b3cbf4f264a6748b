/*
 * Drives the menu scene through TestHost commands and checks panels, save-file text and the calls
 * recorded by the service classes. A "click" names an object, a method and an optional argument,
 * and "frames" advances that many frames. Each test calls TestHost.Start (directly or through
 * StartGarage) before any Run or Get, so it works on a fresh scene and save. Run, Get and Shown
 * are thin lookups. StartGarage and Buy chain clicks with frame waits long enough for panel and
 * popup animations to finish before the test asserts.
 */
using System.IO;
using System.Linq;
using Assets._Scripts;
using Assets._Scripts.All;
using Assets._Scripts.Menu;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu jobs M1..M10, run on the menu scene the example host builds, then the rules they
    /// rest on. Car3 (coefficient 0.1) is the first level's car, so its parts cost a tenth of the
    /// base prices in Example.Cars.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Forwards the words as one host command, for example ("click", "GaragePanel",
        /// "ComponentClick", "Motor") or ("frames", "30").
        /// </summary>
        private static void Run(params string[] words)
        {
            TestHost.Run(words);
        }

        /// <summary>
        /// Finds the object by name through Program.Find and returns its component of type T. A
        /// slash name such as "Car3/Baffle" in M10 reaches a child object.
        /// </summary>
        private static T Get<T>(string name) where T : Component
        {
            return Program.Find(name).GetComponent<T>();
        }

        /// <summary>
        /// A panel counts as shown when the object holding its PanelTransform is active itself.
        /// activeSelf ignores the parents' state.
        /// </summary>
        private static bool Shown(string panel)
        {
            return Get<UiPanel>(panel).PanelTransform.gameObject.activeSelf;
        }

        /// <summary>
        /// Looked up on every read rather than cached, so after a scene reload (M9,
        /// SwhithPastTheLastCarWrapsToTheFirst) it reaches the new scene's panel.
        /// </summary>
        private static GaragePanel Garage
        {
            get { return Get<GaragePanel>("GaragePanel"); }
        }

        /// <summary>A fresh menu whose tutorial was started before, with the first level's garage open.</summary>
        private static void StartGarage(int coins = 0)
        {
            // Loads the menu scene over a fresh save.
            TestHost.Start("Menu");
            // With IsFirstOpen cleared, showing the map skips the tutorial start that M5 sees on a
            // fresh save, so Point1 opens the garage.
            Get<MapPanel>("MapPanel").IsFirstOpen = false;
            Run("click", "MapPanel", "Show");
            Run("click", "MainPanel", "Hide");
            Run("click", "Point1");
            // Thirty frames let the panel transitions finish before the test reads the garage.
            Run("frames", "30");
            // Coins are set only after the garage is open. M6 still reads "12" in CoinText, so the
            // panel follows later changes to Coin.
            Save.Instance.Coin = coins;
        }

        private static void Buy(string part)
        {
            // Opens the part's popup.
            Run("click", "GaragePanel", "ComponentClick", part);
            Run("frames", "20");
            // Hide with "true" confirms the purchase; Hide without it would only close the popup.
            Run("click", "ComponentPopup", "Hide", "true");
            // The charge lands only after the popup has closed: M7 still sees the old coin count
            // 10 frames after Hide and the new one 30 frames after it.
            Run("frames", "30");
        }

        [Fact]
        public void M1_MainMenuOpensWithMusicAndFoldedSocialButtons()
        {
            TestHost.Start("Menu");
            // Sixty frames let the opening animations settle.
            Run("frames", "60");

            Assert.True(Shown("MainPanel"));
            Assert.False(Shown("MapPanel") || Shown("GaragePanel") || Shown("ComponentPopup") || Shown("ShopPopup")
                || Shown("SettingsPopup") || Shown("InfoPopup") || Shown("Preloader"));
            // Folded social buttons have an x scale of 0.
            Assert.All(Get<MainPanel>("MainPanel").SocialBtns, b => Assert.Equal(0f, b.localScale.x));
            // -1 is Unity's SleepTimeout.NeverSleep, so the screen never dims while the menu is
            // open.
            Assert.Equal(-1, UnityEngine.Screen.sleepTimeout);
            Assert.True(Get<AudioSource>("BgMusic").isPlaying);
        }

        [Fact]
        public void M2_SocialFanOpensStaggeredAndShareReachesTheService()
        {
            TestHost.Start("Menu");
            var buttons = Get<MainPanel>("MainPanel").SocialBtns;

            Run("click", "MainPanel", "SocialBtn_Click");
            // After 15 frames the first button is full size and the fifth has not started, so the
            // buttons open one after another.
            Run("frames", "15");
            Assert.Equal(1f, buttons[0].localScale.x, 2);
            Assert.Equal(0f, buttons[4].localScale.x);
            Run("frames", "45");
            for (var i = 0; i < buttons.Length; i++)
            {
                // Button i ends 120 units per step above the fan's origin: the first at 120, the
                // fifth at 600.
                Assert.Equal(120f * (i + 1), buttons[i].anchoredPosition.y, 1);
                Assert.Equal(1f, buttons[i].localScale.x, 2);
            }
            // A second click on the same button folds the fan back.
            Run("click", "MainPanel", "SocialBtn_Click");
            Run("frames", "20");
            Assert.All(buttons, b => Assert.Equal(0f, b.localScale.x, 2));

            // Calls made before this point are skipped, so only the two clicks below are compared,
            // in order.
            var calls = Core.Calls.Count;
            Run("click", "MainPanel", "ShareBtn_Click");
            Run("click", "MainPanel", "MoreGamesBtn_Click");
            Assert.Equal(new[] { "SocialShare_btn()", "MoreGame_btn()" }, Core.Calls.Skip(calls));
        }

        [Fact]
        public void M3_SettingsTogglesPersistAndSwitchMusic()
        {
            TestHost.Start("Menu");
            var settings = Get<SettingsPopup>("SettingsPopup");
            var music = Get<AudioSource>("BgMusic");
            // Each row holds the click-method prefix, the toggle's image, its two sprites (index 0
            // for on, 1 for off) and the key it writes in the save file.
            var toggles = new[]
            {
                ("Sound", settings.Sound, settings.SoundStats, "isSound"),
                ("Music", settings.Music, settings.MusicStats, "isMusic"),
                ("Vibration", settings.Vibration, settings.VibrationStats, "isVibro"),
                ("Inclination", settings.Inclination, settings.InclinationStats, "isInclination"),
            };

            Run("click", "SettingsPopup", "Show");
            Run("frames", "30");
            Assert.True(Shown("SettingsPopup"));
            // While shown, the popup's backdrop is 70% opaque and catches raycasts, so clicks do
            // not pass through to the menu below.
            Assert.Equal(0.7f, settings.Hider.color.a, 2);
            Assert.True(settings.Hider.raycastTarget);

            // A fresh save has every setting on, so the first pass turns each one off and the
            // second turns it back on.
            foreach (var on in new[] { false, true })
            {
                foreach (var (name, image, sprites, key) in toggles)
                {
                    Run("click", "SettingsPopup", name + "_Click");
                    Assert.Same(sprites[on ? 0 : 1], image.sprite);
                    // Each click writes the save file at once, as a JSON pair such as
                    // "isMusic":false.
                    Assert.Contains("\"" + key + "\":" + (on ? "true" : "false"), TestHost.SaveFile());
                }
                // Music follows the Music toggle: it stops after the off pass and plays again
                // after the on pass.
                Assert.Equal(on, music.isPlaying);
            }

            Run("click", "SettingsPopup", "Hide");
            Run("frames", "30");
            Assert.False(Shown("SettingsPopup"));
            Assert.False(settings.Hider.raycastTarget);
        }

        [Fact]
        public void M4_LeaderboardConnectsAndShowsTheBoard()
        {
            TestHost.Start("Menu");
            // The connection is made at start, so the score button can show the board without
            // connecting first.
            Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);

            var calls = GooglePlayManager.Calls.Count;
            Run("click", "MainPanel", "ScoreBtn_Click");
            // The board shown is the one the scores go to.
            Assert.Equal("ShowLeaderBoard(leaderboard_best_scores)", GooglePlayManager.Calls.Skip(calls).Single());
        }

        [Fact]
        public void M5_MapSeedsAFreshSaveAndStartsTheTutorialFirst()
        {
            TestHost.Start("Menu");
            var map = Get<MapPanel>("MapPanel");
            // A fresh save seeds seven map points, with only the first open.
            Assert.Equal(new[] { true, false, false, false, false, false, false },
                Save.Instance.MapPointsStats.Select(s => s.IsOpen));
            // The seeded points are written to the file at once, not on a later save.
            Assert.Contains("\"MapPointsStats\":[{\"Id\":0,\"IsOpen\":true", TestHost.SaveFile());

            Run("click", "MapPanel", "Show");
            Run("frames", "30");
            Assert.True(map.TutorArrow.activeSelf);
            // Before the tutorial has run, the tutorial map point cannot be found by name.
            Assert.Throws<System.ArgumentException>(() => Program.Find("TytorMapPoint"));
            // Before the tutorial, Point1 does not open the garage.
            Run("click", "Point1");
            Assert.False(Shown("GaragePanel"));

            Run("click", "MapPanel", "OpenLast_Click");
            // After 130 frames the tutorial scene has loaded.
            Run("frames", "130");
            Assert.Equal("Tutor", SceneManager.GetActiveScene().name);

            // Coming back from the tutorial opens the map directly, now with the tutorial point
            // active.
            PlayerLoop.LoadScene("Menu");
            Run("frames", "30");
            Assert.True(Shown("MapPanel"));
            Assert.True(Program.Find("TytorMapPoint").activeInHierarchy);
            Run("click", "Point1");
            Run("frames", "30");
            Assert.True(Shown("GaragePanel"));
            Assert.False(Shown("MapPanel"));
            // The first point selects level id 0.
            Assert.Equal(0, CrossSerings.ChosenLevel.Id);
        }

        [Fact]
        public void M6_GarageShowsTheLevelsCarAndSlidesToTheNext()
        {
            StartGarage(coins: 12);
            var garage = Garage;

            Assert.Equal("12", garage.CoinText.text);
            // These are Car3's next-tier prices at coefficient 0.1: motor 150 gives 15, nitro 100
            // gives 10, tires 120 gives 12, gun 250 gives 25, baffle 200 gives 20, gas tank 130
            // gives 13.
            Assert.Equal(new[] { "15", "10", "12", "25", "20", "13" }, garage.Costs.Select(c => c.text));
            // With 12 coins only the 10 and 12 prices are affordable. Those two show their cost
            // state and keep full alpha, while the other groups dim to 0.5.
            Assert.Equal(new[] { false, true, true, false, false, false }, garage.CostStats.Select(c => c.gameObject.activeSelf));
            Assert.Equal(new[] { .5f, 1, 1, .5f, .5f, .5f }, garage.Groups.Select(g => g.alpha));
            Assert.Equal("Map5", garage.LevelImage.sprite.name);
            // StateSprites[0] marks a fitted tier and StateSprites[1] an unfitted one; at start
            // only motor tier 0 is fitted.
            Assert.Same(garage.StateSprites[0], garage.Motor[0].sprite);
            Assert.Same(garage.StateSprites[1], garage.Motor[1].sprite);
            // Nitro has three tiers (0 to 2, as BuyingIsOffAtTheTopTier shows), so its fourth
            // image is off.
            Assert.False(garage.Nitro[3].enabled);
            // An open car shows the play button and hides the lock.
            Assert.Equal(1f, garage.PlayBtn[0].color.a);
            Assert.Equal(0f, garage.Lock[0].color.a);
            Assert.False(garage.X2Coin.activeSelf);
            // The car on display sits at x = 0.
            Assert.Equal(0f, Program.Find("Car3").transform.position.x, 2);

            // Swhith with 1 moves to the next car, Car5, whose level image is Map3.
            Run("click", "GaragePanel", "Swhith", "1");
            Run("frames", "40");
            Assert.Equal("Map3", garage.LevelImage.sprite.name);
            // Car5's first motor costs 1 500, which is the base 150 times 10, printed with a space
            // between thousands.
            Assert.Equal("1 500", garage.Costs[0].text);
            Assert.Equal(0f, garage.PlayBtn[0].color.a);
            // Car5 is locked, so the play button fades out and the lock fades in.
            Assert.Equal(1f, garage.Lock[0].color.a);
            Assert.Equal(0f, Program.Find("Car5").transform.position.x, 2);
            // The previous car slides aside to x = 20 while the new one takes x = 0.
            Assert.Equal(20f, Program.Find("Car3").transform.position.x, 2);
        }

        [Fact]
        public void M7_UpgradeThroughThePopupCostsCoinsAndIsSaved()
        {
            StartGarage(coins: 100);
            var garage = Garage;
            var popup = Get<ComponentPopup>("ComponentPopup");

            Run("click", "GaragePanel", "ComponentClick", "Motor");
            Run("frames", "20");
            Assert.True(Shown("ComponentPopup"));
            Assert.Equal("Motor", popup.HeadText.text);
            // The motor popup shows 15, Car3's price for motor tier 1.
            Assert.Equal("15", popup.CostText.text);
            Run("click", "ComponentPopup", "Hide", "true");
            Run("frames", "10");
            // Ten frames after confirming nothing is charged yet; the charge lands within the next
            // 20.
            Assert.Equal(100, Save.Instance.Coin);
            Run("frames", "20");

            Assert.Equal(85, Save.Instance.Coin);
            Assert.Equal(1, Save.Instance.CarStats[0].MotorId);
            Assert.Equal("85", garage.CoinText.text);
            // The next motor tier now costs 40.
            Assert.Equal("40", garage.Costs[0].text);
            // Motor tier 1 now shows the fitted sprite.
            Assert.Same(garage.StateSprites[0], garage.Motor[1].sprite);
            var file = TestHost.SaveFile();
            Assert.Contains("\"coin\":85", file);
            // The car's record in the save file shows the new motor tier next to its name and
            // coefficient.
            Assert.Contains("\"CarName\":\"Car3\",\"IsOpen\":true,\"GoldCoefficient\":0.1,\"MotorId\":1,", file);
        }

        [Fact]
        public void M8_ShopScalesPacksAndBillingAnswersUnpaid()
        {
            TestHost.Start("Menu");
            var shop = Get<ShopPopup>("ShopPopup");
            Run("click", "ShopPopup", "Show");
            Run("frames", "30");
            Assert.True(Shown("ShopPopup"));
            // The coin packs are shown scaled by the current car's coefficient, with thousands
            // separated by spaces.
            Assert.Equal(new[] { "200", "600", "2 000" }, shop.ConvertTexts.Select(t => t.text));

            var skus = GoogleBillingManager.Calls.Count;
            var events = SA.AndroidNative.Firebase.Analytics.Events.Count;
            // The "Add 1000" pack asks billing for the SKU "pay_1" and logs two analytics events.
            Run("click", "ShopPopup", "Buy", "Add 1000");
            Run("frames", "30");
            Assert.Equal("pay_1", GoogleBillingManager.Calls.Skip(skus).Single());
            Assert.Equal(new[] { "Buy_click", "PURCHAS_1" },
                SA.AndroidNative.Firebase.Analytics.Events.Skip(events).Select(e => e.Key));
            // The purchase also queues a player-buyers analytics request in the PlayerPrefs file.
            Assert.Contains("player-buyers", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
            // Billing answers unpaid, so no coins are added and the file still holds 0.
            Assert.Equal(0, Save.Instance.Coin);
            Assert.Contains("\"coin\":0", TestHost.SaveFile());

            // With the last map open, so its car (gold coefficient 100000), each pack costs a
            // million times more.
            Save.Instance.MapPointsStats.Last().IsOpen = true;
            PlayerLoop.LoadScene("Menu");
            Assert.Equal(new[] { "1 000 000 000", "3 000 000 000", "10 000 000 000" },
                Get<ShopPopup>("ShopPopup").ConvertTexts.Select(t => t.text));
        }

        [Fact]
        public void M9_PlayLoadsTheLevelAfterTheHoldAndReturnsToTheGarage()
        {
            StartGarage();
            Run("click", "GaragePanel", "Play");
            // After 110 frames the preloader is up but the menu is still the active scene.
            Run("frames", "110");
            Assert.True(Shown("Preloader"));
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Run("frames", "15");
            // Fifteen frames later the first level's scene, Map5, is active.
            Assert.Equal("Map5", SceneManager.GetActiveScene().name);
            Assert.Equal(0, CrossSerings.ChosenLevel.Id);

            // Coming back from a level opens the garage directly, on the chosen level's car (motor
            // price 15 again).
            PlayerLoop.LoadScene("Menu");
            Run("frames", "30");
            Assert.True(Shown("GaragePanel"));
            Assert.False(Shown("MainPanel") || Shown("MapPanel"));
            Assert.Equal("15", Garage.Costs[0].text);
        }

        [Fact]
        public void M10_InfoPopupShowsAndAFittedBaffleShines()
        {
            StartGarage(coins: 100);
            Assert.False(Shown("InfoPopup"));
            Run("click", "InfoPopup", "Show");
            Run("frames", "30");
            // The info text has fully faded in.
            Assert.Equal(1f, Get<Text>("InfoText").color.a);

            var shine = Get<Image>("Car3/Baffle");
            // Car5's baffle alpha is kept here, to check that a purchase for Car3 leaves it
            // unchanged.
            var unfitted = Get<Image>("Car5/Baffle").color.a;
            Run("frames", "60");
            // An unfitted baffle does not shine.
            Assert.Equal(0f, shine.color.a);
            Buy("Baffle");
            // One alpha sample per frame over 120 frames, long enough for the shine to pass both
            // its low and its high point.
            var alphas = Enumerable.Range(0, 120).Select(_ =>
            {
                Run("frames", "1");
                return shine.color.a;
            }).ToList();
            // Once fitted, the baffle's alpha swings between about 0.8 and 1.
            Assert.InRange(alphas.Min(), 0.79f, 0.85f);
            Assert.InRange(alphas.Max(), 0.95f, 1.01f);
            Assert.Equal(unfitted, Get<Image>("Car5/Baffle").color.a);
        }

        /// <summary>Each part's own branch: its cost (Car3's next tier times 0.1), its tier, its analytics request.</summary>
        [Fact]
        public void EachPartBoughtRaisesItsOwnTierAndQueuesItsSkill()
        {
            StartGarage(coins: 100);
            var parts = new[] { "Motor", "Tires", "Nitro", "Gun", "Baffle", "GasTank" };
            // 100 - 15 (motor 150), - 12 (tires 120), - 10 (nitro 100), - 25 (gun 250), - 20 (baffle 200), - 13 (gas tank 130).
            var coins = new[] { 85, 73, 63, 38, 18, 5 };
            // Parts are bought in the order above, so each expected coin count follows from the
            // previous one.
            for (var i = 0; i < parts.Length; i++)
            {
                Buy(parts[i]);
                Assert.Equal(coins[i], Save.Instance.Coin);
                // The Analytics queue under its PlayerPrefs key; requests fail here and stay queued.
                Assert.EndsWith("/actions/improving-skill?playerId=PlayerIdValue&skill=1" + parts[i] + "\"]}",
                    PlayerPrefs.GetString("AnalyticsKey_P{UH9asfas"));
            }
            // The saved tier fields are matched in the order they are written.
            Assert.Contains("\"MotorId\":1,\"TiresId\":1,\"GasTankId\":1,\"NitroId\":0,\"GunId\":0,\"RocketId\":0,\"BaffleId\":0}",
                TestHost.SaveFile());
        }

        /// <summary>With the first three points open, their lines are full and the four locked points are hidden.</summary>
        [Fact]
        public void MapFillsTheLinesOfOpenPointsAndHidesLockedOnes()
        {
            TestHost.Start("Menu");
            // The points are opened in memory, and the menu reload below builds the map from them.
            Save.Instance.MapPointsStats[1].IsOpen = true;
            Save.Instance.MapPointsStats[2].IsOpen = true;
            PlayerLoop.LoadScene("Menu");
            Run("click", "MapPanel", "Show");
            Run("frames", "30");

            var map = Get<MapPanel>("MapPanel");
            Assert.Equal(new[] { 1f, 1, 0, 0, 0, 0 }, map.Lines.Select(l => l.fillAmount));
            // A point's look sits under its animated icon, so a hidden point has its icon off.
            Assert.Equal(new[] { true, true, true, false, false, false, false },
                map.WayPoints.Select(p => p.Animator.gameObject.activeInHierarchy));
        }

        [Fact]
        public void PurchaseWithoutEnoughCoinsOpensTheShopAndChangesNothing()
        {
            // Fourteen coins is one short of the 15 the motor costs.
            StartGarage(coins: 14);
            var file = TestHost.SaveFile();
            Buy("Motor");
            Assert.True(Shown("ShopPopup"));
            Assert.Equal(14, Save.Instance.Coin);
            Assert.Equal(0, Save.Instance.CarStats[0].MotorId);
            // The save file is byte for byte unchanged after the failed purchase.
            Assert.Equal(file, TestHost.SaveFile());
        }

        [Fact]
        public void GunPurchaseAlsoFitsTheRocket()
        {
            StartGarage(coins: 100);
            Buy("Gun");
            // The gun costs 25, so 100 - 25 leaves 75.
            Assert.Equal(75, Save.Instance.Coin);
            Assert.Equal(0, Save.Instance.CarStats[0].GunId);
            Assert.Equal(0, Save.Instance.CarStats[0].RocketId);
            // The rocket's first tier shows the fitted sprite.
            Assert.Same(Garage.StateSprites[0], Garage.Rocket[0].sprite);
        }

        [Fact]
        public void BuyingIsOffAtTheTopTier()
        {
            StartGarage(coins: 1000);
            Buy("Nitro");
            Buy("Nitro");
            Buy("Nitro");
            // Starting from nitro tier 0, the first buy costs 10 and the second 100, so 1000 - 110
            // = 890. The third buy, at the top tier, charges nothing.
            Assert.Equal(890, Save.Instance.Coin);
            Assert.Equal(2, Save.Instance.CarStats[0].NitroId);
            // At the top tier the nitro cost label's parent is hidden.
            Assert.False(Garage.Costs[1].transform.parent.gameObject.activeSelf);

            Run("click", "GaragePanel", "ComponentClick", "Nitro");
            Run("frames", "20");
            // The popup's buy buttons are disabled, so confirming does nothing and does not open
            // the shop.
            Assert.All(Get<ComponentPopup>("ComponentPopup").Buy, b => Assert.False(b.enabled));
            Run("click", "ComponentPopup", "Hide", "true");
            Run("frames", "30");
            Assert.Equal(890, Save.Instance.Coin);
            Assert.False(Shown("ShopPopup"));
        }

        [Fact]
        public void SwhithPastTheLastCarWrapsToTheFirst()
        {
            StartGarage();
            // Moving back from the first car wraps to the last: Map7, whose motor costs 150 ×
            // 100000 = 15 000 000.
            Run("click", "GaragePanel", "Swhith", "-1");
            Assert.Equal("Map7", Garage.LevelImage.sprite.name);
            Assert.Equal("15 000 000", Garage.Costs[0].text);
            // Moving forward from the last car wraps back to the first.
            Run("click", "GaragePanel", "Swhith", "1");
            Assert.Equal("Map5", Garage.LevelImage.sprite.name);
            Assert.Equal("15", Garage.Costs[0].text);
        }

        [Fact]
        public void ReturningAfterAWinOpensTheMap()
        {
            StartGarage();
            // The flag is set before the reload, and the menu reads it while loading.
            CrossSerings.IsWin = true;
            PlayerLoop.LoadScene("Menu");
            Run("frames", "30");
            Assert.True(Shown("MapPanel"));
            Assert.False(Shown("GaragePanel"));
            // The menu clears the flag after reading it, so a later load opens the garage again.
            Assert.False(CrossSerings.IsWin);
        }

        [Fact]
        public void TutorialPointReplaysTheTutorialWithoutAChosenLevel()
        {
            StartGarage();
            Run("click", "MapPanel", "Show");
            Run("frames", "30");
            // The tutorial point clears the chosen level before loading the tutorial.
            Run("click", "TytorMapPoint", "OnClick");
            Assert.Null(CrossSerings.ChosenLevel);
            Run("frames", "130");
            Assert.Equal("Tutor", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void OwnedShopItemsAreGreyedAndNotAskedAgain()
        {
            TestHost.Start("Menu");
            var shop = Get<ShopPopup>("ShopPopup");
            var skus = GoogleBillingManager.Calls.Count;
            // The first click sends "pay_3", but with billing unpaid the doubler stays off.
            Run("click", "ShopPopup", "Buy", "Coins x2");
            Assert.False(Save.Instance.IsX2);
            // The flags mark both items as owned.
            Save.Instance.IsX2 = true;
            Save.Instance.IsAds = false;
            Run("click", "ShopPopup", "Buy", "Coins x2");
            Run("click", "ShopPopup", "Buy", "Remove Ads");
            // Once the items are owned, clicking them sends no further billing request; the only
            // call is the "pay_3" from the first click.
            Assert.Equal("pay_3", GoogleBillingManager.Calls.Skip(skus).Single());
            // Owned items are dimmed to 0.5 and stop taking clicks.
            Assert.All(shop.Groups, g => Assert.Equal(.5f, g.alpha));
            Assert.All(shop.Groups, g => Assert.False(g.blocksRaycasts));
        }
    }
}
