using System;
using System.Linq;
using Assets._Scripts;
using Assets._Scripts.All;
using Assets._Scripts.Game;
using Assets._Scripts.Game.Car;
using Assets._Scripts.Game.Car.Bullets;
using Assets._Scripts.Game.Hedges;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The level jobs L1–L8, run in the example host's level scene (layout Game/Levels/Level.json,
    /// end point at x 300), and the coin, best-score and win/loss rules they rest on.
    /// </summary>
    public class LevelTests
    {
        private static CarComponentsContainer Car => Object.FindObjectOfType<CarComponentsContainer>();

        private static CarStatsVisualizer Hud => Object.FindObjectOfType<CarStatsVisualizer>();

        /// <summary>
        /// Starts the menu on a fresh save (it seeds the map points), lets parts change the
        /// level's saved upgrades, then loads the level as GaragePanel.Play does.
        /// </summary>
        private static void Level(string scene, Action<Save.CarStat> parts = null)
        {
            TestHost.Start();
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            foreach (var button in new[] { "Nitro", "Shut", "Rocket" })
            {
                CrossPlatformInputManager.SetButtonUp(button);
            }
            var index = Save.Instance.CarStats.FindIndex(s => s.LevelName == scene);
            if (index >= 0)
            {
                parts?.Invoke(Save.Instance.CarStats[index]);
                CrossSerings.ChosenLevel = Save.Instance.MapPointsStats[index];
            }
            PlayerLoop.LoadScene(scene);
        }

        /// <summary>Past Enter's 2 s hold, with the throttle held.</summary>
        private static void Go()
        {
            PlayerLoop.Frames(121);
            TestHost.Run("axis", "Horizontal", "1");
        }

        /// <summary>Runs frames until the car passes x (or the frames run out), watching each one.</summary>
        private static void DriveTo(float x, Action watch = null, int frames = 4000)
        {
            for (int i = 0; i < frames && Car.transform.position.x < x; i++)
            {
                PlayerLoop.Frame();
                watch?.Invoke();
            }
            Assert.True(Car.transform.position.x >= x, "the car stopped at " + Car.transform.position.x);
        }

        private static void Until(Func<bool> done, int frames = 4000)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                PlayerLoop.Frame();
            }
            Assert.True(done());
        }

        /// <summary>
        /// Lets the car creep at 1.5, throttle off, until a hit takes 30% (the aliens' deceleration)
        /// or more off its speed in one frame; then drives on.
        /// </summary>
        private static void CreepUntilHit()
        {
            TestHost.Run("axis", "Horizontal", "0");
            Car.Rigidbody.velocity = new Vector2(1.5f, 0);
            var hit = false;
            for (int i = 0; i < 200 && !hit; i++)
            {
                var speed = Car.Rigidbody.velocity.x;
                PlayerLoop.Frame();
                hit = speed > 0 && Car.Rigidbody.velocity.x <= 0.7f * speed;
            }
            Assert.True(hit);
            TestHost.Run("axis", "Horizontal", "1");
        }

        private static bool Shown(UiPanel panel) => panel.PanelTransform.gameObject.activeSelf;

        private static T[] Placed<T>(string name) where T : HedgesBehaviour
        {
            return Object.FindObjectOfType<HedgesPlacer>().InUseObjects.Where(h => h.Stats.Name == name).OfType<T>().ToArray();
        }

        [Fact]
        public void L1_LevelStartAppliesSavedPartsFillsTheHudAndHoldsTheCarTwoSeconds()
        {
            Level("Map5", s =>
            {
                s.MotorId = 1;
                s.GunId = 0;
                s.RocketId = 0;
            });
            var car = Car;
            Assert.Equal("Car3", car.CarWrapper.Car.Name);
            Assert.Equal(1, car.CarWrapper.Car.MotorId);
            Assert.Equal(car.CarWrapper.Tires.Mass, car.Wheeles[1].GetComponent<Rigidbody2D>().mass);
            Assert.Equal(car.Wheeles[1].transform.localPosition.x, car.GetComponents<WheelJoint2D>()[1].anchor.x);

            TestHost.Run("axis", "Horizontal", "1");
            PlayerLoop.Frames(60);
            var hud = Hud;
            Assert.Equal("20", hud.BulletCount.text);
            Assert.Equal("3", hud.RocketCount.text);
            Assert.Equal("0", hud.NitroText.text);
            Assert.False(hud.NitroBtn.GetComponent<UnityEngine.UI.Image>().enabled);
            // Tilt steering is on by default: its control shows and the gun takes the up slot.
            Assert.True(hud.VerticalAxix[0].activeSelf);
            Assert.False(hud.VerticalAxix[1].activeSelf || hud.VerticalAxix[2].activeSelf);
            Assert.Equal(hud.VerticalAxix[1].transform.position, hud.GunBtn.transform.position);
            // Enter holds the car with the camera and its wall off for 2 s, however hard it pushes.
            var follow = Object.FindObjectOfType<CameraFollow>();
            var wall = Object.FindObjectOfType<Enter>().Colider.GetComponent<Collider2D>();
            Assert.True(car.transform.position.x < 1);
            Assert.False(follow.enabled || wall.enabled);

            PlayerLoop.Frames(90);
            Assert.True(follow.enabled && wall.enabled);
            Assert.True(car.Rigidbody.velocity.x > 5);
            Assert.Equal(car.transform.position.x, Camera.main.transform.position.x, 3);

            // A scene with no saved level gets every top tier. With tilt off, the on-screen axis
            // controls show and the tilt control hides.
            Save.Instance.IsInclination = false;
            PlayerLoop.LoadScene("Tutor");
            Assert.Equal(Car.CarWrapper.Car.Motors.Length - 1, Car.CarWrapper.Car.MotorId);
            Assert.True(Car.CarWrapper.IsNitroEnable && Car.CarWrapper.IsRocketEnable);
            PlayerLoop.Frame();
            Assert.False(Hud.VerticalAxix[0].activeSelf);
            Assert.True(Hud.VerticalAxix[1].activeSelf && Hud.VerticalAxix[2].activeSelf);
        }

        [Fact]
        public void L2_DrivingReachesMaxSpeedBurnsFuelBoostsWithNitroTiltsAndScrolls()
        {
            Level("Tutor");
            Go();
            PlayerLoop.Frames(60);
            var car = Car;
            var hud = Hud;
            var max = car.CarWrapper.Motor.MaxSpeed;
            Assert.InRange(car.Rigidbody.velocity.x, max - 0.5f, max + 1);
            Assert.Equal(((int) max).ToString(), hud.Velocity.text);
            Assert.True(car.IsGrounded);
            // However long it stays on the ground, the body keeps a tenth of its angular drag.
            Assert.Equal(0.005f, car.Rigidbody.angularDrag, 5);
            Assert.InRange(car.CarWrapper.GasTank.Capacity, 49.2f, 49.4f);
            Assert.Equal("50", hud.GasText.text);
            Assert.True(hud.Gas.value < 1 && hud.Way.value > 0.03f);
            Assert.True(car.MoveSource.pitch > 1.9f);
            Assert.True(Program.Find("Near0").transform.localPosition.x < 0);

            // Past the first block, nitro pushes the car beyond the motor's top speed.
            DriveTo(40);
            TestHost.Run("press", "Nitro");
            var fastest = 0f;
            for (int i = 0; i < 60; i++)
            {
                PlayerLoop.Frame();
                fastest = Mathf.Max(fastest, car.Rigidbody.velocity.x);
            }
            Assert.True(fastest > max + 3);
            Assert.InRange(car.CarWrapper.Nitro.Time, 2.9f, 3.1f);
            Assert.InRange(hud.Nitro.value, 0.7f, 0.8f);

            // Nitro spent and throttle let go: the hint arrow comes up after half a second.
            PlayerLoop.Frames(190);
            TestHost.Run("release", "Nitro");
            TestHost.Run("axis", "Horizontal", "0");
            PlayerLoop.Frames(40);
            Assert.True(Object.FindObjectOfType<GameGasNitroArrow>().Arrow1.activeSelf);

            TestHost.Run("axis", "Vertical", "1");
            PlayerLoop.Frames(30);
            Assert.InRange(car.transform.eulerAngles.z, 300, 359);
            // The first strip, left behind the camera after some 70 m, wrapped ahead of it.
            Assert.True(Program.Find("Near0").transform.localPosition.x > 0);
        }

        [Fact]
        public void L3_ObstaclesArePlacedBlockByBlockCrashedOrExplodedScoredAndParked()
        {
            Level("Map5");
            PlayerLoop.Frame();
            var boxes = Placed<HedgesBehaviour>("Box");
            Assert.Equal(3, boxes.Length);
            Assert.Empty(Placed<HedgesBehaviour>("Barrel"));
            Assert.Equal(new Vector3(20, 0.5f), boxes[0].transform.position);

            // The front box is too strong to break: crept into, it slows the car, and held against
            // the car it is destroyed after 1 s.
            boxes[0].Stats.Hp = 1000;
            Go();
            DriveTo(17);
            CreepUntilHit();
            PlayerLoop.Frames(50);
            Assert.True(boxes[0].Stats.Hp > 0);
            PlayerLoop.Frames(20);
            Assert.True(boxes[0].Stats.Hp <= 0);
            DriveTo(30);
            Assert.All(boxes, b => Assert.True(b.Stats.Hp <= 0 && !b.GetComponent<Renderer>().enabled));
            Assert.Equal(30, GameStats.Instance.AdditiveScore);

            // The barrel explodes on contact (20); its blast (force 5) takes 5 of its neighbour's
            // 10 hp before the car gets there and breaks it (10).
            var barrel = Placed<HedgesBehaviour>("Barrel").Single();
            var neighbour = Placed<HedgesBehaviour>("Box").Single(b => b.transform.position.x > 30);
            float? blasted = null;
            var speed = 0f;
            DriveTo(40, () =>
            {
                speed = barrel.Stats.Hp > 0 ? Car.Rigidbody.velocity.magnitude : speed;
                blasted = blasted ?? (barrel.Stats.Hp <= 0 ? neighbour.Stats.Hp : (float?) null);
            });
            Assert.Equal(5, blasted);
            // The car's hit deals its speed at the hit, before the hit slows it.
            Assert.Equal(5 - speed, barrel.Stats.Hp, 2);
            Assert.Equal(60, GameStats.Instance.AdditiveScore);

            // Left a frustum width behind the camera, the first block goes back to the pool.
            DriveTo(48);
            Assert.All(boxes, b => Assert.Equal(new Vector3(-40, 700), b.transform.position));
            Assert.DoesNotContain(boxes[0], Object.FindObjectOfType<HedgesPlacer>().InUseObjects);
        }

        [Fact]
        public void L4_GunAndRocketFireReloadCountDownAndRunOut()
        {
            Level("Map5", s =>
            {
                s.GunId = 0;
                s.RocketId = 0;
            });
            Go();
            // Brought to rest within range of the first block.
            DriveTo(12.5f);
            TestHost.Run("axis", "Horizontal", "0");
            Car.Rigidbody.velocity = Vector2.zero;
            var boxes = Placed<HedgesBehaviour>("Box");
            TestHost.Run("press", "Shut");
            PlayerLoop.Frames(2);
            Assert.Equal("19", Hud.BulletCount.text);
            Assert.Equal(1, boxes.Count(b => b.Stats.Hp <= 0));
            PlayerLoop.Frames(20);
            Assert.Equal("19", Hud.BulletCount.text);
            PlayerLoop.Frames(15);
            Assert.Equal("18", Hud.BulletCount.text);
            TestHost.Run("release", "Shut");

            TestHost.Run("press", "Rocket");
            PlayerLoop.Frames(2);
            TestHost.Run("release", "Rocket");
            Assert.Equal("2", Hud.RocketCount.text);
            Until(() => boxes.All(b => b.Stats.Hp <= 0), 40);
            Assert.Equal(30, GameStats.Instance.AdditiveScore);

            Car.CarWrapper.Gun.BulletCount = 1;
            TestHost.Run("press", "Shut");
            PlayerLoop.Frames(40);
            Assert.Equal("0", Hud.BulletCount.text);
            Assert.Equal("Gun is over", Hud.Text.text);

            // Past the 2 s reload the last rocket goes too; its message comes after the gun's.
            Car.CarWrapper.Rocket.BulletCount = 1;
            TestHost.Run("press", "Rocket");
            PlayerLoop.Frames(60);
            Assert.Equal("0", Hud.RocketCount.text);
            Assert.Equal("Rocket is over", Hud.Text.text);
        }

        /// <summary>
        /// Shots the gun hands out count as in use, so pausing the gun holds them: a paused trail
        /// neither hits nor runs out, and ends once restored.
        /// </summary>
        [Fact]
        public void APausedGunHoldsItsShotsUntilRestored()
        {
            Level("Map5");
            PlayerLoop.Frame();
            var input = Car.GetComponent<CarInputControll>();
            var gun = new CarGun(Object.Instantiate(input.BulletPrefab), Object.Instantiate(input.BulletPrefab));
            var strict = gun.GetFreeObject();
            var aimed = gun.GetFreeObject();
            var hits = 0;
            var ended = 0;
            strict.OnComplate += b => ended++;
            gun.Pause();
            strict.ShutStrict(input.ShutPosition, 25, h => hits++);
            aimed.Shut(input.ShutPosition, Placed<HedgesBehaviour>("Box")[0].transform, () => ended++);
            PlayerLoop.Frames(30);
            Assert.Equal(0, hits);
            Assert.Equal(0, ended);

            gun.Restore();
            PlayerLoop.Frames(30);
            Assert.True(hits > 0);
            Assert.Equal(2, ended);
        }

        [Fact]
        public void L5_AliensWalkAttackFlyAtTheCarSlowItFireAndAreSmashedIntoKillsAndSpray()
        {
            Level("Map5", s =>
            {
                s.GunId = 0;
                s.RocketId = 0;
            });
            Go();
            Alien walker = null;
            Until(() => (walker = Placed<Alien>("Enemy1").FirstOrDefault(a => a.IsMove)) != null);
            // Dropped onto the ground it takes nothing: only the car or an attack harms an alien,
            // and either kills it at once, whatever its hp.
            walker.transform.position += Vector3.up;
            DriveTo(46);
            Assert.Equal(walker.Speed, walker.GetComponent<Rigidbody2D>().velocity.x, 3);
            Assert.Equal(1, walker.Stats.Hp);
            walker.Stats.Hp = 1000;
            DriveTo(55);
            Assert.Equal(1, GameStats.Instance.KillCount);
            var head = walker.AlienParts[0].Root;
            Assert.Null(head.parent);
            Assert.True(head.GetComponent<SpriteRenderer>().enabled);

            var attacker = Placed<AlienAttacker>("Enemy2").Single();
            DriveTo(62);
            Assert.Equal("Attack", attacker.Animator.stateName);
            Assert.Equal(0, attacker.GetComponent<Rigidbody2D>().velocity.x);
            attacker.Stats.Hp = 1000;
            TestHost.Run("press", "Shut");
            PlayerLoop.Frames(2);
            TestHost.Run("release", "Shut");
            Assert.True(attacker.Stats.Hp <= 0);

            // The drone that reaches the car hits it. Its body and blast are off, so no contact or
            // push slows the car in its place.
            var kamikaze = Placed<DroidKamikaze>("Dron1").Single();
            kamikaze.GetComponent<Collider2D>().isTrigger = true;
            kamikaze.Force = 0;
            var startY = kamikaze.transform.position.y;
            DriveTo(72);
            Assert.True(kamikaze.transform.position.y < startY);
            CreepUntilHit();
            Assert.False(kamikaze.GetComponent<Renderer>().enabled);

            var slowest = float.MaxValue;
            DriveTo(100, () =>
            {
                if (Car.transform.position.x > 93)
                {
                    slowest = Mathf.Min(slowest, Car.Rigidbody.velocity.x);
                }
            });
            Assert.True(slowest < Car.CarWrapper.Motor.MaxSpeed * 0.8f);

            // Creeping into the robot's range, the car is hit by a rocket of its volley.
            var robot = Placed<RobotGunner>("Robot1").Single();
            CreepUntilHit();
            Assert.Contains(robot.Bullets, b => b.GetComponent<SpriteRenderer>().enabled);

            // Aliens smashed in quick succession set off the splatter.
            var splash = false;
            DriveTo(160, () => splash |= Object.FindObjectOfType<Spray>().GetComponentsInChildren<UnityEngine.UI.Image>()
                .Any(i => i.name.StartsWith("Splash") && i.color.a > 0));
            Assert.True(GameStats.Instance.KillCount >= 8);
            Assert.True(splash);
        }

        [Fact]
        public void L6_FuelOutEndsTheRunWithTheGameOverPanelAndSavesTheCoins()
        {
            Level("Map5");
            PlayerPrefs.SetFloat("Map5", 0.9f);
            GooglePlayManager.Calls.Clear();
            Go();
            // Fuel for 2.5 s of throttle: the tank runs dry between the first block and the barrel.
            Car.CarWrapper.GasTank.Capacity = 2.5f;
            var hud = Hud;
            Until(() => Shown(hud.OverPanel));
            var car = Car;
            var panel = hud.OverPanel;
            Assert.True(car.CarWrapper.GasTank.Capacity <= 0);
            Assert.Equal("0", hud.GasText.text);
            Assert.Equal("Game over", panel.Heder.text);
            Assert.Equal("0", panel.KillValue.text);
            Assert.Equal("30", panel.ScoreValue.text);
            // 31 m at 3 coins a metre (EndPoint 300 / LevelCost 100) and 30 points at 0.5, times
            // Map5's gold coefficient 0.1: (93 + 15) * 0.1 = 10.
            Assert.InRange(car.transform.position.x, 30, 31.6f);
            Assert.Equal("10", panel.CoinValue.text);
            Assert.Equal(10, Save.Instance.Coin);
            Assert.Equal(10, JsonUtility.FromJson<Save>(TestHost.SaveFile()).coin);
            Assert.Equal("10%", panel.WaySlider.CurrentPrigressPercent.text);
            Assert.Equal("90%", panel.WaySlider.LastProgressPercent.text);
            Assert.Equal(0.9f, PlayerPrefs.GetFloat("Map5"));
            Assert.Contains(GooglePlayManager.Calls, c => c.Contains("SubmitScore(leaderboard_best_scores, 30,"));
            Assert.Same(Save.Instance.MapPointsStats[0], CrossSerings.ChosenLevel);
        }

        /// <summary>Upside down in the air for over 4 s, or crawling below speed 1 for over 6 s, ends the run.</summary>
        [Fact]
        public void L6_UpsideDownForFourSecondsOrCrawlingForSixEndsTheRun()
        {
            Level("Map5");
            PlayerLoop.Frame();
            // On its roof the wheels' rays find no ground, so the car counts as in the air.
            Car.transform.rotation = Quaternion.Euler(0, 0, 180);
            var hud = Hud;
            PlayerLoop.Frames(230);
            Assert.False(Shown(hud.OverPanel));
            PlayerLoop.Frames(20);
            Assert.True(Shown(hud.OverPanel));

            // Stopped on the ground: "Too Slow" after 3 s, the end after 6 s.
            Level("Map5");
            Go();
            DriveTo(10);
            TestHost.Run("axis", "Horizontal", "0");
            Car.Rigidbody.velocity = Vector2.zero;
            hud = Hud;
            PlayerLoop.Frames(170);
            Assert.Equal("", hud.Text.text);
            PlayerLoop.Frames(20);
            Assert.Equal("Too Slow", hud.Text.text);
            PlayerLoop.Frames(160);
            Assert.False(Shown(hud.OverPanel));
            PlayerLoop.Frames(20);
            Assert.True(Shown(hud.OverPanel));
        }

        [Fact]
        public void L7_PastTheEndPointExitDrivesTheCarOffAndWinsOpeningTheNextMap()
        {
            Level("Map5", s => s.GasTankId = 3);
            Go();
            var hud = Hud;
            DriveTo(LevelScene.End + 1);
            Until(() => Shown(hud.OverPanel), 600);
            Assert.True(Car.transform.position.x >= Object.FindObjectOfType<Exit>().transform.position.x + 3);
            Assert.Equal("Win", hud.OverPanel.Heder.text);
            Assert.True(Save.Instance.MapPointsStats[0].IsComplate);
            Assert.True(Save.Instance.MapPointsStats[1].IsOpen);
            Assert.Same(Save.Instance.MapPointsStats[1], CrossSerings.ChosenLevel);
            Assert.True(CrossSerings.IsWin);
            Assert.Equal(LevelScene.End, PlayerPrefs.GetFloat(Save.BestScorePrefix + "Map5"));
            Assert.True(JsonUtility.FromJson<Save>(TestHost.SaveFile()).MapPointsStats[1].IsOpen);
        }

        [Fact]
        public void L8_PauseStopsTimeTogglesSoundAndMusicRestartsAndGoesBackToTheMenu()
        {
            Level("Map5");
            Go();
            DriveTo(30);
            var hud = Hud;
            TestHost.Run("click", "HUD", "TogglePause");
            var x = Car.transform.position.x;
            PlayerLoop.Frames(30);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(x, Car.transform.position.x);
            Assert.True(Shown(hud.PausePanel));
            Assert.Equal(string.Format("{0:F1}%", hud.WayPercent * 100), hud.PausePanel.WayValue.text);
            Assert.Equal("30", hud.PausePanel.ScoreValue.text);

            TestHost.Run("click", "HUD", "SoundBtn_Click");
            TestHost.Run("click", "HUD", "MusicBtn_Click");
            Assert.Same(hud.PausePanel.StatSprites[1], hud.PausePanel.SoundState.sprite);
            Assert.Same(hud.PausePanel.StatSprites[3], hud.PausePanel.MusicState.sprite);
            var saved = JsonUtility.FromJson<Save>(TestHost.SaveFile());
            Assert.False(saved.isSound || saved.isMusic);

            TestHost.Run("click", "HUD", "TogglePause");
            PlayerLoop.Frames(30);
            Assert.Equal(1, Time.timeScale);
            Assert.False(Shown(hud.PausePanel));
            Assert.True(Car.transform.position.x > x);

            TestHost.Run("click", "HUD", "RestartBtn_Click");
            PlayerLoop.Frames(125);
            Assert.Equal("Map5", SceneManager.GetActiveScene().name);
            Assert.NotSame(hud, Hud);
            Assert.True(Car.transform.position.x < 1);

            // The third return to the menu since the last advert counts down to 0 and wraps to 3.
            Core.GetInstance().ads_counter = 1;
            TestHost.Run("click", "HUD", "LoadMenu");
            Assert.Equal(3, Core.GetInstance().ads_counter);
            Assert.False(GoogleAdMobManager.GetInstance().IsBannerShown);
            PlayerLoop.Frames(125);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CoinsAreDistanceAndScoreTimesTheGoldCoefficientDoubledWithX2()
        {
            Level("Map5");
            Save.Instance.IsX2 = true;
            PlayerLoop.Frame();
            var stats = GameStats.Instance;
            stats.AdditiveScore = 100;
            // Map5's gold coefficient is 0.1; EndPoint 300 / LevelCost 100 = 3 coins a metre.
            Assert.Equal(3, stats.CoinPerMeter);
            Assert.Equal(65, stats.GetCoins(200));
            Car.transform.position = new Vector3(200, 0.8f);
            Hud.Loose();
            Assert.Equal("65", Hud.OverPanel.CoinValue.text);
            Assert.Equal("+65", Hud.OverPanel.X2Coin.text);
            Assert.Equal(130, Save.Instance.Coin);

            // A scene with no saved level pays a flat 10.
            PlayerLoop.LoadScene("Tutor");
            Assert.Equal(10, GameStats.Instance.GetCoins(200));
        }

        [Fact]
        public void TheBestScoreIsKept()
        {
            Level("Map5");
            PlayerPrefs.SetFloat(Save.BestScorePrefix + "Map5", 250);
            PlayerLoop.Frame();
            Car.transform.position = new Vector3(100, 0.8f);
            Hud.Loose();
            Assert.Equal(250, GameStats.Instance.BestScore);
            Assert.Equal(250, PlayerPrefs.GetFloat(Save.BestScorePrefix + "Map5"));
            GameStats.Instance.BestScore = 280;
            Assert.Equal(280, PlayerPrefs.GetFloat(Save.BestScorePrefix + "Map5"));
        }

        [Fact]
        public void AWinOnTheLastMapOpensNothingMore()
        {
            Level("Map7");
            PlayerLoop.Frame();
            Hud.Win();
            Assert.True(Save.Instance.MapPointsStats[6].IsComplate);
            Assert.Equal(1, Save.Instance.MapPointsStats.Count(p => p.IsOpen));
        }

        [Fact]
        public void ALossAfterAWinIsIgnoredAndATutorialLossToo()
        {
            Level("Map5");
            PlayerLoop.Frame();
            Car.transform.position = new Vector3(LevelScene.End + 1, 0.8f);
            Hud.Win();
            var coins = Save.Instance.Coin;
            Hud.Loose();
            Assert.Equal("Win", Hud.OverPanel.Heder.text);
            Assert.Equal(coins, Save.Instance.Coin);
            Assert.Same(Save.Instance.MapPointsStats[1], CrossSerings.ChosenLevel);

            Level("Tutor");
            PlayerLoop.Frame();
            Hud.Loose();
            Assert.False(Shown(Hud.OverPanel));
        }
    }
}
