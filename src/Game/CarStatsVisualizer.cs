/*
 * Runs the in-level HUD and decides when a run ends. Awake broadcasts Init and localizes messages.
 * Start reads the car through InitCarStats, which records starting fuel, nitro, start x and finish
 * x, and it arranges the control widgets from the saved tilt setting. Each Update refreshes ammo,
 * nitro, fuel, progress and speed, runs three loss timers (stranded without fuel, upside down in
 * the air, stalled on the ground), shows "out" messages and awards airtime labels. Win and Loose
 * follow one pattern: end the game, send analytics, dim the screen, stop the car, show the panel,
 * update saved progress. The pause methods work through Time.timeScale and the Hider overlay.
 */
using Assets._Scripts.Game.Car;
using Assets._Scripts.Menu;
using DG.Tweening;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Assets._Scripts.All;

namespace Assets._Scripts.Game
{
    class CarStatsVisualizer : MonoBehaviour
    {
        public Slider Way;
        public Slider Gas;
        public Slider Nitro;

        public Image SpeedIndecatior;
        public Image Hider;

        public Text Text;
        public Text Velocity;
        public Text GasText;
        public Text NitroText;
        public Text BulletCount;
        public Text RocketCount;
        public Text EffectText;

        public GameOverPanel OverPanel;
        public PausePanel PausePanel;

        public GameObject RocketBtn;
        public GameObject GunBtn;
        public GameObject NitroBtn;

        public GameObject[] VerticalAxix;

        public Preloader Preloader;

        [HideInInspector]
        public CarComponentsContainer Container;
        [HideInInspector]
        public GameStats GameStats;

        /// <summary>
        /// Seconds left before a loss once fuel and nitro are gone; it only counts down while speed
        /// is under 5 and is never reset.
        /// </summary>
        float _timeToShowLoose = 3;
        /// <summary>
        /// Seconds since each resource ran out. Starting at 4 keeps each message hidden until a Set
        /// method resets it to 0; the message then shows while the value is under 3.
        /// </summary>
        float _gasTime = 4;
        float _gunTime = 4;
        float _rocketTime = 4;
        float _nitroTime = 4;


        /// <summary>
        /// Baselines set by InitCarStats: _startGas and _startNitro divide the current values into
        /// bar fractions, and _endWay is the finish x.
        /// </summary>
        float _startGas;
        float _startNitro;
        float _endWay;
        /// <summary>
        /// One unit past the spawn x, so the stall check ignores the car until it has moved beyond
        /// its start.
        /// </summary>
        float _startPos;

        bool _isGameEnd;

        float _deathTime;
        float _slowTime;
        float _velocity;

        string _tooSlow = "Too Slow";
        string _fuelIsOver = "Fuel is over";
        string _gunIsOver = "Gun is over";
        string _rocketIsOver = "Rocket is over";
        string _nitroIsOver = "Nitro is over";
        float _flyTime;


        public float WayPercent { get; set; }

        private void Awake()
        {
            // Calls Init on every component of this object and its children that has one; Awake
            // runs before Start, so these are set up first.
            BroadcastMessage("Init");

            Hider.raycastTarget = false;
            Hider.color = new Color(0, 0, 0, 0);

            // Each message becomes whatever LocalSettings.GetTest returns for its English text.
            _tooSlow = LocalSettings.GetTest(_tooSlow);
            _fuelIsOver = LocalSettings.GetTest(_fuelIsOver);
            _gunIsOver = LocalSettings.GetTest(_gunIsOver);
            _rocketIsOver = LocalSettings.GetTest(_rocketIsOver);
            _nitroIsOver = LocalSettings.GetTest(_nitroIsOver);
        }

        /// <summary>
        /// DOKill drops earlier tweens on the text so a new effect restarts the fade. The text
        /// stays for 1.6 s, fades over 0.4 s, and its scale pops from 0.8 to 1 over 0.3 s.
        /// </summary>
        public void SetEffectText(string text, Color color)
        {
            EffectText.text = text;
            EffectText.DOKill();
            EffectText.color = color;
            EffectText.DOFade(0, 0.4f).SetDelay(1.6f);
            EffectText.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            EffectText.transform.DOScale(1, 0.3f);
        }

