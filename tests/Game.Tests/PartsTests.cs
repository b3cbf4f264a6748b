/*
 * Runs the game's save, analytics, sound and small helper classes directly, in scenes built from
 * this test's own objects through PlayerLoop.RegisterScene. Private static members are reached by
 * reflection. Analytics goes over real HTTP: either to the in-process Server, reached through
 * HTTP_PROXY, or to separate dotnet processes of the build driven through stdin commands. Static
 * state such as the audio channels, clip dictionaries and Save.Instance outlives each test in the
 * process. FreshChannels and DropGameSettings therefore reset it before sound tests, and Dispose
 * removes the sound settings after any test that set _soundSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Assets._Scripts;
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract;
using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.All.SaveData;
using Assets._Scripts.AudioControll;
using Assets._Scripts.Game;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Saves, analytics, sound and the small parts (jobs P1-P4), through the game's own code.</summary>
    public class PartsTests : IDisposable
    {
        /// <summary>
        /// Binding flags for the private static members read by reflection: Save.Init,
        /// LockSourceses, Clips and Source.
        /// </summary>
        private const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

        /// <summary>
        /// Set by FreshChannels. xUnit builds a new instance per test and calls Dispose after it,
        /// so only sound tests clean up their settings objects.
        /// </summary>
        private bool _soundSettings;

        public void Dispose()
        {
            if (_soundSettings)
            {
                DropGameSettings();
            }
        }

        /// <summary>A fresh save folder, then a scene of the test's own objects.</summary>
        private static void Scene(string name, Action build)
        {
            // A fresh save folder comes first, so the scene's objects start from an empty save.
            TestHost.Start();
            PlayerLoop.RegisterScene(name, build);
            PlayerLoop.LoadScene(name);
        }

        /// <summary>
        /// The object stays inactive while its component is added and filled. Unity runs Awake and
        /// OnEnable only on activation, so they see the filled fields.
        /// </summary>
        private static T Make<T>(string name, Vector3 position, Action<T> fill = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            var c = go.AddComponent<T>();
            fill?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        // ---- P1 saves ----

        /// <summary>What a restart of the game reads from the save folder.</summary>
        private static Save Restarted()
        {
            // Calls the private static Save.Init, which builds a Save from the folder's file as a
            // new start would.
            return (Save)typeof(Save).GetMethod("Init", Static).Invoke(null, null);
        }

        [Fact]
        public void P1_SaveSettersRaiseTheirEventsAndTheFileReadsBackAfterARestart()
        {
            TestHost.Start();
            var save = Save.Instance;
            // The file holds 7 before any handler is attached.
            save.Coin = 7;
            Save back;
            var seen = new List<string>();
            // Each coin event also reads the file as it stands at that moment.
            Action<int> coins = c => seen.Add("coin " + c + " " + Restarted().Coin);
            Action<bool> sound = s => seen.Add("sound " + s);
            Action<int> level = l => seen.Add("level " + l);
            save.OnCoinCountChange += coins;
            save.OnSoundSwithChange += sound;
            save.OnLevelChange += level;
            try
            {
                save.Coin = 123;
                // The Coin setter writes the file at once.
                Assert.Equal(123, Restarted().Coin);
                save.IsSound = false;
                save.Level = 4;
                save.CarStats[2].IsOpen = true;
                // A change inside CarStats sets off no write, so SaveProgress is called for it.
                save.SaveProgress();
                back = Restarted();
            }
            finally
            {
                // Handlers are removed and sound is switched back on, because Save.Instance
                // outlives this test.
                save.OnCoinCountChange -= coins;
                save.OnSoundSwithChange -= sound;
                save.OnLevelChange -= level;
                save.IsSound = true;
            }
            // The event comes before the write: its handler still finds the old file.
            Assert.Equal(new[] { "coin 123 7", "sound False", "level 4" }, seen);
            Assert.Equal(4, back.Level);
            Assert.False(back.IsSound);
            // The save keeps its seven car records across the restart.
            Assert.Equal(7, back.CarStats.Count);
            Assert.True(back.CarStats[2].IsOpen);

            // A save cut off mid-write gives a fresh save on the next start.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "SaveData"), "{\"level\":4,\"lastLevel\":0,\"co");
            Assert.Equal(0, Restarted().Level);
        }

        [Fact]
        public void P1_SaveDataSavesLoadsAndDeletesOneXmlFilePerType()
        {
            TestHost.Start();
            // Without a file, Load returns null.
            Assert.Null(SaveData<PartsProgress>.Load());
            SaveData<PartsProgress>.Save(new PartsProgress { Best = 7, Maps = { "Map5", "Map3" } });
            // The file is named after the type, with an .xml extension, in the persistent data
            // folder.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PartsProgress.xml")));
            var loaded = SaveData<PartsProgress>.Load();
            Assert.Equal(7, loaded.Best);
            Assert.Equal(new[] { "Map5", "Map3" }, loaded.Maps);
            SaveData<PartsProgress>.Delete();
            // After Delete, Load returns null again.
            Assert.Null(SaveData<PartsProgress>.Load());
        }

        [Fact]
        public void AShorterRewriteReplacesTheWholeFile()
        {
            TestHost.Start();
            // Forty items make a long save file.
            Save.Instance.OpenItems.AddRange(Enumerable.Range(0, 40).Select(i => "Item" + i));
            Save.Instance.SaveProgress();
            Save.Instance.OpenItems.Clear();
            // The Coin setter rewrites the file with the items cleared, so the new file is shorter
            // than the old one.
            Save.Instance.Coin = 5;
            // The restart finds no items, so nothing of the longer file is left at its end.
            Assert.Empty(Restarted().OpenItems);

            SaveData<PartsProgress>.Save(new PartsProgress { Best = 1, Maps = Enumerable.Range(0, 40).Select(i => "Map" + i).ToList() });
            // The same holds for SaveData: 40 map names and then none.
            SaveData<PartsProgress>.Save(new PartsProgress { Best = 2 });
            var loaded = SaveData<PartsProgress>.Load();
            Assert.Equal(2, loaded.Best);
            Assert.Empty(loaded.Maps);
        }

        // ---- P2 analytics ----

        /// <summary>The analytics server: records each request, answers player-init with 42; Dispose puts HTTP_PROXY back.</summary>
        private sealed class Server : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which Proxy reads back.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly List<string> _targets = new List<string>();
            /// <summary>
            /// The old HTTP_PROXY is kept so Dispose can put it back.
            /// </summary>
            private readonly string _proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            /// <summary>
            /// Volatile because the serving thread reads it while the test thread changes it.
            /// </summary>
            public volatile string FailPath;

            public Server()
            {
                _listener.Start();
                // A background thread does not keep the process alive once the tests end.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Used as HTTP_PROXY, so the game's requests reach this listener, with the full URL as
            /// the request target.
            /// </summary>
            public string Proxy { get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; } }

            /// <summary>The requests so far, from "/actions/" on.</summary>
            public string[] Actions
            {
                // Locked because the serving thread adds targets at the same time. The scheme and
                // host part of each target is cut off.
                get { lock (_targets) { return _targets.Select(t => t.Substring(t.IndexOf("/actions/"))).ToArray(); } }
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        // One request per connection; the response closes it.
                        using (var client = _listener.AcceptTcpClient())
                        using (var stream = client.GetStream())
                        {
                            var reader = new StreamReader(stream, Encoding.ASCII);
                            // A request line reads "METHOD target version", so the second field is
                            // the target.
                            var target = reader.ReadLine().Split(' ')[1];
                            // Headers are skipped up to the blank line. No request body is read.
                            while (!string.IsNullOrEmpty(reader.ReadLine()))
                            {
                            }
                            lock (_targets)
                            {
                                _targets.Add(target);
                            }
                            // A target containing FailPath gets a 503, and every other request
                            // gets a 200.
                            var failed = FailPath != null && target.Contains(FailPath);
                            // Only player-init has a body: the id 42, sent with a matching
                            // Content-Length.
                            var body = target.Contains("/actions/player-init?") ? "42" : "";
                            stream.Write(Encoding.ASCII.GetBytes((failed ? "HTTP/1.1 503 Service Unavailable" : "HTTP/1.1 200 OK")
                                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
                        }
                    }
                }
                catch (Exception)
                {
                    // Stopped.
                }
            }

            public void Dispose()
            {
                // Stopping the listener makes AcceptTcpClient throw, which ends Serve through the
                // catch.
                _listener.Stop();
                Environment.SetEnvironmentVariable("HTTP_PROXY", _proxy);
            }
        }

        /// <summary>The PlayerPrefs keys of Analytics' queue and of the player id.</summary>
        private const string AnalyticsKey = "AnalyticsKey_P{UH9asfas", PlayerIdKey = "PlayerIdKey_{OInj9-kaj";

        /// <summary>
        /// The queue as the game stores it, as raw PlayerPrefs text.
        /// </summary>
        private static string Queue { get { return PlayerPrefs.GetString(AnalyticsKey); } }

        /// <summary>Starts a program of the build (beside this test's own) with these settings; its output lines go to the list.</summary>
        private static Process Start(string dll, string arguments, List<string> output, params (string, string)[] settings)
        {
            // Runs the given dll, from this test's own output folder, under dotnet with the given
            // arguments.
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            foreach (var (name, value) in settings)
            {
                // Settings are passed as environment variables of the child process, such as
                // PERSISTENT_DATA_PATH and HTTP_PROXY.
                info.Environment[name] = value;
            }
            var process = Process.Start(info);
            // Lines arrive on another thread, so they are added under the list's lock. A null Data
            // marks the end of the output.
            process.OutputDataReceived += (sender, line) =>
            {
                lock (output)
                {
                    if (line.Data != null)
                    {
                        output.Add(line.Data);
                    }
                }
            };
            process.BeginOutputReadLine();
            return process;
        }

        /// <summary>Waits until the condition holds, doing the step (e.g. a frame) between tries; the requests are real HTTP.</summary>
        private static void Wait(Func<bool> done, Action step)
        {
            // Gives up after 60 seconds. It pauses 20 ms between tries so the HTTP requests have
            // time to complete.
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                step();
                Thread.Sleep(20);
            }
        }

        /// <summary>The lines printed after the first one holding the text (none before it).</summary>
        private static string[] After(List<string> output, string text)
        {
            lock (output)
            {
                // Skips up to and including the first line containing the text. If no line
                // contains it, the result is empty.
                return output.SkipWhile(l => !l.Contains(text)).Skip(1).ToArray();
            }
        }

        [Fact]
        public void P2_AnalyticsKeepsItsQueueAcrossARestartAndSendsItInOrderWithTheIdFilledIn()
        {
            // A folder of its own, so both starts share one PlayerPrefs.json that no other test
            // touches.
            var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            var prefs = Path.Combine(dir, "PlayerPrefs.json");

            // A first start with the server out of reach: a shop buy and the tutorial won stay queued.
            var game = Start("Example.dll", "", new List<string>(), ("PERSISTENT_DATA_PATH", dir),
                ("HTTP_PROXY", TestHost.ClosedProxy));
            // Buys a pack, starts the tutorial, waits 130 frames for it to load, then holds the
            // horizontal axis at 1 for 1500 frames to win it before quitting.
            game.StandardInput.Write("click ShopPopup Buy Add 1000\nclick MapPanel OpenLast_Click\nframes 130\naxis Horizontal 1\nframes 1500\nquit\n");
            Assert.True(game.WaitForExit(120000));
            var queued = File.ReadAllText(prefs);
            // No server answered, so no player id was saved.
            Assert.DoesNotContain(PlayerIdKey, queued);
            Assert.Matches("player-buyers\\?playerId=PlayerIdValue&buyId=Add 1000.*end-scene-info\\?playerId=PlayerIdValue&levelMap=0&status=winner",
                queued.Replace("\\u0026", "&"));

            // The second start reaches the server stand-in: after player-init the next request sends the whole queue.
            var port = TestHost.FreePort().ToString();
            var lines = new List<string>();
            var server = Start("AnalyticsServer.dll", port, lines);
            try
            {
                // Waits for the server's first output line before starting the game.
                Wait(() => lines.Count > 0, () => { });
                game = Start("Example.dll", "", new List<string>(), ("PERSISTENT_DATA_PATH", dir), ("HTTP_PROXY", "http://127.0.0.1:" + port));
                Action frame = () => game.StandardInput.WriteLine("frames 1");
                // Frames are stepped until player-init has answered and the id is saved.
                Wait(() => File.ReadAllText(prefs).Contains(PlayerIdKey), frame);
                game.StandardInput.WriteLine("click ShopPopup Buy Add 3000");
                // Three requests must follow player-init: the two queued ones and the new buy.
                Wait(() => After(lines, "/actions/player-init?").Length >= 3, frame);
                game.StandardInput.WriteLine("quit");
                Assert.True(game.WaitForExit(30000));
            }
            finally
            {
                server.Kill();
            }
            // The first line after "listening" is player-init, carrying the device id.
            Assert.Contains("/actions/player-init?deviceId=" + Analytics.DeviceId + "&gameName=alienDerby&playerName=&version=", After(lines, "listening")[0]);
            var sent = After(lines, "/actions/player-init?");
            Assert.Equal(3, sent.Length);
            // The queued requests go out in queue order, with the server's id (1 here) in place of
            // PlayerIdValue and the space encoded as %20; the new buy follows them.
            Assert.Contains("/actions/player-buyers?playerId=1&buyId=Add%201000&level=1 ", sent[0]);
            Assert.Contains("/actions/end-scene-info?playerId=1&levelMap=0&status=winner&", sent[1]);
            Assert.Contains("/actions/player-buyers?playerId=1&buyId=Add%203000&level=1 ", sent[2]);
        }

        [Fact]
        public void AFailedSendStaysFirstInTheQueueWithTheRestBehindIt()
        {
            Scene("PartsEmpty", () => { });
            // Console output is captured so the test can wait for the logged 503.
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            using (var server = new Server { FailPath = "reset-perks" })
            {
                try
                {
                    // An id from this server, once an earlier try at the closed port has ended.
                    Environment.SetEnvironmentVariable("HTTP_PROXY", server.Proxy);
                    // Init is retried every frame until the id from this server is saved.
                    Wait(() =>
                    {
                        Analytics.Init();
                        return PlayerPrefs.HasKey(PlayerIdKey);
                    }, () => PlayerLoop.Frame());
                    Analytics.Send(Analytics.Request.ImprovingPerk);
                    Analytics.Send(Analytics.Request.ResetPerks);
                    Analytics.Send(Analytics.Request.PlayerBuyers);
                    // Waits until the failing reset-perks request has been answered with 503.
                    Wait(() => log.ToString().Contains("503 Service Unavailable"), () => PlayerLoop.Frame());
                    // The failed reset-perks stays at the head of the queue with player-buyers
                    // behind it, and the sent improving-perk is gone.
                    Assert.Matches("^[^,]*reset-perks\"?,[^,]*player-buyers[^,]*$", Queue);

                    server.FailPath = null;
                    // The server now answers every request with 200, so this new send flushes the
                    // whole queue.
                    Analytics.Send(Analytics.Request.ResetSkills);
                    Wait(() => !Queue.Contains("actions"), () => PlayerLoop.Frame());
                }
                finally
                {
                    // The console is restored even if a wait times out.
                    Console.SetOut(console);
                }
                // Requests queued by earlier tests of this process go first.
                Assert.Equal(new[]
                {
                    "/actions/improving-perk", "/actions/reset-perks", "/actions/reset-perks",
                    "/actions/player-buyers", "/actions/reset-skills",
                }, server.Actions.SkipWhile(a => a != "/actions/improving-perk"));
            }
        }

        // ---- P3 sound ----

        private static List<GameAudioController.LockSources> Channels
        {
            // Reads the private static channel list of GameAudioController by reflection.
            get { return (List<GameAudioController.LockSources>)typeof(GameAudioController).GetField("LockSourceses", Static).GetValue(null); }
        }

        /// <summary>The game's sounds from this test's settings (1 s clips); the six channels as new, free.</summary>
        private List<GameAudioController.LockSources> FreshChannels()
        {
            // Tells Dispose to remove the settings objects after this test.
            _soundSettings = true;
            Scene("PartsSounds", () => { });
            // Settings and clips left by earlier sound tests are removed first.
            DropGameSettings();
            // Every GameSounds name gets a one-second clip, so the tests can reason about clip
            // ends.
            Make<AudioSettingsGame>("AudioSettingsGame", Vector3.zero, s => s.SoundVizuals = Enum.GetNames(typeof(GameSounds))
                .Select(n => new SoundVizual { name = n, Clip = new AudioClip(n, 1f) }).ToList());
            var channels = Channels;
            foreach (var c in channels)
            {
                // Each channel is returned, unlocked and given GunShot, a sound these tests never
                // play, so no channel holds a sound they use.
                GameAudioController.ReturnLockSources(c);
                c.IsLock = false;
                c.Sound = GameSounds.GunShot;
            }
            // One frame lets the new settings object start before sounds are played.
            PlayerLoop.Frame();
            Save.Instance.IsSound = true;
            return channels;
        }

        /// <summary>Removes every AudioSettingsGame (its Start keeps it across loads) and the clips found in them.</summary>
        private static void DropGameSettings()
        {
            foreach (var settings in Object.FindObjectsOfType<AudioSettingsGame>())
            {
                // Each settings object is destroyed because its Start keeps it across scene loads.
                Object.Destroy(settings.gameObject);
            }
            // Unity destroys objects only at the end of a frame, so one frame passes before the
            // clip dictionary is cleared.
            PlayerLoop.Frame();
            ((IDictionary)typeof(SoundController<GameSounds>).GetField("Clips", Static).GetValue(null)).Clear();
        }

        private static void Times(int n, Action action)
        {
            for (var i = 0; i < n; i++)
            {
                action();
            }
        }

        /// <summary>Runs the action and gives the channel numbers that started a clip.</summary>
        private static List<int> Played(List<GameAudioController.LockSources> channels, Action action)
        {
            var played = new List<int>();
            // Maps each played source back to its channel index; a source outside the list gives
            // -1.
            Action<AudioSource, AudioClip> onPlay = (s, c) => played.Add(channels.FindIndex(ch => ch.AudioSource == s));
            AudioSource.Played += onPlay;
            action();
            AudioSource.Played -= onPlay;
            return played;
        }

        [Fact]
        public void P3_GameSoundsShareSixChannelsAtTheVolumeOfTheSoundSetting()
        {
            var ch = FreshChannels();
            // With sound on every channel plays at 0.2. Turning sound off sets every channel to 0,
            // and turning it on restores 0.2.
            Assert.All(ch, c => Assert.Equal(0.2f, c.AudioSource.volume));
            Save.Instance.IsSound = false;
            Assert.All(ch, c => Assert.Equal(0f, c.AudioSource.volume));
            Save.Instance.IsSound = true;
            Assert.All(ch, c => Assert.Equal(0.2f, c.AudioSource.volume));

            // Short sounds take the free channels, then none.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Played(ch, () => Times(7, () => GameAudioController.Play(GameSounds.AlienGunned1, true))));
            Assert.All(ch, c => Assert.False(c.IsLock));

            // With all busy a long sound takes the unlocked channel ending soonest and locks it.
            PlayerLoop.Frame();
            Assert.Equal(new[] { 0 }, Played(ch, () => GameAudioController.Play(GameSounds.ShowWinPanel, false)));
            Assert.True(ch[0].IsLock);
            // Channel 0 is now locked, so the next long sound takes channel 1.
            Assert.Equal(new[] { 1 }, Played(ch, () => GameAudioController.Play(GameSounds.ShowLoosePanel, false)));

            // A looped sound holds its channel, past any clip's end, until it is returned.
            var looped = GameAudioController.PlayLooped(GameSounds.SlowingBeam);
            // The looped sound takes channel 2, the first one that is not locked.
            Assert.Same(ch[2], looped);
            Assert.True(looped.AudioSource.loop);
            PlayerLoop.Frame(2f);
            // After 2 s the one-second clips have ended, so locked channels 0 and 1 take short
            // sounds again. Channel 2 stays held by the loop, so the sixth call finds no channel.
            Assert.Equal(new[] { 0, 1, 3, 4, 5 }, Played(ch, () => Times(6, () => GameAudioController.Play(GameSounds.AlienCrushed1, true))));
            GameAudioController.ReturnLockSources(looped);
            // Returning the channel turns its loop off and frees it.
            Assert.False(looped.AudioSource.loop);
            Assert.Equal(new[] { 2 }, Played(ch, () => GameAudioController.Play(GameSounds.AlienCrushed2, true)));
        }

        [Fact]
        public void ALongSoundGoesBackToTheChannelThatHoldsIt()
        {
            var ch = FreshChannels();
            Assert.Equal(new[] { 0, 1 }, Played(ch, () =>
            {
                GameAudioController.Play(GameSounds.AlienExplosion, false);
                GameAudioController.Play(GameSounds.ObstacleExplosion, false);
            }));
            // Playing the same long sound again goes to channel 0, which already holds it, rather
            // than to a free channel.
            Assert.Equal(new[] { 0 }, Played(ch, () => GameAudioController.Play(GameSounds.AlienExplosion, false)));
            Assert.Equal(GameSounds.AlienExplosion, ch[0].Sound);
            Assert.True(ch.Skip(2).All(c => c.IsFree));
        }

        [Fact]
        public void WithAllChannelsLockedNoSoundPlays()
        {
            var ch = FreshChannels();
            var longs = new[] { GameSounds.ShowWinPanel, GameSounds.ShowLoosePanel, GameSounds.AlienExplosion,
                GameSounds.ObstacleExplosion, GameSounds.RocketExplosion, GameSounds.RocketShot };
            // Six long sounds lock all six channels.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Played(ch, () => Array.ForEach(longs, sound => GameAudioController.Play(sound, false))));
            // With every channel locked, neither a long nor a short sound plays.
            Assert.Empty(Played(ch, () =>
            {
                GameAudioController.Play(GameSounds.SlowingBeam, false);
                GameAudioController.Play(GameSounds.AlienGunned2, true);
            }));
            // No channel's sound was replaced.
            Assert.Equal(longs, ch.Select(c => c.Sound));
            // With no channel to hold it, PlayLooped returns null.
            Assert.Null(GameAudioController.PlayLooped(GameSounds.SlowingBeam));
        }

        [Fact]
        public void P3_MenuSoundsComeFromTheirSettingsAndFadeInAfterEachSceneLoad()
        {
            TestHost.Start();
            // Runs MenuAudioController's static constructor, which sets up the menu audio source.
            RuntimeHelpers.RunClassConstructor(typeof(MenuAudioController).TypeHandle);
            // Ninety frames let the first fade-in reach full volume.
            PlayerLoop.Frames(90);
            Save.Instance.IsSound = true;
            var source = (AudioSource)typeof(SoundController<MenuSounds>).GetProperty("Source", Static).GetValue(null);
            Assert.Equal(1f, source.volume);

            var click = new AudioClip("click", 0.3f);
            AudioSettingsMenu menu = null;
            AudioSettingsGame game = null;
            PlayerLoop.RegisterScene("PartsMenuSounds", () =>
            {
                menu = Make<AudioSettingsMenu>("AudioSettingsMenu", Vector3.zero,
                    m => m.SoundVizuals = new List<SoundVizual> { new SoundVizual { name = "PlayButton", Clip = click } });
                game = Make<AudioSettingsGame>("AudioSettingsGame", Vector3.zero,
                    g => g.SoundVizuals = new List<SoundVizual> { new SoundVizual { name = "GunShot" } });
            });
            PlayerLoop.LoadScene("PartsMenuSounds");
            // Loading a scene starts a new fade-in from near silence.
            Assert.True(source.volume < 0.1f);
            // One entry per sound name; an entry set in the scene keeps its clip.
            Assert.Equal(Enum.GetNames(typeof(MenuSounds)).OrderBy(n => n), menu.SoundVizuals.Select(v => v.name).OrderBy(n => n));
            Assert.Equal(Enum.GetNames(typeof(GameSounds)).OrderBy(n => n), game.SoundVizuals.Select(v => v.name).OrderBy(n => n));
            // The PlayButton entry set in the scene keeps its clip.
            Assert.Same(click, menu.SoundVizuals[0].Clip);
            DropGameSettings();
            // Twenty-nine frames in, the fade is partway, between 0.3 and 0.7.
            PlayerLoop.Frames(29);
            Assert.InRange(source.volume, 0.3f, 0.7f);
            // A load during the fade fades in again, to the full volume.
            PlayerLoop.LoadScene("PartsMenuSounds");
            DropGameSettings();
            PlayerLoop.Frames(70);
            Assert.Equal(1f, source.volume);

            ((IDictionary)typeof(SoundController<MenuSounds>).GetField("Clips", Static).GetValue(null)).Clear();
            MenuAudioController.Play(MenuSounds.PlayButton, false);
            Assert.Same(click, source.clip);
            Assert.True(source.isPlaying);
            // A sound with no clip plays nothing.
            MenuAudioController.Play(MenuSounds.Button, false);
            Assert.Null(source.clip);
            Assert.False(source.isPlaying);
        }

        // ---- P4 small parts ----

        /// <summary>Presses or releases the left button at a screen point for some frames.</summary>
        private static void Mouse(float x, float y, bool down, int frames = 1)
        {
            for (var i = 0; i < frames; i++)
            {
                // The mouse state is set before each frame, so the mover sees it during that
                // frame's Update.
                Input.SetMouse(new Vector3(x, y, 0), down);
                PlayerLoop.Frame();
            }
        }

        [Fact]
        public void P4_MoveSelectablePicksDragsAndDoubleClicksTheItemUnderTheMouse()
        {
            PartsItem item = null;
            PartsMover caller = null;
            Scene("PartsPicking", () =>
            {
                var camera = new GameObject("Main Camera");
                // The MainCamera tag lets Camera.main find this camera.
                camera.tag = "MainCamera";
                camera.transform.position = new Vector3(0, 0, -10);
                camera.AddComponent<Camera>();
                // Another script comes before the selectable one.
                item = Make<BoxCollider>("Item", Vector3.zero).gameObject.AddComponent<UnityEngine.UI.Image>().gameObject.AddComponent<PartsItem>();
                caller = Make<PartsMover>("Caller", Vector3.zero);
            });
            var mover = caller.Mover;
            var seen = new List<string>();
            mover.OnMouseButtonDown += i => seen.Add("down");
            mover.OnMouseButtonUp += i => seen.Add("up");
            mover.OnDoubleClick += i => seen.Add("double");
            var held = 0;
            mover.OnMouseButton += i => held++;

            Input.SetMouse(Vector3.zero, false);
            // A press over the item selects it once.
            Mouse(640, 360, true);
            Assert.Equal(1, item.Selected);
            // Dragging for 60 frames raises OnMouseButton on each held frame.
            Mouse(960, 360, true, 60);
            Assert.Equal(60, held);
            var target = Camera.main.ScreenToWorldPoint(new Vector3(960, 360, 0));
            // The item follows the mouse and ends within 0.2 units of the target, on the side it
            // came from.
            Assert.InRange(item.transform.position.x, target.x - 0.2f, target.x);
            Mouse(960, 360, false);
            // Releasing the button unselects the item.
            Assert.Equal(0, item.Selected);

            // Forty idle frames keep the earlier press from counting toward a double click.
            PlayerLoop.Frames(40);
            Mouse(960, 360, true);
            Mouse(960, 360, false);
            Mouse(960, 360, true);
            // The second release, close after the first click, raises the double click after its
            // own up.
            Mouse(960, 360, false);
            Mouse(100, 100, true);
            // A click at another point gives only down and up, with no double.
            Mouse(100, 100, false);
            Assert.Equal(new[] { "down", "up", "down", "up", "double", "down", "up" }, seen);
        }

        [Fact]
        public void P4_PhotographerSnapsItsRenderTextureAndSortingLayerSettingsApply()
        {
            Scene("PartsPhoto", () => { });
            var photographer = Make<Photographer>("PhotoCamera", Vector3.zero,
                p => p.gameObject.AddComponent<Camera>().targetTexture = new RenderTexture(320, 200, 24));
            var photo = photographer.GetPhoto();
            Assert.Equal(320, photo.width);
            Assert.Equal(200, photo.height);
            // GetPhoto leaves no render texture active afterwards.
            Assert.Null(RenderTexture.active);

            // The layer and order are filled before activation, so the component applies them to
            // the renderer.
            var sorting = Make<SortingLayerSettings>("Sprite", Vector3.zero, s =>
            {
                s.gameObject.AddComponent<SpriteRenderer>();
                s.Layer = "Front";
                s.OrderInLayer = 5;
            });
            Assert.Equal("Front", sorting.GetComponent<Renderer>().sortingLayerName);
            Assert.Equal(5, sorting.GetComponent<Renderer>().sortingOrder);
        }
    }

    /// <summary>What a SaveData caller keeps.</summary>
    public class PartsProgress
    {
        /// <summary>
        /// Saved as XML by SaveData.
        /// </summary>
        public int Best;
        /// <summary>
        /// Initialised so that the collection initialiser Maps = { ... } adds into it, and so that
        /// a save without maps loads an empty list.
        /// </summary>
        public List<string> Maps = new List<string>();
    }

    /// <summary>A caller's pickable item.</summary>
    public class PartsItem : MonoBehaviour, ISelectable
    {
        /// <summary>
        /// Goes up on Select and down on UnSelect, so 1 means selected once and 0 means released.
        /// </summary>
        public int Selected;

        /// <summary>
        /// Never ignored, so the mover can always pick this item.
        /// </summary>
        public bool IsIgnored { get { return false; } }

        public void Select()
        {
            Selected++;
        }

        public void UnSelect()
        {
            Selected--;
        }
    }

    /// <summary>The caller: moves its items once a frame, from Update.</summary>
    public class PartsMover : MonoBehaviour
    {
        /// <summary>
        /// Created with the component. The test subscribes to its events through this field.
        /// </summary>
        public readonly MoveSelectable<PartsItem> Mover = new MoveSelectable<PartsItem>();

        private void Update()
        {
            // Runs once per frame, so each Mouse step drives one MoveItem call.
            Mover.MoveItem();
        }
    }
}
