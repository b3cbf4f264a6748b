/*
 * Builds the menu scene in code: a camera, a Canvas holding every panel and popup, and the menu
 * audio, music and leaderboard objects. Build first creates the panel objects in their sibling
 * order, then fills them in dependency order: Preloader and the two popups before GaragePanel, and
 * GaragePanel before MapPanel, because each later panel keeps references to the earlier results.
 * Each panel's content goes under the View child made by View. The root objects start inactive and
 * are switched on together at the end.
 */
using System;
using System.Linq;
using Assets._Scripts;
using Assets._Scripts.All;
using Assets._Scripts.AudioControll;
using Assets._Scripts.Menu;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The menu scene as the editor holds it. Each panel's script sits on an always-active object
    /// named after the panel (so `click GaragePanel Swhith 1` reaches it while hidden, as a button
    /// elsewhere would), and its PanelTransform is the child "View" that Show and Hide toggle.
    /// Car graphics are tagged "Car" and the component popup's "Popup", as the panels filter them.
    /// The main menu's Play button calls MapPanel.Show and MainPanel.Hide.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // Go with no parent makes an inactive root. It waits for the loop at the end of Build.
            var camera = Go("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            Add<Camera>(camera);

            // The Canvas root is inactive as well, so nothing under it wakes until the whole panel
            // tree exists.
            var canvas = Ui("Canvas", null);
            Add<Initor>(canvas);
            var t = canvas.transform;
            // Sibling order is the Init order: the map seeds a fresh save before the garage reads it.
            var main = Ui("MainPanel", t);
            var map = Ui("MapPanel", t);
            var garage = Ui("GaragePanel", t);
            var component = Ui("ComponentPopup", t);
            var shop = Ui("ShopPopup", t);
            var settings = Ui("SettingsPopup", t);
            var info = Ui("InfoPopup", t);
            var loader = Ui("Preloader", t);
            // The Preloader object is last among the siblings, but its component is built first
            // because the garage and the map both take it.
            var preloader = BuildPreloader(loader);
            var garagePanel = BuildGarage(garage, BuildComponentPopup(component), BuildShop(shop), preloader);
            BuildMap(map, garagePanel, preloader);
            BuildMain(main);
            BuildSettings(settings);
            // InfoPopup holds only one text under its View.
            Add<InfoPopup>(info, p => Txt("InfoText", View(p), "Hold gas to drive, tilt to keep the wheels down, upgrade in the garage."));

            var audio = Go("AudioSettingsMenu");
            Add<AudioSettingsMenu>(audio, a => a.SoundVizuals = Enum.GetNames(typeof(MenuSounds))
                .Select(n => new SoundVizual { name = n, Clip = new AudioClip(n, 0.5f) }).ToList());
            var music = Go("BgMusic");
            var source = Add<AudioSource>(music, s =>
            {
                // The music clip loops. BgMusic gets this same AudioSource, on its own BgMusic
                // object.
                s.clip = new AudioClip("MenuMusic", 120);
                s.loop = true;
            });
            Add<BgMusic>(music, b => b.AudioSource = source);
            var leaderboard = Go("GoogleLiderboardManager");
            Add<GoogleLiderboardManager>(leaderboard);

            // The Canvas is switched on last, after the camera, audio settings, music and
            // leaderboard manager are active.
            foreach (var root in new[] { camera, audio, music, leaderboard, canvas })
            {
                root.SetActive(true);
            }
        }

        private static void BuildMain(GameObject go)
        {
            var panel = Add<MainPanel>(go);
            var view = View(panel);
            Txt("PlayBtn", view, "Play");
            Img("SocialBtn", view);
            var names = new[] { "Facebook", "VK", "Twitter", "Share", "MoreGames" };
            panel.SocialBtns = new RectTransform[names.Length];
            // Five social buttons stacked above their anchor, at y 120, 240, 360, 480 and 600.
            for (var i = 0; i < names.Length; i++)
            {
                panel.SocialBtns[i] = Img(names[i], view).rectTransform;
                panel.SocialBtns[i].anchoredPosition = new Vector2(0, 120 * (i + 1));
            }
        }

        private static void BuildMap(GameObject go, GaragePanel garage, Preloader preloader)
        {
            var panel = Add<MapPanel>(go);
            var view = View(panel);
            panel.GaragePanel = garage;
            panel.Preloader = preloader;
            // Seven points, Point1..Point7, with PointStat ids 0..6. id copies i for the callback.
            panel.WayPoints = new MapPoint[7];
            for (var i = 0; i < 7; i++)
            {
                var point = Ui("Point" + (i + 1), view);
                // The point's look sits under its animated icon, which a locked point turns off.
                var icon = Ui("Icon", point.transform);
                var animator = Add<Animator>(icon);
                Add<Image>(icon, image => image.sprite = new Sprite());
                Txt("Label", icon.transform, "Level " + (i + 1));
                var id = i;
                panel.WayPoints[i] = Add<MapPoint>(point, p =>
                {
                    p.PointStat = new MapPointStat { Id = id };
                    p.Animator = animator;
                });
            }
            // Six lines, one for each gap between the seven points, each starting empty with
            // fillAmount 0.
            panel.Lines = new Image[6];
            for (var i = 0; i < 6; i++)
            {
                panel.Lines[i] = Img("Line" + (i + 1), view);
                panel.Lines[i].fillAmount = 0;
            }
            panel.TutorArrow = Img("TutorArrow", view).gameObject;
            var tutor = Img("TytorMapPoint", view);
            Txt("TutorialLabel", tutor.transform, "Tutorial");
            var line = Img("TutorLine", view);
            // TytorMapPoint sits on the tutorial image itself and gets the same Preloader and this
            // MapPanel.
            Add<TytorMapPoint>(tutor.gameObject, p =>
            {
                p.Preloader = preloader;
                p.MapPanel = panel;
                p.Line = line;
            });
        }

        private static GaragePanel BuildGarage(GameObject go, ComponentPopup popup, ShopPopup shop, Preloader preloader)
        {
            var panel = Add<GaragePanel>(go);
            var view = View(panel);
            panel.ComponentPopup = popup;
            panel.ShopPopup = shop;
            panel.Preloader = preloader;
            panel.CoinText = Txt("Coins", view, "0");
            panel.X2Coin = Txt("X2Coin", view, "x2").gameObject;
            panel.LevelImage = Img("LevelImage", view);
            // MapImages pairs the names Map1..Map7 with sprites of the same names.
            panel.MapImages = Enumerable.Range(1, 7)
                .Select(n => new GaragePanel.MapImage { name = "Map" + n, Sprite = new Sprite("Map" + n) }).ToArray();
            panel.PlayBtn = new[] { Img("PlayBtn", view) };
            panel.Lock = new[] { Img("Lock", view) };
            // ComponentImages follow the order Motor, Tires, Nitro, Gun, Baffle, GasTank, which
            // differs from the slot order below.
            panel.ComponentImages = Sprites("Motor", "Tires", "Nitro", "Gun", "Baffle", "GasTank");
            panel.StateSprites = Sprites("PipOn", "PipOff");
            panel.TutorGunArrow = Img("TutorGunArrow", view).gameObject;
            panel.TutorGunArrow.SetActive(false);

            // Slot order as GaragePanel reads Groups, CostStats and Costs: the first three on the
            // right, the last three on the left.
            var slots = new[] { "Motor", "Nitro", "Tires", "Gun", "Baffle", "GasTank" };
            panel.Groups = new CanvasGroup[6];
            panel.CostStats = new Image[6];
            panel.Costs = new Text[6];
            var slotTransforms = new Transform[6];
            for (var i = 0; i < 6; i++)
            {
                var slot = Ui(slots[i] + "Slot", view);
                ((RectTransform)slot.transform).anchoredPosition = new Vector2(i < 3 ? 300 : -300, 100 - 100 * (i % 3));
                panel.Groups[i] = Add<CanvasGroup>(slot);
                panel.CostStats[i] = Img(slots[i] + "Affordable", slot.transform);
                // The cost text is a child of its price image. CostStats holds the separate
                // Affordable image in the same slot.
                panel.Costs[i] = Txt(slots[i] + "Cost", Img(slots[i] + "Price", slot.transform).transform, "");
                slotTransforms[i] = slot.transform;
            }
            panel.Motor = Pips("Motor", slotTransforms[0]);
            panel.Nitro = Pips("Nitro", slotTransforms[1]);
            panel.Tires = Pips("Tires", slotTransforms[2]);
            panel.Gun = Pips("Gun", slotTransforms[3]);
            // Rocket has no slot of its own: its pips share the Gun slot with the Gun pips.
            panel.Rocket = Pips("Rocket", slotTransforms[3]);
            panel.Baffle = Pips("Baffle", slotTransforms[4]);
            panel.GasTank = Pips("GasTank", slotTransforms[5]);

            // Seven cars, indices 0..6, all under View, each built with the same Cars.Make the
            // levels use.
            panel.Wrappers = Enumerable.Range(0, 7).Select(i => Car(i, view)).ToArray();
            return panel;
        }

        /// <summary>A car as the garage shows it, parked off screen at x 20.</summary>
        private static CarWrapper Car(int index, Transform parent)
        {
            var go = Ui("Car" + (index + 1), parent);
            // This sets a world position after parenting, so the car lands at (20, -1) wherever
            // the View is.
            go.transform.position = new Vector3(20, -1, 0);
            var wrapper = Add<CarWrapper>(go, w => w.Car = Cars.Make(index));
            Add<Animator>(go);
            Img("Body", go.transform, "Car");
            var gun = Img("Gun", go.transform, "Car");
            var rocket = Img("Rocket", go.transform, "Car");
            var nitro = Img("Nitro", go.transform, "Car");
            var baffle = Img("Baffle", go.transform, "Car");
            // CarReflector sits on the baffle image and is given the same wrapper.
            Add<CarReflector>(baffle.gameObject, r => r.CarWrapper = wrapper);
            // Wheels go back then front, and UiCarComponents gets them as Tires, alongside four
            // tire sprites.
            var wheels = new[] { Img("BackWheel", go.transform, "Car"), Img("FrontWheel", go.transform, "Car") };
            Add<UiCarComponents>(go, c =>
            {
                c.CarWrapper = wrapper;
                c.Gun = gun.rectTransform;
                c.Rocket = rocket.rectTransform;
                c.Nitro = nitro.rectTransform;
                c.Buffle = baffle.rectTransform;
                c.Tires = wheels;
                c.TiresSprites = Sprites("Tires1", "Tires2", "Tires3", "Tires4");
            });
            return wrapper;
        }

        private static ComponentPopup BuildComponentPopup(GameObject go)
        {
            var popup = Add<ComponentPopup>(go);
            var view = View(popup);
            // Every element of the popup is tagged Popup, the buy text included.
            popup.HeadText = Txt("PartName", view, "", "Popup");
            popup.IconGoog = Img("PartIcon", view, "Popup");
            popup.DescriptionText = Txt("PartDescription", view, "", "Popup");
            popup.CostText = Txt("PartCost", view, "", "Popup");
            var buy = Img("BuyBtn", view, "Popup");
            popup.Buy = new MaskableGraphic[] { buy, Txt("BuyText", buy.transform, "Buy", "Popup") };
            popup.UpPoints = new GameObject[4];
            popup.InactiveStates = new Image[4];
            popup.ActiveStats = new Image[4];
            // Four rows, Level1..Level4, each an image with an On image inside. UpPoints holds the
            // same row objects that InactiveStates holds as images.
            for (var i = 0; i < 4; i++)
            {
                popup.InactiveStates[i] = Img("Level" + (i + 1), view, "Popup");
                popup.ActiveStats[i] = Img("On", popup.InactiveStates[i].transform, "Popup");
                popup.UpPoints[i] = popup.InactiveStates[i].gameObject;
            }
            return popup;
        }

        private static ShopPopup BuildShop(GameObject go)
        {
            var shop = Add<ShopPopup>(go);
            var view = View(shop);
            shop.CoinText = Txt("ShopCoins", view, "0");
            // Pack labels hold the base amounts; Init scales them by the open car's coefficient.
            shop.ConvertTexts = new[]
            {
                Txt("Add1000", view, "1 000"),
                Txt("Add3000", view, "3 000"),
                Txt("Add10000", view, "10 000"),
            };
            var x2 = Img("CoinsX2", view);
            Txt("CoinsX2Text", x2.transform, "Coins x2");
            var noAds = Img("RemoveAds", view);
            Txt("RemoveAdsText", noAds.transform, "Remove Ads");
            // Groups order is the x2 coins item first, then remove ads.
            shop.Groups = new[] { Add<CanvasGroup>(x2.gameObject), Add<CanvasGroup>(noAds.gameObject) };
            return shop;
        }

        private static void BuildSettings(GameObject go)
        {
            var settings = Add<SettingsPopup>(go);
            // The dim backdrop sits behind the popup, outside its View.
            settings.Hider = Img("Hider", go.transform);
            // Color (0, 0, 0, 1) makes the backdrop opaque black.
            settings.Hider.color = new Color(0, 0, 0, 1);
            var view = View(settings);
            settings.Sound = Img("Sound", view);
            settings.Music = Img("Music", view);
            settings.Vibration = Img("Vibration", view);
            settings.Inclination = Img("Inclination", view);
            // Each state pair lists the On sprite first, then Off.
            settings.SoundStats = Sprites("SoundOn", "SoundOff");
            settings.MusicStats = Sprites("MusicOn", "MusicOff");
            settings.VibrationStats = Sprites("VibrationOn", "VibrationOff");
            settings.InclinationStats = Sprites("InclinationOn", "InclinationOff");
        }

        private static Preloader BuildPreloader(GameObject go)
        {
            var preloader = Add<Preloader>(go);
            var view = View(preloader);
            // Circle is private, so it goes through Build.Set; its image lives under View.
            Set(preloader, "Circle", Img("Circle", view).rectTransform);
            Txt("Loading", view, "Loading...");
            return preloader;
        }

        /// <summary>The panel's "View" child, which Show and Hide turn on and off.</summary>
        private static Transform View(UiPanel panel)
        {
            var view = Ui("View", panel.transform);
            panel.PanelTransform = view.transform;
            return view.transform;
        }

        /// <summary>A UI object (with a RectTransform).</summary>
        private static GameObject Ui(string name, Transform parent)
        {
            // Go attaches the object under parent, or makes an inactive root when parent is null,
            // and the RectTransform is added afterwards.
            var go = Go(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        private static Image Img(string name, Transform parent, string tag = "Untagged")
        {
            var go = Ui(name, parent);
            // Tag defaults to Untagged, and every image gets a fresh sprite.
            go.tag = tag;
            return Add<Image>(go, image => image.sprite = new Sprite());
        }

        private static Text Txt(string name, Transform parent, string text, string tag = "Untagged")
        {
            var go = Ui(name, parent);
            go.tag = tag;
            return Add<Text>(go, t => t.text = text);
        }

        /// <summary>One pip per tier (four at most), named e.g. Motor1..Motor4.</summary>
        private static Image[] Pips(string part, Transform slot)
        {
            return Enumerable.Range(1, 4).Select(n => Img(part + n, slot)).ToArray();
        }

        private static Sprite[] Sprites(params string[] names)
        {
            // One new Sprite per name, in the order given.
            return names.Select(n => new Sprite(n)).ToArray();
        }
    }
}