        void Start()
        {
            // InitCarStats fills Container, which the weapon checks below rely on.
            InitCarStats();
            // At least three VerticalAxix entries are required: entry 0 is active with tilt
            // control, entries 1 and 2 without it.
            foreach (var item in VerticalAxix[0].GetComponents<MonoBehaviour>())
            {
                item.enabled = Save.Instance.IsInclination;
            }

            VerticalAxix[0].SetActive(Save.Instance.IsInclination);

            foreach (var item in VerticalAxix[1].GetComponents<MonoBehaviour>())
            {
                item.enabled = !Save.Instance.IsInclination;
            }

            VerticalAxix[1].SetActive(!Save.Instance.IsInclination);

            foreach (var item in VerticalAxix[2].GetComponents<MonoBehaviour>())
            {
                item.enabled = !Save.Instance.IsInclination;
            }

            // With tilt, the gun and rocket buttons take the places of the hidden entries 1 and 2.
            if (Save.Instance.IsInclination)
            {
                GunBtn.transform.position = VerticalAxix[1].transform.position;
                RocketBtn.transform.position = VerticalAxix[2].transform.position;
            }
            VerticalAxix[2].SetActive(!Save.Instance.IsInclination);

            // A disabled weapon's graphics are switched off and stop catching raycasts, so the
            // button is invisible and cannot be tapped while its object stays active.
            if (!Container.CarWrapper.IsRocketEnable)
            {
                foreach (var item in RocketBtn.GetComponentsInChildren<MaskableGraphic>())
                {
                    item.raycastTarget = false;
                    item.enabled = false;
                }
            }

            if (!Container.CarWrapper.IsGunEnable)
            {
                foreach (var item in GunBtn.GetComponentsInChildren<MaskableGraphic>())
                {
                    item.raycastTarget = false;
                    item.enabled = false;
                }
            }

            if (!Container.CarWrapper.IsNitroEnable)
            {
                foreach (var item in NitroBtn.GetComponentsInChildren<MaskableGraphic>())
                {
                    item.raycastTarget = false;
                    item.enabled = false;
                }
            }
        }

