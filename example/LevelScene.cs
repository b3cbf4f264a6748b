/*
 * Assembles a playable level scene in code. Every top-level object is created inactive through
 * Root, its components are filled in through Build.Add callbacks, and only after the last root
 * exists are they all activated in creation order. Car, Hud and HedgesPrefabs build the larger
 * subtrees. Hedge and Prefab make template objects that stay inactive and outside the roots list;
 * they are handed to HedgesPlacer and CarInputControll. Box, Ui, Panel, Image and Text set up
 * layers, RectTransforms and hidden panels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets._Scripts;
using Assets._Scripts.AudioControll;
using Assets._Scripts.DataModel;
using Assets._Scripts.Game;
using Assets._Scripts.Game.Car;
using Assets._Scripts.Game.Car.Bullets;
using Assets._Scripts.Game.Hedges;
using Assets._Scripts.Menu;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Build;
using Alien = Assets._Scripts.Game.Hedges.Alien;

namespace Example
{
    /// <summary>
    /// A level scene (Map1..Map7, Tutor, any other name): the car of the scene's saved level, the
    /// ground, the obstacle layout of Game/Levels/Level.json, the HUD with its panels, the camera
    /// with its parallax layers, Enter, Exit, the game sounds and the menu sounds of its buttons.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>x of the level's end point; the ground runs on past Exit.</summary>
        public const float End = 300;

        /// <summary>
        /// Must run while the level scene is the active one, because GameStats and Car read
        /// SceneManager.GetActiveScene().name. Save.Instance must already hold CarStats.
        /// </summary>
        public static void Build()
        {
            // roots collects each top-level object in creation order, and the loop at the end
            // activates them in that same order: camera first, menu audio settings last.
            var roots = new List<GameObject>();
            GameObject Root(string name, bool ui = false)
            {
                // Ui with a null parent and Go without one both deactivate the new object, so no
                // component on a root wakes before its fields are set.
                var go = ui ? Ui(name, null) : Go(name);
                roots.Add(go);
                return go;
            }

            var camera = Root("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 2, -10);
            Add<Camera>(camera);
            var follow = Add<CameraFollow>(camera);
            // Far sits at local z 30 with SpeedReduce 0.1, and Near at z 15 with 0.5. With the
            // camera at z -10, these layers land at world z 20 and 5, both in front of it.
            Parallax(camera.transform, "Far", 30, 0.1f);
            Parallax(camera.transform, "Near", 15, 0.5f);

            var ground = Root("Ground");
            // The box is 500 by 2 (End + 200), centred on x 150, so it spans x -100 to 400. The
            // offset of -1 puts its top face at y 0. Box puts the object on layer Ground, which
            // WhatIsGround and the slowing beam's mask select.
            Box(ground, "Ground", new Vector2(End + 200, 2)).offset = new Vector2(0, -1);
            ground.transform.position = new Vector3(End / 2, 0);
            var car = Car(Root("Car"));

            var stats = Add<GameStats>(Root("GameStats"), s =>
            {
                // LevelName is the active scene's name, the same key Car uses to look up the saved
                // car.
                s.LevelName = SceneManager.GetActiveScene().name;
                // EndPoint is a child of GameStats moved to world x 300 (End), 20 short of Exit at
                // 320.
                s.EndPoint = Go("EndPoint", s.transform).transform;
                s.EndPoint.position = new Vector3(End, 0);
                s.LevelCost = 100;
                s.CoinPerAdditiveScore = 0.5f;
            });

            Hud(Root("HUD", true));

            var hedges = Root("Hedges");
            Add<HedgesPlacer>(Root("HedgesPlacer"), p =>
            {
                // The layout is read from disk, relative to the app's base directory.
                // File.ReadAllText throws if the file is absent, which stops Build before any root
                // has been activated.
                p.DatAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Game", "Levels", "Level.json")));
                p.Parent = hedges.transform;
                // Parent points at the empty Hedges root. Each call of Build makes a fresh set of
                // the seven templates.
                p.HedgesPrefabs = HedgesPrefabs();
            });

            var enter = Root("Enter");
            Add<Enter>(enter, e =>
            {
                // Enter's collider is a child wall 1 wide and 10 tall, centred at (-3, 5), so it
                // spans y 0 to 10 and x -3.5 to -2.5, just behind the car body at x -1 to 1. Box
                // gives it layer Ground, like the floor.
                e.Colider = Go("Wall", e.transform);
                e.Colider.transform.position = new Vector3(-3, 5);
                Box(e.Colider, "Ground", new Vector2(1, 10));
                // Enter receives the camera's CameraFollow, created at the top of Build.
                e.CameraFollow = follow;
            });
            Add<Exit>(Root("Exit")).transform.position = new Vector3(End + 20, 0);

            // One SoundVizual per enum name, named after it and given a half-second clip. The menu
            // enum gets the same treatment on a second root.
            Add<AudioSettingsGame>(Root("AudioSettingsGame"), a => a.SoundVizuals = Enum.GetNames(typeof(GameSounds))
                .Select(n => new SoundVizual { name = n, Clip = new AudioClip(n, 0.5f) }).ToList());
            Add<AudioSettingsMenu>(Root("AudioSettingsMenu"), a => a.SoundVizuals = Enum.GetNames(typeof(MenuSounds))
                .Select(n => new SoundVizual { name = n, Clip = new AudioClip(n, 0.5f) }).ToList());

            // Only these roots are switched on here. Prefab templates, the two closed panels and
            // X2 stay inactive.
            foreach (var root in roots)
            {
                root.SetActive(true);
            }
        }

        /// <summary>
        /// The car of the scene's saved level (Map1's car on a scene with none), on layer Car,
        /// with two wheels on layer Wheel joined to it.
        /// </summary>
        private static GameObject Car(GameObject car)
        {
            var scene = SceneManager.GetActiveScene().name;
            // Takes the saved entry for this scene, or Map1's if there is none. One of the two
            // must exist.
            var stat = Save.Instance.CarStats.Find(s => s.LevelName == scene) ?? Save.Instance.CarStats.Find(s => s.LevelName == "Map1");
            car.tag = "Player";
            // The body box is 0.6 tall, centred at y 0.85. The wheels are 0.7 square at local y
            // -0.45, so they centre at y 0.4 with their bottoms at 0.05, just above the ground's
            // top at 0.
            car.transform.position = new Vector3(0, 0.85f);
            var body = Add<Rigidbody2D>(car);
            var bodyBox = Box(car, "Car", new Vector2(2, 0.6f));
            // CarName must be "Car" followed by a number: for example, "Car7" gives Substring(3) =
            // "7" and Cars.Make(6). Other names fail in int.Parse.
            var wrapper = Add<CarWrapper>(car, w => w.Car = Cars.Make(int.Parse(stat.CarName.Substring(3)) - 1));
            // Built back (x -0.7) then front (x 0.7). The array holds each wheel's BoxCollider2D,
            // and later steps reach each wheel's transform and SpriteRenderer through it.
            var wheels = new[] { -0.7f, 0.7f }.Select(x =>
            {
                var wheel = Go("Wheel", car.transform);
                wheel.transform.localPosition = new Vector3(x, -0.45f);
                var collider = Box(wheel, "Wheel", new Vector2(0.7f, 0.7f));
                Add<Rigidbody2D>(wheel);
                Add<SpriteRenderer>(wheel);
                Add<CarWheelCollision>(wheel);
                // Each WheelJoint2D goes on the car body, not on the wheel, and connects to that
                // wheel's Rigidbody2D. That body is added a few lines up, so GetComponent finds
                // it.
                Add<WheelJoint2D>(car, j => j.connectedBody = wheel.GetComponent<Rigidbody2D>());
                return collider;
            }).ToArray();
            Add<CarComponentsContainer>(car, c =>
            {
                c.CarWrapper = wrapper;
                c.Rigidbody = body;
                c.Wheeles = wheels;
                c.CarCollider = bodyBox;
                // MoveSource and HitSource are two separate AudioSources on the same car object.
                c.MoveSource = Add<AudioSource>(car);
                c.HitSource = Add<AudioSource>(car);
                c.WhatIsGround = LayerMask.GetMask("Ground");
            });
            // The gun pivot is a plain child at (0.3, 0.4). ShutPosition sits 0.6 ahead of it as
            // its child, so it follows the pivot's rotation.
            var gun = Go("Gun", car.transform);
            gun.transform.localPosition = new Vector3(0.3f, 0.4f);
            Add<CarInputControll>(car, i =>
            {
                i.frontForce = 5;
                i.backForce = 5;
                i.Gun = gun.transform;
                i.ShutPosition = Go("ShutPosition", gun.transform).transform;
                i.ShutPosition.localPosition = new Vector3(0.6f, 0);
                i.RocketShutPosition = Go("RocketShutPosition", car.transform).transform;
                i.RocketShutPosition.localPosition = new Vector3(0.8f, 0.5f);
                // Bullet trail and rocket are templates built by Prefab as inactive roots, not
                // under the car.
                i.BulletPrefab = Prefab<BulletTrail>("GunTrail", b =>
                {
                    b.Timeout = 0.2f;
                    Add<LineRenderer>(b.gameObject);
                });
                i.RocketPrefab = Prefab<Rocket>("Rocket", r =>
                {
                    r.Speed = 15;
                    r.MoveX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
                    // MoveX rises linearly from 0 to 1. MoveY peaks at 1.5 at t 0.5, then ends at
                    // 1.
                    r.MoveY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1.5f), new Keyframe(1, 1));
                    Add<SpriteRenderer>(r.gameObject);
                    Add<ParticleSystem>(r.gameObject);
                });
                i.GunShotEffect = Particles("GunShot", gun.transform);
                i.RocketShotEffect = Particles("RocketShot", car.transform);
                i.GunHitEffect = Particles("GunHit", car.transform);
                i.RocketHitEffect = Particles("RocketHit", car.transform);
            });
            Add<CarEffectsControl>(car, e =>
            {
                e.EngineClip = new AudioClip("Engine", 1);
                e.NitroClip = new AudioClip("Nitro", 1);
                e.GrountClip = new AudioClip("Ground", 0.3f);
                e.NitroParticle = Particles("NitroParticle", car.transform);
                e.Sparks = Particles("Sparks", car.transform);
                e.Nitro = Add<TrailRenderer>(Go("NitroTrail", car.transform));
                e.Hit = Add<SpriteRenderer>(Go("Hit", car.transform));
                e.Gun = Add<SpriteRenderer>(gun);
                e.Baffle = Add<SpriteRenderer>(Go("Baffle", car.transform));
                e.Nitros = Add<SpriteRenderer>(Go("Nitros", car.transform));
                e.Rocket = Add<SpriteRenderer>(Go("RocketLauncher", car.transform));
                // Reads the SpriteRenderer each wheel got in the loop above, in the same
                // back-then-front order. TiresSprites holds four sprites, Tires1..Tires4, matching
                // the four tire tiers.
                e.Tires = wheels.Select(w => w.GetComponent<SpriteRenderer>()).ToArray();
                e.TiresSprites = Enumerable.Range(1, 4).Select(n => new Sprite("Tires" + n)).ToArray();
            });
            // One GravityPoint per wheel, placed at that wheel's transform, with the same distance
            // and force for both.
            Add<GravityMotor>(car, g => g.GravityPoints = wheels.Select(w => new GravityPoint
            {
                Point = w.transform,
                Distance = 1.5f,
                NormalForce = 10,
                IsAutoforce = true,
            }).ToArray());
            Add<SortingGroup>(car);
            Add<SpriteRenderer>(car, r => r.size = new Vector2(2, 1));
            return car;
        }

        /// <summary>
        /// The HUD: CarStatsVisualizer with its bars, texts and buttons, the game-over and pause
        /// panels, the Spray splatter and the hint arrows, with the Preloader under it.
        /// </summary>
        private static void Hud(GameObject hud)
        {
            var t = hud.transform;
            // Panel deactivates both panels. X2 is a further child of the game-over panel and is
            // also switched off.
            var over = Panel("OverPanel", t);
            var pause = Panel("PausePanel", t);
            var x2 = Ui("X2", over);
            x2.SetActive(false);
            var line = Ui("Line", over);
            ((RectTransform) line.transform).sizeDelta = new Vector2(400, 20);
            Add<CarStatsVisualizer>(hud, v =>
            {
                v.Way = Add<Slider>(Ui("Way", t));
                v.Gas = Add<Slider>(Ui("Gas", t));
                v.Nitro = Add<Slider>(Ui("Nitro", t));
                v.SpeedIndecatior = Image("SpeedIndecatior", t);
                v.Hider = Image("Hider", t);
                v.Text = Text("Text", t);
                v.Velocity = Text("Velocity", t);
                v.GasText = Text("GasText", t);
                v.NitroText = Text("NitroText", t);
                v.BulletCount = Text("BulletCount", t);
                v.RocketCount = Text("RocketCount", t);
                v.EffectText = Text("EffectText", t);
                v.RocketBtn = Image("RocketBtn", t).gameObject;
                v.GunBtn = Image("GunBtn", t).gameObject;
                v.NitroBtn = Image("NitroBtn", t).gameObject;
                // VerticalAxix gets three images in the order Tilt, AxisUp, AxisDown.
                v.VerticalAxix = new[] { "Tilt", "AxisUp", "AxisDown" }.Select(n => Image(n, t).gameObject).ToArray();
                // GameOverPanel and PausePanel sit on the HUD object itself, next to
                // CarStatsVisualizer. Each reaches its hidden panel object through PanelTransform.
                v.OverPanel = Add<GameOverPanel>(hud, p =>
                {
                    p.PanelTransform = over;
                    p.Heder = Text("Heder", over);
                    p.KillValue = Text("KillValue", over);
                    p.ScoreValue = Text("ScoreValue", over);
                    p.CoinValue = Text("CoinValue", over);
                    p.X2Coin = Text("X2Coin", x2.transform);
                    p.WaySlider = new GameOverPanel.Slider
                    {
                        CurrentProgress = Image("CurrentProgress", over),
                        LastProgress = (RectTransform) Ui("LastProgress", over).transform,
                        CurrentProgressLine = (RectTransform) Ui("CurrentProgressLine", over).transform,
                        Line = (RectTransform) line.transform,
                    };
                    // The two percent texts are made only after the Slider exists, as children of
                    // the transforms it holds, so each moves with its marker.
                    p.WaySlider.LastProgressPercent = Text("LastProgressPercent", p.WaySlider.LastProgress);
                    p.WaySlider.CurrentPrigressPercent = Text("CurrentPrigressPercent", p.WaySlider.CurrentProgressLine);
                });
                v.PausePanel = Add<PausePanel>(hud, p =>
                {
                    p.PanelTransform = pause;
                    p.WayValue = Text("WayValue", pause);
                    p.KillValue = Text("KillValue", pause);
                    p.ScoreValue = Text("ScoreValue", pause);
                    p.SoundState = Image("SoundState", pause);
                    p.MusicState = Image("MusicState", pause);
                    p.StatSprites = new[] { "SoundOn", "SoundOff", "MusicOn", "MusicOff" }.Select(n => new Sprite(n)).ToArray();
                });
                // Circle is a private field, so it goes through Build.Set. Its image is a child of
                // the Preloader object, which already exists when the callback runs.
                v.Preloader = Add<Preloader>(Ui("Preloader", t), p => Set(p, "Circle", Image("Circle", p.transform).rectTransform));
            });
            // SprayForce is a non-public nested type of Spray, so it is reached by reflection. The
            // array is created with that element type, so it can be stored in Spray's Force field.
            var force = typeof(Spray).GetNestedType("SprayForce", BindingFlags.NonPublic);
            var forces = Array.CreateInstance(force, 2);
            for (int i = 0; i < 2; i++)
            {
                var f = Activator.CreateInstance(force);
                // Entry 0 gets Deltatime 4, KillCount 2 and Force 2; entry 1 gets 8, 3 and 4.
                // SetValue does not convert boxed values, so 4f stays a float and the others stay
                // ints, and each boxed type must match its field.
                Set(f, "Deltatime", 4f * (i + 1));
                Set(f, "KillCount", 2 + i);
                Set(f, "Force", 2 * (i + 1));
                forces.SetValue(f, i);
            }
            // Eight Splash images hang under SprayField. Spray receives only the field's
            // transform, in its private Fild.
            var field = Ui("SprayField", t);
            for (int i = 0; i < 8; i++)
            {
                Image("Splash" + i, field.transform);
            }
            Add<Spray>(hud, s =>
            {
                // FadeIn rises from 0 to 1 by t 0.3. FadeOut falls from 1 to 0 by t 0.5.
                Set(s, "FadeIn", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 1)));
                Set(s, "FadeOut", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0)));
                Set(s, "Fild", field.transform);
                Set(s, "Force", forces);
            });
            Add<GameGasNitroArrow>(Ui("Arrows", t), a =>
            {
                a.Arrow1 = Image("Arrow1", a.transform).gameObject;
                a.Arrow2 = Image("Arrow2", a.transform).gameObject;
            });
        }

        /// <summary>
        /// The obstacle and alien prefabs the layout names: each a frozen box on layer Hadges
        /// (aliens on Alien) with its stats, renderer and destroy effect.
        /// </summary>
        private static HedgesBehaviour[] HedgesPrefabs()
        {
            // Seven templates. Box and Barrel are plain obstacles; the other five are Alien types,
            // so Hedge puts them on the Alien layer. Each fill runs after Hedge's common setup, so
            // it can add to that setup or overwrite it.
            return new HedgesBehaviour[]
            {
                Hedge<HedgesBehaviour>("Box", new Vector2(1, 1), 10, DestroyMode.Crash, 10, h => { }),
                Hedge<HedgesBehaviour>("Barrel", new Vector2(1, 1.2f), 5, DestroyMode.Explode, 20, h =>
                {
                    // Of the two plain obstacles, only the barrel gets a blast radius and force,
                    // to go with DestroyMode.Explode.
                    h.ExploseRadius = 3;
                    h.Force = 5;
                }),
                Hedge<Alien>("Enemy1", new Vector2(0.8f, 1.5f), 1, DestroyMode.Smeared, 30, a => Walker(a, -1.5f)),
                Hedge<AlienAttacker>("Enemy2", new Vector2(0.8f, 1.5f), 1, DestroyMode.Smeared, 40, a =>
                {
                    Walker(a, -1);
                    a.ActionDistance = 4;
                    a.AttackAnumationName = "Attack";
                }),
                Hedge<DroidKamikaze>("Dron1", new Vector2(0.8f, 0.8f), 1, DestroyMode.Explode, 50, a =>
                {
                    Walker(a, 8);
                    a.ExploseRadius = 2;
                    a.Force = 6;
                }),
                Hedge<DroidSlowingBeam>("Dron2", new Vector2(1, 0.6f), 1, DestroyMode.Smeared, 50, a =>
                {
                    Walker(a, -1);
                    a.Distance = 3;
                    a.GroundLayerMask = LayerMask.GetMask("Ground");
                    // A second BoxCollider2D, a trigger 2 wide and 6 tall. Its offset of -3.3
                    // makes it reach from 0.3 to 6.3 below the drone's centre. Hedge's Collider
                    // field still points at the first box.
                    var beam = Add<BoxCollider2D>(a.gameObject, b => b.size = new Vector2(2, 6));
                    beam.offset = new Vector2(0, -3.3f);
                    beam.isTrigger = true;
                }),
                Hedge<RobotGunner>("Robot1", new Vector2(1, 1.5f), 1, DestroyMode.Smeared, 60, a =>
                {
                    Walker(a, 0);
                    a.AttackRange = 9;
                    a.ShutPos = Go("ShutPos", a.transform).transform;
                    a.ShutPos.localPosition = new Vector3(-0.6f, 0.5f);
                    // Three RobotRocket children form the robot's ammunition. Each is a kinematic
                    // body on layer Default (set by Box) and is cast to Bullet for the array.
                    a.Bullets = Enumerable.Range(0, 3).Select(n =>
                    {
                        var rocket = Add<RobotRocket>(Go("RobotRocket" + n, a.transform), r => r.Speed = 6);
                        Add<SpriteRenderer>(rocket.gameObject);
                        Box(rocket.gameObject, "Default", new Vector2(0.3f, 0.3f));
                        Add<Rigidbody2D>(rocket.gameObject, b => b.bodyType = RigidbodyType2D.Kinematic);
                        return (Bullet) rocket;
                    }).ToArray();
                }),
            };
        }

        /// <summary>
        /// Builds the shared part of an obstacle template on an inactive root: layer, collider,
        /// body, renderer and stats, all sized by size. Then it runs fill, and only after that
        /// hands the object to PlayerLoop.MakePrefab, so fill's changes are part of the template.
        /// Every template gets mass 1 and decelerationForce 0.3.
        /// </summary>
        private static T Hedge<T>(string name, Vector2 size, float hp, DestroyMode mode, int score, Action<T> fill) where T : HedgesBehaviour
        {
            var go = Go(name);
            // True for Alien and any subclass. This one check chooses both the layer and IsAlien.
            var alien = typeof(Alien).IsAssignableFrom(typeof(T));
            var collider = Box(go, alien ? "Alien" : "Hadges", size);
            Add<Rigidbody2D>(go);
            Add<SpriteRenderer>(go, r => r.size = size);
            var hedge = Add<T>(go, h =>
            {
                h.IsAlien = alien;
                h.Effect = Add<ParticleSystem>(go);
                h.Stats = new Hedges { name = name, hp = hp, mass = 1, destroyMode = mode, score = score, decelerationForce = 0.3f };
                Set(h, "Collider", collider);
            });
            fill(hedge);
            PlayerLoop.MakePrefab(go);
            return hedge;
        }

        /// <summary>An alien that walks at speed once seen, with a body part that breaks loose when smashed.</summary>
        private static void Walker(Alien alien, float speed)
        {
            // Head is a 0.4 square on layer AlienPart, 0.6 above the centre. Its body is not
            // simulated and its broken sprite starts disabled. The AlienPart lists the Body sprite
            // as OffSprites and the broken one as OnSprites.
            alien.Speed = speed;
            alien.IsMovable = true;
            alien.Animator = Add<Animator>(alien.gameObject);
            alien.ActionAnimationName = "Walk";
            alien.AnimatorTimeScale = 1;
            var body = Add<SpriteRenderer>(Go("Body", alien.transform));
            var head = Go("Head", alien.transform);
            head.transform.localPosition = new Vector3(0, 0.6f);
            Box(head, "AlienPart", new Vector2(0.4f, 0.4f));
            Add<Rigidbody2D>(head, r => r.simulated = false);
            var broken = Add<SpriteRenderer>(head, r => r.enabled = false);
            alien.AlienParts = new[] { new Alien.AlienPart { Root = head.transform, OffSprites = new[] { body }, OnSprites = new[] { broken } } };
        }

        /// <summary>
        /// Makes an inactive root with one component filled by fill, then passes it to
        /// PlayerLoop.MakePrefab. Because it never joins Build's roots list, the final loop never
        /// activates it.
        /// </summary>
        private static T Prefab<T>(string name, Action<T> fill) where T : Component
        {
            var go = Go(name);
            var c = Add(go, fill);
            PlayerLoop.MakePrefab(go);
            return c;
        }

        /// <summary>A BackMover layer under the camera at depth z: three strips that scroll by speedReduce.</summary>
        private static void Parallax(Transform camera, string name, float z, float speedReduce)
        {
            var layer = Go(name, camera);
            layer.transform.localPosition = new Vector3(0, 0, z);
            // Strips at local x -40, 0 and 40, each 40 wide, so the three tile a 120-unit band
            // without gaps.
            for (int i = -1; i <= 1; i++)
            {
                var strip = Go(name + i, layer.transform);
                strip.transform.localPosition = new Vector3(i * 40, 0, 0);
                Add<SpriteRenderer>(strip, r => r.size = new Vector2(40, 20));
            }
            Add<BackMover>(layer, b => b.SpeedReduce = speedReduce);
        }

        private static BoxCollider2D Box(GameObject go, string layer, Vector2 size)
        {
            // The layer applies to the whole GameObject, so every collider on it shares the layer
            // named here.
            go.layer = LayerMask.NameToLayer(layer);
            return Add<BoxCollider2D>(go, b => b.size = size);
        }

        private static ParticleSystem Particles(string name, Transform parent)
        {
            return Add<ParticleSystem>(Go(name, parent));
        }

        /// <summary>A UI object (RectTransform) under parent, or an inactive root.</summary>
        private static GameObject Ui(string name, Transform parent)
        {
            // The RectTransform is requested when the object is constructed. A root made with a
            // null parent is deactivated, like Go's.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            else
            {
                go.SetActive(false);
            }
            return go;
        }

        private static Transform Panel(string name, Transform parent)
        {
            var panel = Ui(name, parent);
            Image(name + "Back", panel.transform);
            // Deactivated after its back image is added, so the panel and everything later placed
            // under it start hidden.
            panel.SetActive(false);
            return panel.transform;
        }

        private static Image Image(string name, Transform parent)
        {
            return Add<Image>(Ui(name, parent));
        }

        private static Text Text(string name, Transform parent)
        {
            return Add<Text>(Ui(name, parent));
        }
    }
}
