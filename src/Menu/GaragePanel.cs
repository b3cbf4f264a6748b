/*
 * Runs a car garage screen for the chosen level: it shows that level's car, draws a row of level
 * pips for each upgradeable component, shows the next upgrade's price, and lets the player buy
 * upgrades with coins held by the shared Save singleton. Init scales every car's component prices
 * by a per-car gold coefficient, then either hides the panel or calls InitView, which loads the
 * chosen level's save record and moves to its car through Swhith and ChangeSkin. Each component Id
 * property redraws its pips and writes the level into both the save record and the car model
 * before saving, so every purchase goes through those setters. SetCostState recomputes prices,
 * affordability badges and dimming whenever the coin count changes or a car is shown.
 */
using System;
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;
using Assets._Scripts.DataModel;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets._Scripts.Menu
{
    class GaragePanel : UiPanel
    {
        /// <summary>
        /// Pip images for each component row, one per upgrade level; the Id setters and
        /// SetCarComponents paint them with StateSprites.
        /// </summary>
        public Image[] Motor;
        public Image[] Tires;
        public Image[] Nitro;
        public Image[] Gun;
        public Image[] Rocket;
        public Image[] Baffle;
        public Image[] GasTank;

        /// <summary>
        /// Affordability badges, indexed 0 Motor, 1 Nitro, 2 Tires, 3 Gun, 4 Baffle, 5 GasTank;
        /// Costs and Groups use the same order.
        /// </summary>
        public Image[] CostStats;
        public Text[] Costs;
        /// <summary>
        /// ChangeSkin slides the first three groups and the last three to opposite sides depending
        /// on whether the level is open. SetCostState sets a group to half alpha when its next
        /// upgrade costs more than the coins held.
        /// </summary>
        public CanvasGroup[] Groups;
        public Image LevelImage;
        /// <summary>
        /// Serializable so arrays of it can be filled in the inspector; ChangeSkin picks the entry
        /// whose name equals the level's LevelName.
        /// </summary>
        [Serializable]
        internal class MapImage
        {
            public string name;
            public Sprite Sprite;
        }

        public MapImage[] MapImages;

        /// <summary>
        /// ChangeSkin fades PlayBtn and Lock in opposite directions: an open level shows the play
        /// buttons and hides the locks, a closed level does the reverse.
        /// </summary>
        public Image[] PlayBtn;
        public Image[] Lock;

        /// <summary>
        /// Indexed by the id chosen in ComponentClick: 0 Motor, 1 Tires, 2 Nitro, 3 Gun, 4 Baffle,
        /// 5 GasTank. This order differs from the CostStats order.
        /// </summary>
        public Sprite[] ComponentImages;
        /// <summary>
        /// Index 0 marks a level already reached, index 1 a level not yet reached.
        /// </summary>
        public Sprite[] StateSprites;


        public Text CoinText;
        public ComponentPopup ComponentPopup;
        public CarWrapper[] Wrappers;
        public ShopPopup ShopPopup;
        public Preloader Preloader;
        public GameObject X2Coin;

        /// <summary>
        /// Save record for the level currently shown. The Id properties read it and write into it,
        /// so it must be assigned before any of them is used.
        /// </summary>
        private Save.CarStat _carStat;

        /// <summary>
        /// Setting fills pips 0 through value with StateSprites[0] and the rest with
        /// StateSprites[1], then stores the level and saves. Example: value 2 with five pips paints
        /// pips 0 to 2 as reached and 3 to 4 as not reached. The pip count limits only the drawing,
        /// not the stored value. The other Id properties follow the same pattern.
        /// </summary>
        public int MotorId
        {
            get { return _carStat.MotorId; }
            set
            {
                var i = 0;
                for (i = 0; i < value + 1 && i < Motor.Length; i++)
                {
                    Motor[i].sprite = StateSprites[0];
                }

                // This loop continues from the index where the first loop stopped, so each pip is
                // painted exactly once.
                for (; i < Motor.Length; i++)
                {
                    Motor[i].sprite = StateSprites[1];
                }
                // _carWrapper must already be assigned, as IninCarStats does before it sets these
                // properties. The chained assignment keeps the save record and the car model at
                // the same level.
                _carStat.MotorId = _carWrapper.Car.MotorId = value;
                // Each change is saved at once, so a purchase or a restored level is persisted
                // without a separate save step.
                Save.Instance.SaveProgress();
            }
        }

        public int TiresId
        {
            get { return _carStat.TiresId; }
            set
            {
                var i = 0;
                for (i = 0; i < value + 1 && i < Tires.Length; i++)
                {
                    Tires[i].sprite = StateSprites[0];
                }

                for (; i < Tires.Length; i++)
                {
                    Tires[i].sprite = StateSprites[1];
                }
                _carStat.TiresId = _carWrapper.Car.TiresId = value;
                Save.Instance.SaveProgress();
            }
        }

        public int NitroId
        {
            get { return _carStat.NitroId; }
            set
            {
                var i = 0;
                for (i = 0; i < value + 1 && i < Nitro.Length; i++)
                {
                    Nitro[i].sprite = StateSprites[0];
                }

                for (; i < Nitro.Length; i++)
                {
                    Nitro[i].sprite = StateSprites[1];
                }
                _carStat.NitroId = _carWrapper.Car.NitroId = value;
                Save.Instance.SaveProgress();
            }
        }

        public int GunId
        {
            get { return _carStat.GunId; }
            set
            {
                var i = 0;
                for (i = 0; i < value + 1 && i < Gun.Length; i++)
                {
                    Gun[i].sprite = StateSprites[0];
                }

                for (; i < Gun.Length; i++)
                {
                    Gun[i].sprite = StateSprites[1];
                }
                _carStat.GunId = _carWrapper.Car.GunId = value;
                Save.Instance.SaveProgress();
            }
        }
        /// <summary>
        /// Within this class RocketId is raised only alongside a Gun purchase, and ComponentClick
        /// has no Rocket case.
        /// </summary>
        public int RocketId
        {
            get { return _carStat.RocketId; }
            set
            {
                var i = 0;
                for (i = 0; i < value + 1 && i < Rocket.Length; i++)
                {
                    Rocket[i].sprite = StateSprites[0];
                }

                for (; i < Rocket.Length; i++)
                {
                    Rocket[i].sprite = StateSprites[1];
                }
                _carStat.RocketId = _carWrapper.Car.RocketId = value;
                Save.Instance.SaveProgress();
            }
        }

        public int BaffleId
        {
            get { return _carStat.BaffleId; }
            set
            {
                var i = 0;
                for (i = 0; i < value + 1 && i < Baffle.Length; i++)
                {
                    Baffle[i].sprite = StateSprites[0];
                }

                for (; i < Baffle.Length; i++)
                {
                    Baffle[i].sprite = StateSprites[1];
                }
                _carStat.BaffleId = _carWrapper.Car.BaffleId = value;
                Save.Instance.SaveProgress();
            }
        }

        public int GasTankId
        {
            get { return _carStat.GasTankId; }
            set
            {
                var i = 0;
                for (i = 0; i < value + 1 && i < GasTank.Length; i++)
                {
                    GasTank[i].sprite = StateSprites[0];
                }

                for (; i < GasTank.Length; i++)
                {
                    GasTank[i].sprite = StateSprites[1];
                }
                _carStat.GasTankId = _carWrapper.Car.GasTankId = value;
                Save.Instance.SaveProgress();
            }
        }




        /// <summary>
        /// Texts shown in the component popup. Unity serializes these public fields, so values
        /// stored in the scene take precedence over these initializers.
        /// </summary>
        public string MotorDescription = "Accelerate faster and improve fuel efficiency.";
        public string TiresDescription = "This improve tire traction. Driving uphill becomes easier.";
        public string NitroDescription = "This helps to really speed up. It's great for passing through tough level sections.";
        public string GunDescription = "This is a powerful weapon. It destroys aliens end obstacles.";
        public string BaffleDescription = "It is useful in fighting your way through aliens and obstacles.";
        public string GasTankDescription = "Increased tank volume lets you drive further.";


        /// <summary>
        /// Prices are scaled before the base class initializes. The lock overlays are cleared
        /// before the code decides whether to show the panel.
        /// </summary>
        public override void Init()
        {
            foreach (var wrapper in Wrappers)
            {
                // First throws if no save record has this car's name, so every wrapper's car needs
                // a matching CarStats entry.
                var Cof = Save.Instance.CarStats.First(s => s.CarName == wrapper.Car.Name).GoldCoefficient;
                print(wrapper.Car.Name + "  " + Cof);


                // Multiplies each element's Cost in place; SetCost describes the rounding.
                SetCost(Cof, wrapper.Car.Buffers);
                SetCost(Cof, wrapper.Car.GasTanks);
                SetCost(Cof, wrapper.Car.Guns);
                SetCost(Cof, wrapper.Car.Motors);
                SetCost(Cof, wrapper.Car.Nitros);
                SetCost(Cof, wrapper.Car.Tireses);

             }
            GraphicTag = "Untagged";
            base.Init();
            // Collects the graphics tagged "Car" under the panel so they can be hidden separately
            // when the panel starts closed.
            _carsGraphics = GetGraphicsWidthTag(PanelTransform, "Car");
            
            foreach (var t in Lock)
            {
                // DOKill(true) completes any running fade first, so that fade cannot later
                // overwrite the transparent color set below.
                t.DOKill(true);
                t.raycastTarget = false;
                t.color = new Color(1,1,1,0);
                
            }

            // Copies each map point's open flag into the car record at index stat.Id, so map point
            // ids must be valid indexes into CarStats.
            foreach (var stat in Save.Instance.MapPointsStats)
            {
                Save.Instance.CarStats[stat.Id].IsOpen = stat.IsOpen;
            }
            Save.Instance.SaveProgress();

            
           

            // With no chosen level, or after a win, the panel starts fully transparent,
            // unclickable and inactive. Otherwise the game clock is set back to normal speed and
            // the chosen level's car is shown.
            if (CrossSerings.ChosenLevel == null || CrossSerings.IsWin)
            {
                SetAlpha(0, AllGraphic);
                SetRaycastTarget(false, AllGraphic);
                SetAlpha(0, _carsGraphics);
                PanelTransform.gameObject.SetActive(false);
            }
            else
            {
                Time.timeScale = 1f;
                InitView();
            }
            
        }

        /// <summary>
        /// Shows the double-coin marker while the save reports that double coins are active.
        /// </summary>
        private void OnX2CoinValueChange(bool value)
        {
            X2Coin.SetActive(value);

        }


        /// <summary>
        /// The cast to int truncates: cost 99 with coefficient 0.5 becomes 49, and cost 100 with
        /// coefficient 1.5 becomes 150. The new values are written back into the car's element
        /// arrays.
        /// </summary>
        private void SetCost(float cof, Element[] elements)
        {
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i].Cost = (int) (elements[i].Cost * cof);
            }

        }
        /// <summary>
        /// Subscribes to the save's coin and double-coin events and calls both handlers once
        /// straight away, so the display matches the current values without waiting for a change.
        /// </summary>
        void OnEnable ()
        {
            Save.Instance.OnCoinCountChange += OnCoinCountChange;
            Save.Instance.OnX2CoinChange += OnX2CoinValueChange;

            OnCoinCountChange(Save.Instance.Coin);
            OnX2CoinValueChange(Save.Instance.IsX2);

        }
        void OnDisable ()
        {
            // Removing both handlers stops the save events from updating this panel while it is
            // disabled.
            Save.Instance.OnCoinCountChange -= OnCoinCountChange;
            Save.Instance.OnX2CoinChange -= OnX2CoinValueChange;

        }
        void OnDestro()
        {
            
        }

        /// <summary>
        /// A change in coins can make an upgrade affordable or unaffordable, so the price view is
        /// recomputed as well.
        /// </summary>
        void OnCoinCountChange(int coin)
        {
            CoinText.text = Feature.CostFormater2(coin);

            SetCostState();
        }

        /// <summary>
        /// InitView reads CrossSerings.ChosenLevel, so that level must be set before Show is
        /// called.
        /// </summary>
        public override void Show()
        {
            base.Show();
            InitView();
        }

        /// <summary>
        /// Returns without doing anything until a car wrapper exists, because the coin handler can
        /// run before any car has been chosen.
        /// </summary>
        private void SetCostState()
        {

            if (_carWrapper == null)
                return;

            // A badge shows only when a next level exists and its cost is no more than the current
            // coins. Example: MotorId 1 with four motors, Motors[2].Cost 300 and 250 coins leaves
            // the motor badge hidden.
            CostStats[0].gameObject.SetActive(_carWrapper.Car.MotorId + 1 < _carWrapper.Car.Motors.Length && _carWrapper.Car.Motors[_carWrapper.Car.MotorId + 1].Cost <= Save.Instance.Coin);
            CostStats[2].gameObject.SetActive(_carWrapper.Car.TiresId + 1 < _carWrapper.Car.Tireses.Length && _carWrapper.Car.Tireses[_carWrapper.Car.TiresId + 1].Cost <= Save.Instance.Coin);
            CostStats[1].gameObject.SetActive(_carWrapper.Car.NitroId + 1 < _carWrapper.Car.Nitros.Length && _carWrapper.Car.Nitros[_carWrapper.Car.NitroId + 1].Cost <= Save.Instance.Coin);
            CostStats[3].gameObject.SetActive(_carWrapper.Car.GunId + 1 < _carWrapper.Car.Guns.Length && _carWrapper.Car.Guns[_carWrapper.Car.GunId + 1].Cost <= Save.Instance.Coin);
            CostStats[4].gameObject.SetActive(_carWrapper.Car.BaffleId + 1 < _carWrapper.Car.Buffers.Length && _carWrapper.Car.Buffers[_carWrapper.Car.BaffleId + 1].Cost <= Save.Instance.Coin);
            CostStats[5].gameObject.SetActive(_carWrapper.Car.GasTankId + 1 < _carWrapper.Car.GasTanks.Length && _carWrapper.Car.GasTanks[_carWrapper.Car.GasTankId + 1].Cost <= Save.Instance.Coin);
            // The tutor arrow appears the first time the motor badge is visible. The PlayerPrefs
            // flag is set at that moment, so later refreshes never turn the arrow on again, while
            // any refresh with the motor badge hidden turns it off.
            if (CostStats[0].gameObject.activeSelf)
            {
                if(PlayerPrefs.GetInt("GunTutorEnabled", 0) == 0)
                {
                    PlayerPrefs.SetInt("GunTutorEnabled", 1);
                    TutorGunArrow.SetActive(true);
                }
            }
            else
            {
                TutorGunArrow.SetActive(false);
            }

            // The price label is hidden entirely for a component that is already at its last
            // level.
            Costs[0].transform.parent.gameObject.SetActive(_carWrapper.Car.MotorId + 1 < _carWrapper.Car.Motors.Length);
            Costs[2].transform.parent.gameObject.SetActive(_carWrapper.Car.TiresId+1 < _carWrapper.Car.Tireses.Length);
            Costs[1].transform.parent.gameObject.SetActive(_carWrapper.Car.NitroId+1 < _carWrapper.Car.Nitros.Length);
            Costs[3].transform.parent.gameObject.SetActive(_carWrapper.Car.GunId+1 < _carWrapper.Car.Guns.Length);
            Costs[4].transform.parent.gameObject.SetActive(_carWrapper.Car.BaffleId + 1 < _carWrapper.Car.Buffers.Length);
            Costs[5].transform.parent.gameObject.SetActive(_carWrapper.Car.GasTankId + 1 < _carWrapper.Car.GasTanks.Length);

            // Each price text is written only when a next level exists, so index +1 always stays
            // inside the array.
            if (_carWrapper.Car.MotorId+1 < _carWrapper.Car.Motors.Length)
                Costs[0].text = Feature.CostFormater2(_carWrapper.Car.Motors[_carWrapper.Car.MotorId + 1].Cost);

            if (_carWrapper.Car.TiresId + 1 < _carWrapper.Car.Tireses.Length)
                Costs[2].text = Feature.CostFormater2(_carWrapper.Car.Tireses[_carWrapper.Car.TiresId + 1].Cost);

            if (_carWrapper.Car.NitroId + 1 < _carWrapper.Car.Nitros.Length)
                Costs[1].text = Feature.CostFormater2(_carWrapper.Car.Nitros[_carWrapper.Car.NitroId + 1].Cost);

            if (_carWrapper.Car.GunId + 1 < _carWrapper.Car.Guns.Length)
                Costs[3].text = Feature.CostFormater2(_carWrapper.Car.Guns[_carWrapper.Car.GunId + 1].Cost);

            if (_carWrapper.Car.BaffleId + 1 < _carWrapper.Car.Buffers.Length)
                Costs[4].text = Feature.CostFormater2(_carWrapper.Car.Buffers[_carWrapper.Car.BaffleId + 1].Cost);

            if (_carWrapper.Car.GasTankId + 1 < _carWrapper.Car.GasTanks.Length)
                Costs[5].text = Feature.CostFormater2(_carWrapper.Car.GasTanks[_carWrapper.Car.GasTankId + 1].Cost);




            // A group is set to half alpha only when a next level exists and costs more than the
            // coins held. Maxed or affordable groups stay fully opaque.
            Groups[0].alpha = _carWrapper.Car.MotorId + 1 < _carWrapper.Car.Motors.Length && _carWrapper.Car.Motors[_carWrapper.Car.MotorId+1].Cost > Save.Instance.Coin ? .5f : 1;
            Groups[2].alpha = _carWrapper.Car.TiresId + 1 < _carWrapper.Car.Tireses.Length &&  _carWrapper.Car.Tireses[_carWrapper.Car.TiresId+1].Cost > Save.Instance.Coin ? .5f : 1;
            Groups[1].alpha = _carWrapper.Car.NitroId + 1 < _carWrapper.Car.Nitros.Length && _carWrapper.Car.Nitros[_carWrapper.Car.NitroId+1].Cost > Save.Instance.Coin ? .5f : 1;
            Groups[3].alpha = _carWrapper.Car.GunId + 1 < _carWrapper.Car.Guns.Length && _carWrapper.Car.Guns[_carWrapper.Car.GunId+1].Cost > Save.Instance.Coin ? .5f : 1;
            Groups[4].alpha = _carWrapper.Car.BaffleId + 1 < _carWrapper.Car.Buffers.Length && _carWrapper.Car.Buffers[_carWrapper.Car.BaffleId + 1].Cost > Save.Instance.Coin ? .5f : 1;
            Groups[5].alpha = _carWrapper.Car.GasTankId + 1 < _carWrapper.Car.GasTanks.Length && _carWrapper.Car.GasTanks[_carWrapper.Car.GasTankId + 1].Cost > Save.Instance.Coin ? .5f : 1;
        }

        /// <summary>
        /// Loads the chosen level's save record before IninCarStats reads it, starts from car 0,
        /// then switches by the chosen level's id so the view ends on that level.
        /// </summary>
        private void InitView()
        {

            _carStat = Save.Instance.CarStats[CrossSerings.ChosenLevel.Id];
            // _id is reset to 0 because Swhith treats its argument as an offset from _id, so with
            // _id 0 the offset equals the target index. Example: chosen id 3 gives ChangeSkin(3,
            // 0), and a direction of 0 makes the new car enter from x 20.
            _id = 0;
            IninCarStats();

            Swhith(CrossSerings.ChosenLevel.Id);



            // Plays the panel's show animation on the "Car" graphics and passes the car
            // components' SetView as its callback.
            ShowAction.Play(PanelTransform,_uiCarComponents.SetView, "Car");

            // For a closed level this overrides the lock fade that ChangeSkin just started:
            // DOKill(true) completes that fade, and the locks are then made invisible and
            // unclickable.
            foreach (var t in Lock)
            {
                t.DOKill(true);
                t.raycastTarget = false;
                t.color = new Color(1, 1, 1, 0);

            }

        }

        /// <summary>
        /// Resolves the wrapper for _id and then re-applies each stored level through the setters,
        /// so the pips and the car model match _carStat. The wrapper has to be set first because
        /// the setters write into it. Because each setter saves, this writes the save seven times.
        /// </summary>
        private void IninCarStats()
        {
            _carWrapper = GetWrapper(_id);
            _uiCarComponents = _carWrapper.GetComponent<UiCarComponents>();
            MotorId = _carStat.MotorId;
            TiresId = _carStat.TiresId;
            NitroId = _carStat.NitroId;
            GunId = _carStat.GunId;
            RocketId = _carStat.RocketId;
            BaffleId = _carStat.BaffleId;
            GasTankId = _carStat.GasTankId;
            _uiCarComponents.SetView();
            SetCostState();
        }

        /// <summary>
        /// Puts the current car at x 20 at once instead of animating it, then runs the hide
        /// animation for the "Car" graphics.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            var wrapper =GetWrapper(_id);
            var pos = wrapper.transform.position;
            wrapper.transform.position = new Vector3(20,pos.y);

            HideAction.Play(PanelTransform, null, "Car");
        }


        /// <summary>
        /// Purchase helper in which get returns the current level; it buys level get()+1 if that
        /// level exists and is affordable. The cost is taken after set, so elements[get()] is then
        /// the level just bought. Example: level 1, elements[2].Cost 300 and 500 coins leave level
        /// 2 and 200 coins. Short of coins it opens the shop, and at the last level it does
        /// nothing.
        /// </summary>
        void OnBuy(Action<int> set, Func<int> get, Element[] elements)
        {
            if (get.Invoke() + 1 < elements.Length)
            {
                if (Save.Instance.Coin >= elements[get.Invoke() + 1].Cost)
                {
                    ComponentPopup.AddPoint();

                    set.Invoke(get.Invoke() + 1);
                    Save.Instance.Coin -= elements[get.Invoke()].Cost;
                    MenuAudioController.Play(MenuSounds.BuyButton, true);
                }
                else
                {
                    MenuAudioController.Play(MenuSounds.Button, true);
                    ShopPopup.Show();

                    
                }
            }
        }

        /// <summary>
        /// Opens the component popup for the named part. If the part has a next level, the popup
        /// shows that level's element and receives a buy action. At the last level it shows the
        /// wrapper's installed element, with buying disabled and no purchase action. componentName
        /// must match one of the six cases, because element otherwise stays null and is
        /// dereferenced at the end.
        /// </summary>
        public void ComponentClick(string componentName)
        {
            MenuAudioController.Play(MenuSounds.Button, true);
            Element element = null;

            Action action = null;
            int currentLevel = 0;
            int maxLevel = 0;
            int id = 0;
            // Buying is enabled first so that a popup left disabled by a maxed part is reset; the
            // maxed cases disable it again below.
            ComponentPopup.EnableBuy(true);
            string description = String.Empty;

            switch (componentName)
            {
                case "Motor":
                    currentLevel = MotorId;
                    maxLevel = _carWrapper.Car.Motors.Length;
                    id = 0;
                    description = MotorDescription;
                    if (_carWrapper.Car.MotorId + 1 >= _carWrapper.Car.Motors.Length)
                    {
                        element = _carWrapper.Motor;
                        ComponentPopup.DisableBuy(true);
                    }
                    else
                    {
                        element = _carWrapper.Car.Motors[_carWrapper.Car.MotorId + 1];
                        // The action runs on each later buy press, so it re-reads the live levels
                        // and coins rather than values fixed when the popup opened. Repeated
                        // presses buy successive levels.
                        action = () =>
                        {
                            if (_carWrapper.Car.MotorId + 1 < _carWrapper.Car.Motors.Length)
                            {
                                if (Save.Instance.Coin >= _carWrapper.Car.Motors[MotorId + 1].Cost)
                                {
                                    
                                    ComponentPopup.AddPoint();
                                    // Reports the skill as the car's 1-based index followed by the
                                    // component name, for example "2Motor" for the second car.
                                    Analytics.Send(Analytics.Request.ImprovingSkill, new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" }, new Analytics.Parametr { Key = "skill", Value = (_id+1) + componentName });
                                    MenuAudioController.Play(MenuSounds.OnMotorUpdate, false);

                                    // The level is raised before the cost is taken, so
                                    // Motors[MotorId] is the motor just bought. Example: MotorId
                                    // 1, Motors[2].Cost 300 and 500 coins give MotorId 2 and 200
                                    // coins, and the popup then shows Motors[3].Cost if a fourth
                                    // motor exists.
                                    MotorId++;

                                    _carWrapper.GetComponent<Animator>().Play("Update2", 0, 0f);
                                    Save.Instance.Coin -= _carWrapper.Car.Motors[MotorId].Cost;
                                    
                                    // After the final level the popup's buy button is disabled;
                                    // otherwise the popup shows the next price.
                                    if (_carWrapper.Car.MotorId + 1 >= _carWrapper.Car.Motors.Length)
                                    {
                                        ComponentPopup.DisableBuy(false);
                                    }
                                    else
                                    {
                                        ComponentPopup.SetCost(_carWrapper.Car.Motors[MotorId + 1].Cost);
                                    }
                                }
                                else
                                {
                                    // When coins fall short, the shop opens instead of buying.
                                    ShopPopup.Show();
                                }
                            }
                        };
                    }
                    
                    break;
                case "Tires":
                    description = TiresDescription;

                    currentLevel = TiresId;
                    maxLevel = _carWrapper.Car.Tireses.Length;
                    id = 1;
                    if (_carWrapper.Car.TiresId + 1 >= _carWrapper.Car.Tireses.Length)
                    {
                        element = _carWrapper.Tires;
                        ComponentPopup.DisableBuy(true);
                    }
                    else
                    {
                        element = _carWrapper.Car.Tireses[_carWrapper.Car.TiresId + 1];
                        action = () =>
                        {

                            if (_carWrapper.Car.TiresId + 1 < _carWrapper.Car.Tireses.Length)
                            {

                                if (Save.Instance.Coin >= _carWrapper.Car.Tireses[TiresId + 1].Cost)
                                {
                                    ComponentPopup.AddPoint();
                                    Analytics.Send(Analytics.Request.ImprovingSkill, new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" }, new Analytics.Parametr { Key = "skill", Value = (_id + 1) + componentName });
                                    MenuAudioController.Play(MenuSounds.OnTiresUpdate, false);

                                    TiresId++;

                                    _carWrapper.GetComponent<Animator>().Play("Update2", 0, 0f);
                                    Save.Instance.Coin -= _carWrapper.Car.Tireses[TiresId].Cost;
                                    if (_carWrapper.Car.TiresId + 1 >= _carWrapper.Car.Tireses.Length)
                                    {
                                        ComponentPopup.DisableBuy(false);
                                    }
                                    else
                                    {
                                        ComponentPopup.SetCost(_carWrapper.Car.Tireses[TiresId + 1].Cost);
                                    }

                                }
                                else
                                {
                                    ShopPopup.Show();
                                }
                            }

                        };
                    }
                    break;
                case "Nitro":
                    description = NitroDescription;

                    currentLevel = NitroId;
                    maxLevel = _carWrapper.Car.Nitros.Length;
                    id = 2;
                    if (_carWrapper.Car.NitroId + 1 >= _carWrapper.Car.Nitros.Length)
                    {
                        element = _carWrapper.Nitro;
                        ComponentPopup.DisableBuy(true);
                    }
                    else
                    {
                        element = _carWrapper.Car.Nitros[_carWrapper.Car.NitroId + 1];
                        action = () =>
                        {
                            if (_carWrapper.Car.NitroId + 1 < _carWrapper.Car.Nitros.Length)
                            {

                                if (Save.Instance.Coin >= _carWrapper.Car.Nitros[NitroId + 1].Cost)
                                {
                                    Analytics.Send(Analytics.Request.ImprovingSkill, new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" }, new Analytics.Parametr { Key = "skill", Value = (_id + 1) + componentName });
                                    ComponentPopup.AddPoint();
                                    MenuAudioController.Play(MenuSounds.OnNitroUpdate, false);

                                    NitroId++;

                                    _carWrapper.GetComponent<Animator>().Play("Update2", 0, 0f);
                                    Save.Instance.Coin -= _carWrapper.Car.Nitros[NitroId].Cost;
                                    if (_carWrapper.Car.NitroId+1 >= _carWrapper.Car.Nitros.Length)
                                    {
                                        ComponentPopup.DisableBuy(false);

                                    }
                                    else
                                    {
                                        ComponentPopup.SetCost(_carWrapper.Car.Nitros[NitroId + 1].Cost);
                                    }

                                }
                                else
                                {
                                    ShopPopup.Show();
                                }
                            }
                        };
                    }
                    break;
                case "Gun":
                    description = GunDescription;

                    currentLevel = GunId;
                    maxLevel = _carWrapper.Car.Guns.Length;
                    id = 3;
                    if (_carWrapper.Car.GunId + 1 >= _carWrapper.Car.Guns.Length)
                    {
                        element = _carWrapper.Gun;
                        ComponentPopup.DisableBuy(true);

                    }
                    else
                    {
                        element = _carWrapper.Car.Guns[_carWrapper.Car.GunId + 1];
                        action = () =>
                        {
                            if (_carWrapper.Car.GunId + 1 < _carWrapper.Car.Guns.Length)
                            {

                                if (Save.Instance.Coin >= _carWrapper.Car.Guns[GunId + 1].Cost)
                                {

                                    Analytics.Send(Analytics.Request.ImprovingSkill, new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" }, new Analytics.Parametr { Key = "skill", Value = (_id + 1) + componentName });
                                    ComponentPopup.AddPoint();
                                    MenuAudioController.Play(MenuSounds.OnGunUpdate, false);

                                    GunId++;

                                    // Gun, Baffle and GasTank play the "Update" animation state,
                                    // while Motor, Tires and Nitro play "Update2".
                                    _carWrapper.GetComponent<Animator>().Play("Update", 0, 0f);
                                    Save.Instance.Coin -= _carWrapper.Car.Guns[GunId].Cost;
                                    if (_carWrapper.Car.GunId + 1 >= _carWrapper.Car.Guns.Length)
                                    {
                                        ComponentPopup.DisableBuy(false);

                                    }
                                    else
                                    {
                                        ComponentPopup.SetCost(_carWrapper.Car.Guns[GunId + 1].Cost);
                                    }


                                    // Each gun purchase also raises the rocket level by one, with
                                    // no separate cost, while rockets still have levels left.
                                    if (_carWrapper.Car.RocketId + 1 < _carWrapper.Car.Rockets.Length)
                                        RocketId++;
                                }
                                else
                                {
                                    ShopPopup.Show();
                                }

                            }
                        };
                    }
                    break;
                case "Baffle":
                    description = BaffleDescription;

                    currentLevel = BaffleId;
                    maxLevel = _carWrapper.Car.Buffers.Length;
                    id = 4;

                    if (_carWrapper.Car.BaffleId + 1 >= _carWrapper.Car.Buffers.Length)
                    {
                        element = _carWrapper.Buffer;
                        ComponentPopup.DisableBuy(true);

                    }
                    else
                    {
                        element = _carWrapper.Car.Buffers[_carWrapper.Car.BaffleId + 1];
                        action = () =>
                        {
                            if (_carWrapper.Car.BaffleId + 1 < _carWrapper.Car.Buffers.Length)
                            {

                                if (Save.Instance.Coin >= _carWrapper.Car.Buffers[BaffleId + 1].Cost)
                                {
                                    Analytics.Send(Analytics.Request.ImprovingSkill, new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" }, new Analytics.Parametr { Key = "skill", Value = (_id + 1) + componentName });
                                    ComponentPopup.AddPoint();
                                    MenuAudioController.Play(MenuSounds.OnBaffleUpdate, false);

                                    BaffleId++;

                                    _carWrapper.GetComponent<Animator>().Play("Update", 0, 0f);
                                    Save.Instance.Coin -= _carWrapper.Car.Buffers[BaffleId].Cost;
                                    if (_carWrapper.Car.BaffleId + 1 >= _carWrapper.Car.Buffers.Length)
                                    {
                                        ComponentPopup.DisableBuy(false);
                                    }
                                    else
                                    {
                                        ComponentPopup.SetCost(_carWrapper.Car.Buffers[BaffleId + 1].Cost);
                                    }




                                }
                                else
                                {
                                    ShopPopup.Show();
                                }

                            }
                        };
                    }
                    break;
                case "GasTank":
                    description = GasTankDescription;

                    currentLevel = GasTankId;
                    maxLevel = _carWrapper.Car.GasTanks.Length;
                    id = 5;

                    if (_carWrapper.Car.GasTankId + 1 >= _carWrapper.Car.GasTanks.Length)
                    {
                        element = _carWrapper.GasTank;
                        ComponentPopup.DisableBuy(true);
                    }
                    else
                    {
                        element = _carWrapper.Car.GasTanks[_carWrapper.Car.GasTankId + 1];
                        action = () =>
                        {


                            if (_carWrapper.Car.GasTankId + 1 < _carWrapper.Car.GasTanks.Length)
                            {
                                if (Save.Instance.Coin >= _carWrapper.Car.GasTanks[GasTankId + 1].Cost)
                                {
                                    Analytics.Send(Analytics.Request.ImprovingSkill, new Analytics.Parametr { Key = "playerId", Value = "PlayerIdValue" }, new Analytics.Parametr { Key = "skill", Value = (_id + 1) + componentName });
                                    ComponentPopup.AddPoint();
                                    MenuAudioController.Play(MenuSounds.OnGasTankUpdate, false);

                                    GasTankId++;

                                    _carWrapper.GetComponent<Animator>().Play("Update", 0, 0f);
                                    Save.Instance.Coin -= _carWrapper.Car.GasTanks[GasTankId].Cost;

                                    if (_carWrapper.Car.GasTankId + 1 >= _carWrapper.Car.GasTanks.Length)
                                    {
                                        ComponentPopup.DisableBuy(false);
                                    }
                                    else
                                    {
                                        ComponentPopup.SetCost(_carWrapper.Car.GasTanks[GasTankId + 1].Cost);
                                    }

                                }
                                else
                                {
                                    ShopPopup.Show();
                                }
                            }
                        };
                    }
                    break;


            }

            // Combining a delegate with a null action yields just SetView, so a maxed part's popup
            // still gets it. For a buyable part, SetView runs after the purchase logic on each
            // press.
            action += _uiCarComponents.SetView;


            // Overwrites the element's Name with the component name before the popup shows it.
            element.Name = componentName;
            ComponentPopup.Show(element, description, ComponentImages[id], currentLevel, maxLevel, action);
        }

        /// <summary>
        /// Redraws every component row except Rocket for the current car: pips are painted by
        /// level, and pips beyond the car's number of levels are hidden.
        /// </summary>
        private void SetCarComponents()
        {
            Action<Image[], int, int> setLevel = (Image[] stats, int id, int updateCount) =>
            {
                var i = 0;
                for (i = 0; i < id && i < stats.Length; i++)
                {
                    stats[i].sprite = StateSprites[0];
                }

                for (; i < stats.Length; i++)
                {
                    stats[i].sprite = StateSprites[1];
                }

                // Example: six pips, four motors and MotorId 1 give pips 0 and 1 reached, 2 and 3
                // not reached, and 4 and 5 hidden.
                for (i = 0; i < stats.Length; i++)
                {
                    stats[i].enabled = (i < updateCount);
                }


            };
            setLevel(Motor, MotorId+1, _carWrapper.Car.Motors.Length);
            setLevel(Tires, TiresId+1, _carWrapper.Car.Tireses.Length);
            setLevel(Nitro, NitroId+1, _carWrapper.Car.Nitros.Length);
            setLevel(Gun, GunId+1, _carWrapper.Car.Guns.Length);
            setLevel(Baffle, BaffleId+1, _carWrapper.Car.Buffers.Length);
            setLevel(GasTank, GasTankId+1, _carWrapper.Car.GasTanks.Length);



        }

        /// <summary>
        /// Saves, records the shown level as the chosen level, and asks the preloader for that
        /// level's LevelName. A map point whose Id equals _id must exist, because Find returns null
        /// otherwise and reading .Id would throw.
        /// </summary>
        public void Play()
        {
            MenuAudioController.Play(MenuSounds.PlayButton, true);
            Save.Instance.SaveProgress();
            CrossSerings.ChosenLevel = Save.Instance.MapPointsStats.Find(stat => stat.Id == _id);
            Preloader.Show(Save.Instance.CarStats[CrossSerings.ChosenLevel.Id].LevelName);
        }

        public void Swhith(int offset)
        {
            MenuAudioController.Play(MenuSounds.Button, true);
            // Only offsets of exactly 1 or -1 count as a direction. Larger jumps, such as the
            // first jump from InitView, use 0, which animates the same way as offset 1.
            var  dir = Mathf.Abs(offset) == 1 ? offset : 0;
            // Out-of-range targets wrap to the opposite end instead of using modulo: going past
            // the end selects index 0, and going below zero selects the last index. Example: with
            // four records, _id 3 and offset 1 give index 0, and _id 0 and offset -1 give index 3.
            if (_id + offset >= Save.Instance.CarStats.Count)
            {
                ChangeSkin(0, dir);
            }
            else if (_id + offset < 0)
            {
                ChangeSkin(Save.Instance.CarStats.Count - 1, dir);
            }
            else
            {
                ChangeSkin(_id + offset, dir);

            }

            // Runs after ChangeSkin so the pips show the newly selected car.
            SetCarComponents();
        }

        /// <summary>
        /// Index of the shown level into Save.Instance.CarStats and MapPointsStats.
        /// </summary>
        private int _id;
        private CarWrapper _carWrapper;
        private UiCarComponents _uiCarComponents;
        private MaskableGraphic[] _carsGraphics;
    
        /// <summary>
        /// Tutorial arrow that SetCostState switches on and off.
        /// </summary>
        public GameObject TutorGunArrow;


        /// <summary>
        /// Maps a level index to its car by name; First throws if no wrapper holds a car with that
        /// name.
        /// </summary>
        private CarWrapper GetWrapper(int levelId)
        {
            var name = Save.Instance.CarStats[levelId].CarName;
            return Wrappers.First(wrapper => wrapper.Car.Name == name);
        }


        /// <summary>
        /// Slides the old car out and the new one in, switches the level picture and the save
        /// record, and animates the UI to match whether the level is open. A negative offset sends
        /// the old car to x 20 and brings the new one from x -20. Zero or a positive offset sends
        /// the old car to x -20, parks it at x 20 when done, and brings the new one from x 20.
        /// </summary>
        void ChangeSkin(int id, int offset)
        {
            // First throws when no MapImage name matches the level's LevelName.
            LevelImage.sprite = MapImages.First(im => im.name == Save.Instance.CarStats[id].LevelName).Sprite;
            var old = GetWrapper(_id);
            var isR = offset < 0;
            var pos = new Vector3(20 * (isR ? 1 : -1), old.transform.position.y);
            // When its exit finishes, the old car is parked at x 20, the same position Hide uses.
            old.transform.DOMove(pos, .5f).OnComplete(
                () => { old.transform.position = new Vector3(20, old.transform.position.y); });

            _id = id;

            var wrapper = GetWrapper(_id);

            _carStat = Save.Instance.CarStats[_id];


            // MapPointsStats is indexed by _id here, so its order must match that of CarStats.
            var mapPointStat = Save.Instance.MapPointsStats[_id];

            if (mapPointStat.IsOpen)
            {
                // For an open level, each group moves to its own side, keeping its distance from
                // the centre: the first three to positive x and the rest to negative x. Example:
                // group 0 at x -150 moves to 150. A group already on its side is skipped.
                for (int i = 0; i < Groups.Length; i++)
                {
                    var group = (RectTransform)Groups[i].transform;
                    group.DOKill(true);
                    var j = i >= 3 ? -1 : 1;
                    if (j < 0 && group.anchoredPosition.x < 0 || j > 0 && group.anchoredPosition.x > 0)
                    {
                        continue;
                    }
                    group.DOAnchorPosX(j * Mathf.Abs(group.anchoredPosition.x), .3f);

                }
                // DOKill(true) completes any running fade before the new one starts, and clearing
                // raycastTarget stops the fading locks from catching clicks.
                foreach (var t in Lock)
                {
                    t.DOKill(true);
                    t.raycastTarget = false;
                    t.DOFade(0, .2f);
                }
                foreach (var t in PlayBtn)
                {
                    t.DOKill(true);
                    t.raycastTarget = true;
                    t.DOFade(1, .2f);
                }

            }
            else
            {
                // For a closed level the sides are swapped: the first three groups go to negative
                // x and the rest to positive x.
                for (int i = 0; i < Groups.Length; i++)
                {
                    var group = (RectTransform)Groups[i].transform;
                    group.DOKill(true);
                    var j = i < 3 ? -1 : 1;
                    if (j < 0 && group.anchoredPosition.x < 0 || j > 0 && group.anchoredPosition.x > 0)
                    {
                        continue;
                    }
                    group.DOAnchorPosX(j * Mathf.Abs(group.anchoredPosition.x), .3f);

                }
                foreach (var t in Lock)
                {
                    t.DOKill(true);
                    t.raycastTarget = true;
                    t.DOFade(1, .2f);
                }

                foreach (var t in PlayBtn)
                {
                    t.DOKill(true);
                    t.raycastTarget = false;
                    t.DOFade(0, .2f);
                }
            }
            
            // The new car is placed at x 20 or -20, on the side opposite the old car's exit, and
            // slides to x 0 over half a second.
            pos = new Vector3(20 * (isR ? -1 : 1), wrapper.transform.position.y);
            wrapper.transform.position = pos;
            wrapper.transform.DOMove(new Vector3(0, wrapper.transform.position.y), .5f);
            // Refreshes pips and prices for the new car. _id and _carStat have already been
            // updated, and IninCarStats depends on both.
            IninCarStats();
        }
    }
}