        void Update()
        {
            // Counts refresh only on frames the container reports firing.
            if (Container.IsShut)
            {
                SetGun(Container.CarWrapper.Gun.BulletCount);
            }
            if (Container.IsRocketShut)
            {
                SetRocket(Container.CarWrapper.Rocket.BulletCount);
            }
            if (Container.CarWrapper.IsNitroEnable)
            {
                SetNitro(Container.CarWrapper.Nitro.Time);
            }
            // The fuel readout refreshes only while horizontal input is positive.
            if (Container.HhorizontalAxis > 0)
            {
                SetGas(Container.CarWrapper.GasTank.Capacity);
            }

            SetWay(Container.transform.position.x);

            // Loss when fuel is empty and nitro is absent or spent. The timer only runs below
            // speed 5, so 3 s in total under that speed ends the run; faster moments pause it.
            if (Container.CarWrapper.GasTank.Capacity <= 0)
            {
                if (!Container.CarWrapper.IsNitroEnable || Container.CarWrapper.Nitro.Time <= 0) // used nitro
                {
                    if (Container.Rigidbody.velocity.magnitude < 5)
                    {
                        _timeToShowLoose -= Time.deltaTime;
                    }

                    if (_timeToShowLoose <= 0)
                    {
                        Loose();
                    }
                }
            }

            // Loss when airborne with z strictly between 120 and 230 for more than 4 s in a row;
            // any other frame resets the count.
            if (!Container.IsGrounded && Mathf.Abs(Container.transform.eulerAngles.z) > 120 && Mathf.Abs(Container.transform.eulerAngles.z) < 230) // Dedpoint
            {
                _deathTime += Time.deltaTime;

                if (_deathTime > 4)
                {
                    Loose();
                }
            }
            else
            {
                _deathTime = 0;
            }

            // Stall past the start line: "Too Slow" after 3 s grounded under forward speed 1,
            // Loose after 6 s. Otherwise the text clears unless the game has ended, so end
            // messages stay.
            if (Container.IsGrounded && Container.Rigidbody.velocity.x < 1 && _startPos < Container.transform.position.x)
            {
                _slowTime += Time.deltaTime;
                if (_slowTime > 6)
                {
                    Loose();
                }
                else if (_slowTime > 3)
                {
                    Text.text = _tooSlow;
                }
            }
            else
            {
                if(!_isGameEnd)
                    Text.text = string.Empty;

                _slowTime = 0;
            }

            // A full progress bar marks the game ended without calling Win; Exit makes that call.
            if (Way.value >= 1)
            {
                _isGameEnd = true;
            }

            // Later checks overwrite earlier ones, so when several apply the order of priority is
            // nitro, rocket, gun, fuel.
            if (!_isGameEnd)
            {
                if (_gasTime < 3)
                {
                    Text.text = _fuelIsOver;
                }
                if (_gunTime < 3)
                {
                    Text.text = _gunIsOver;
                }
                if (_rocketTime < 3)
                {
                    Text.text = _rocketIsOver;
                }
                if (_nitroTime < 3)
                {
                    Text.text = _nitroIsOver;
                }
            }

            // The previous value lets the code spot the frame the timer crosses 1.5, 2.5 or 4.
            float flyTime = _flyTime;

            // Air time counts only while z is under 70. Each threshold fires one label: going from
            // 2.49 to 2.51 shows "Pilot".
            if (!Container.IsGrounded && Mathf.Abs(Container.transform.eulerAngles.z) < 70)
            {
                _flyTime += Time.deltaTime;
                if (_flyTime > 1.5)
                {
                    if( (flyTime < 1.5f && _flyTime >= 1.5f) || 
                        (flyTime < 2.5f && _flyTime >= 2.5f) || 
                        (flyTime < 4 && _flyTime >= 4))
                    {
                        string text = string.Empty;
                        if (_flyTime < 2.5f)
                        {
                            text = "Flying man";
                        }
                        else if (_flyTime < 4)
                        {
                            text = "Pilot";
                        }
                        else
                        {
                            text = "Superman";
                        }
                        SetEffectText(LocalSettings.GetTest(text), new Color(152 / 255f, 234 / 255f, 1f));
                    }
                }
            }
            else
            {
                _flyTime = 0;
            }

            // A resource that stays empty keeps its timer reset to 0 by its Set method, so its
            // message persists.
            _gasTime += Time.deltaTime;
            _gunTime += Time.deltaTime;
            _rocketTime += Time.deltaTime;
            _nitroTime += Time.deltaTime;

            // Shown speed is floored, then clamped to 0..MaxSpeed.
            Velocity.text = (Mathf.Clamp(Mathf.FloorToInt(Container.Rigidbody.velocity.x), 0, Container.CarWrapper.Motor.MaxSpeed)).ToString();

            // Smoothing moves halfway to the current x velocity each frame; bar height is that
            // value over MaxSpeed, clamped to 0–1.
            _velocity = Mathf.Lerp(_velocity, Container.Rigidbody.velocity.x, 0.5f);

            SpeedIndecatior.transform.localScale = new Vector3(SpeedIndecatior.transform.localScale.x, Mathf.Clamp01(_velocity / Container.CarWrapper.Motor.MaxSpeed), 1);
        }

        void SetGun(int value)
        {
            // Zero or negative restarts the "out" message timer.
            if (value <= 0)
            {
                _gunTime = 0;
            }
            BulletCount.text = value.ToString();
        }

        void SetRocket(int value)
        {
            if (value <= 0)
            {
                _rocketTime = 0;
            }
            RocketCount.text = value.ToString();
        }

        /// <summary>
        /// Negative fuel is shown as 0 and restarts the fuel message. 30 of a starting 40 gives a
        /// bar of 0.75, and the text is rounded up.
        /// </summary>
        public void SetGas(float value)
        {
            if (value < 0)
            {
                _gasTime = 0;
                value = 0;
            }

            Gas.value = Mathf.Clamp01(value / _startGas);
            GasText.text = Mathf.CeilToInt(value).ToString();
        }

        public void SetNitro(float value)
        {
            // The nitro message only shows while the Nitro button is held with nothing left.
            if (value < 0)
            {
                if (CrossPlatformInputManager.GetButton("Nitro"))
                {
                    _nitroTime = 0;
                }
                value = 0;
            }

            Nitro.value = Mathf.Clamp01(value / _startNitro);
            NitroText.text = Mathf.CeilToInt(value).ToString();
        }

        /// <summary>
        /// Progress is x over the finish x, clamped: x 50 with the end at 200 gives 0.25, and a
        /// negative x gives 0.
        /// </summary>
        public void SetWay(float value)
        {
            WayPercent = Mathf.Clamp01(value / _endWay);
            Way.value = WayPercent;
        }

        public void InitCarStats()
        {
            GameStats = FindObjectOfType<GameStats>();
            Container = FindObjectOfType<CarComponentsContainer>();
            // The slow check starts one unit ahead of spawn.
            _startPos = Container.transform.position.x + 1;

            _startGas = Container.CarWrapper.GasTank.Capacity;
            if (Container.CarWrapper.IsGunEnable)
            {
                BulletCount.text = Container.CarWrapper.Gun.BulletCount.ToString();
            }
            if (Container.CarWrapper.IsRocketEnable)
            {
                RocketCount.text = Container.CarWrapper.Rocket.BulletCount.ToString();
            }
            if (Container.CarWrapper.IsNitroEnable)
            {
                _startNitro = Container.CarWrapper.Nitro.Time;
                SetNitro(Container.CarWrapper.Nitro.Time);
            }
            else
            {
                // Without nitro, a divisor of 1 and a value of 0 keep the bar empty and avoid
                // dividing by zero.
                _startNitro = 1;
                SetNitro(0);
            }

            _endWay = GameStats.EndPoint.position.x;

            SetGas(Container.CarWrapper.GasTank.Capacity);
            SetWay(Container.transform.position.x);
        }

        public void Win()
        {
            // Unlike Loose, Win has no early return, so each call repeats the whole ending.
            _isGameEnd = true;

			string mapName = SceneManager.GetActiveScene().name;
			// The 1-based index of this scene in CarStats, or 0 when it is not listed.
			int levelNumber = Save.Instance.CarStats.FindIndex((Save.CarStat stat) => { return stat.LevelName == mapName; }) + 1;

            // For level 2 with only the gun, skills reads "2Motor,2Tires,2GasTank,2Gun,". Progress
            // is WayPercent as a whole percent, truncated.
            Analytics.Send(Analytics.Request.EndSceneInfo, new Analytics.Parametr[]{ 
                new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" },
                new Analytics.Parametr { Key = "levelMap", Value = levelNumber.ToString() },
                new Analytics.Parametr { Key = "status", Value = "winner" },
                new Analytics.Parametr { Key = "skills", Value = levelNumber + "Motor," + levelNumber
                + "Tires," + levelNumber + "GasTank," +( Container.CarWrapper.IsBuffleEnable
                ? levelNumber + "Baffle," : "") + (Container.CarWrapper.IsGunEnable
                ? levelNumber + "Gun," : "") + (Container.CarWrapper.IsNitroEnable
                ? levelNumber + "Nitro," : "") },
                new Analytics.Parametr { Key = "progress", Value = ((int)(WayPercent*100)).ToString() }
            });

            Hider.raycastTarget = true;
            Hider.DOFade(0.7f, 0.3f);

            AudioControll.GameAudioController.Play(GameSounds.ShowWinPanel, false);
            // SendMessage runs StopCar on the car object's components.
            Container.gameObject.SendMessage("StopCar");
            GameStats.BestScore = _endWay;
            OverPanel.Show();

            // Completing the chosen level opens the map point with the next Id, if there is one,
            // and saves; ChosenLevel then becomes the last open point, or null if none is open.
            CrossSerings.IsWin = true;
            if (CrossSerings.ChosenLevel != null)
            {
                CrossSerings.ChosenLevel.IsComplate = true;

                int id = CrossSerings.ChosenLevel.Id;

                if (id + 1 < Save.Instance.MapPointsStats.Count)
                {
                    Save.Instance.MapPointsStats[id + 1].IsOpen = true;
                }

                Save.Instance.SaveProgress();

            }
            CrossSerings.ChosenLevel = Save.Instance.MapPointsStats.LastOrDefault((MapPointStat stat) => { return stat.IsOpen; });
        }


        public void Loose()
        {
            // Loose ends a run at most once, and does nothing when no level is chosen.
            if (_isGameEnd)
                return;
            if (CrossSerings.ChosenLevel == null)
                return;

            _isGameEnd = true;

			string mapName = SceneManager.GetActiveScene().name;
			int levelNumber = Save.Instance.CarStats.FindIndex((Save.CarStat stat) => { return stat.LevelName == mapName; }) + 1;

            Analytics.Send(Analytics.Request.EndSceneInfo, new Analytics.Parametr[]{ 
                new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" },
                new Analytics.Parametr { Key = "levelMap", Value = levelNumber.ToString() },
                new Analytics.Parametr { Key = "status", Value = "game_over" },
                new Analytics.Parametr { Key = "skills", Value = levelNumber + "Motor," + levelNumber
                + "Tires," + levelNumber + "GasTank," +( Container.CarWrapper.IsBuffleEnable
                ? levelNumber + "Baffle," : "") + (Container.CarWrapper.IsGunEnable
                ? levelNumber + "Gun," : "") + (Container.CarWrapper.IsNitroEnable
                ? levelNumber + "Nitro," : "") },
                new Analytics.Parametr { Key = "progress", Value = ((int)(WayPercent*100)).ToString() }
            });

            Hider.raycastTarget = true;
            Hider.DOFade(0.7f, 0.3f);

            AudioControll.GameAudioController.Play(GameSounds.ShowLoosePanel, false);
            Container.gameObject.SendMessage("StopCar");
            // On a loss, the score is the distance actually reached.
            GameStats.BestScore = Container.transform.position.x;
            OverPanel.Show();

            // Last throws when no map point is open.
            CrossSerings.ChosenLevel = Save.Instance.MapPointsStats.Last((MapPointStat stat) => { return stat.IsOpen; });
            Save.Instance.SaveProgress();
        }

        private void LoadEffect()
        {
            Text.DOFade(1, 0.2f);
            Preloader.Show(SceneManager.GetActiveScene().name);
        }

        public void Pause()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);

            // Time stops; SetUpdate(true) puts the fade on unscaled time so it still plays at
            // timeScale 0.
            Time.timeScale = 0;
            Hider.raycastTarget = true;
            Hider.DOFade(0.7f, 0.3f).SetUpdate(true);
        }

        public void Restore()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);

            // Raycast blocking is lifted only after the fade to clear completes.
            Time.timeScale = 1;
            Hider.DOFade(0, 0.3f).OnComplete(() =>
            {
                Hider.raycastTarget = false;
            });
        }

        public void TogglePause()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);

            // True when the game was running, so this call pauses it.
            bool isPause = Time.timeScale > 0;
            Time.timeScale = isPause ? 0 : 1;

            if (isPause)
            {
                PausePanel.Show();

                Hider.raycastTarget = true;
                StartCoroutine(_Hider(true));
            }
            else
            {
                PausePanel.Hide();
                StartCoroutine(_Hider(false, () => { Hider.raycastTarget = false; }));
            }
        }

        /// <summary>
        /// The Lerp factor advances 3.4 per unscaled second, so a full fade takes about 0.3 s even
        /// when paused. The loop stops within 0.1 of the target, then snaps to it; if the alpha
        /// already starts that close, the callback runs at once.
        /// </summary>
        IEnumerator _Hider(bool isShow, Action onComplate = null)
        {
            float targetA = isShow ? 0.7f : 0;
            float startA = Hider.color.a;
            float time = 0;

            while (Math.Abs(Hider.color.a - targetA) > 0.1f)
            {
                Hider.color = new Color(0, 0, 0, Mathf.Lerp(startA, targetA, time));
                time += Time.unscaledDeltaTime * 3.4f;
                yield return null;
            }
            Hider.color = new Color(0, 0, 0, targetA);

            if (onComplate != null)
            {
                onComplate();
            }
        }

        public void LoadMenu()
        {
            GoogleAdMobManager.GetInstance().BannerHide();

            // The counter cycles 3, 2, 1 and then back to 3.
            Core.GetInstance().ads_counter--;
            if (Core.GetInstance().ads_counter == 0)
            {
                Core.GetInstance().ads_counter = 3;
            }

            Preloader.Show("Menu");
        }

        /// <summary>
        /// This handler and the next only play the button sound.
        /// </summary>
        public void FacebookBtn_Click()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);
        }

        public void TwitterBtn_Click()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);
        }

        public void ShareBtn_Click()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);
            Core.GetInstance().SocialShare_btn();
        }

        public void SoundBtn_Click()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);
            // The sound and music handlers only flip the flags on Save.Instance.
            Save.Instance.IsSound = !Save.Instance.IsSound;
        }

        public void MusicBtn_Click()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);
            Save.Instance.IsMusic = !Save.Instance.IsMusic;
        }

        public void RestartBtn_Click()
        {
            AudioControll.MenuAudioController.Play(MenuSounds.Button);
            // Fades the text in and reloads the current scene through Preloader.
            LoadEffect();
        }
    }
}
