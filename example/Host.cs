/*
 * Runs the game headless: Setup registers scene 0, scene 1 and the Resources prefabs, and Main
 * then loads scene 0 and reads commands from standard input. Each non-blank line is echoed, passed
 * to Command, and followed by one stepped frame, or by the number of frames given after "frames".
 * Command finds objects by name prefix through Find, so a command can only reach objects that are
 * active at that moment. The daily server lives for the whole run, and its url is handed to the
 * DailyBonus object built in scene 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does Unity's part for the game: builds its two scenes and the Resources assets (blank
/// placeholders, no art), starts the daily server stand-in, loads scene 0 and steps frames,
/// reading the player's input from standard input, one command a line.
/// </summary>
public static class Host
{
    public static void Main()
    {
        // The using block disposes the server, closing its listener, once input ends or the game
        // quits.
        using (var server = new DailyServer())
        {
            // Registration comes first, so scene 0 has a builder when LoadScene asks for it.
            Setup(server.url);
            Engine.LoadScene(0);
            // One frame is stepped before the first command is read.
            Run(1);
            string line;
            // The loop stops on quit or when ReadLine returns null at the end of input.
            while (!Engine.IsQuit && (line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries makes repeated spaces count as one separator, so "send  X  Y"
                // splits into three words.
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                // The echo marks which command caused the log lines that follow it.
                Console.WriteLine("> " + line);
                Command(words);
                // "frames 30" steps 30 frames. Every other command, including an unknown one,
                // steps one frame, so its effects show before the next line is read.
                Run(words[0] == "frames" ? int.Parse(words[1]) : 1);
            }
            if (!Engine.IsQuit) Application.Quit();
        }
    }

    /// <summary>
    /// Verbs are "send Name Method [arg]", "touch Name Other" and "quit". Any other verb, "frames"
    /// included, matches no case and does nothing here.
    /// </summary>
    static void Command(string[] words)
    {
        // Picks the words that must name active objects: one for send, two for touch, none
        // otherwise. For "touch PlayerTank Shield", both PlayerTank and Shield are checked.
        var names = words.Skip(1).Take(words[0] == "send" ? 1 : words[0] == "touch" ? 2 : 0);
        var missing = names.FirstOrDefault(name => Find(name) == null);
        if (missing != null)
        {
            Console.WriteLine("no active object named " + missing);
            return;
        }
        switch (words[0])
        {
            case "send":
                var target = Find(words[1]);
                // Looks through the target's MonoBehaviours for the first instance method, public
                // or not, with this name and one parameter. Its parameter type is used to convert
                // the text argument, so "3" becomes the int 3 for an int parameter.
                var parameter = target.GetComponents<MonoBehaviour>().SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(m => m.Name == words[2] && m.GetParameters().Length == 1).Select(m => m.GetParameters()[0]).FirstOrDefault();
                // The argument is passed only when a fourth word exists and such a method was
                // found; otherwise the message is sent with null.
                target.SendMessage(words[2], words.Length > 3 && parameter != null ? Convert.ChangeType(words[3], parameter.ParameterType) : null);
                break;
            case "touch":
                var other = Find(words[2]);
                // Takes the second object's own collider, or else the first direct child that has
                // one. Tanks keep theirs on a "Body" child.
                var collider = other.GetComponent<Collider>() ?? other.transform.Cast<Transform>().Select(t => t.GetComponent<Collider>()).First(c => c != null);
                // Imitates a trigger contact: only the first object receives OnTriggerEnter, with
                // the second object's collider as its argument.
                Find(words[1]).SendMessage("OnTriggerEnter", collider);
                break;
            case "quit":
                // Quitting sets Engine.IsQuit, which ends the read loop in Main.
                Application.Quit();
                break;
        }
    }

    /// <summary>Runs frames at Unity's pace, so the daily server has time to answer.</summary>
    static void Run(int frames)
    {
        // The sleep follows DeltaTime, truncated to whole milliseconds. A delta of 0.02 s sleeps
        // 20 ms per frame.
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
            Thread.Sleep((int)(Engine.DeltaTime * 1000));
        }
    }

    /// <summary>The first active object whose name starts with that text, or null.</summary>
    public static GameObject Find(string name)
    {
        // Matches by prefix, so "Enemy" finds EnemyA when it comes first in SceneObjects order.
        // Deactivated objects, such as a blown barrier, are never returned.
        return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name.StartsWith(name));
    }

    /// <summary>Registers the two scenes and the Resources assets.</summary>
    public static void Setup(string dailyUrl)
    {
        // Scene 0 holds only a LoadScene whose m_indexScene is 1.
        Engine.RegisterScene(0, () => Add<LoadScene>("LoadScene").m_indexScene = 1);
        // The closure captures dailyUrl, so every build of scene 1 gives DailyBonus the same
        // server address.
        Engine.RegisterScene(1, () => BuildGame(dailyUrl));
        // Assets are registered once per Setup call, not once per scene load.
        RegisterAssets();
    }

    /// <summary>Sets an inspector value, private [SerializeField] ones too.</summary>
    public static void Set(object target, string field, object value)
    {
        // GetField searches the runtime type, and with these flags it does not return private
        // fields declared on a base class.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so the object lands at the parent's origin, or
        // at the world origin when parent is null.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        return go.AddComponent<T>();
    }

    public static T Asset<T>(string name) where T : Component
    {
        // The object is passed through Engine.MarkAsset before it gets its component.
        return Engine.MarkAsset(new GameObject(name)).AddComponent<T>();
    }

    /// <summary>
    /// An empty marker placed x units along the parent's local x axis.
    /// </summary>
    public static Transform Point(string name, Transform parent, float x)
    {
        var point = new GameObject(name).transform;
        point.parent = parent;
        point.localPosition = new Vector3(x, 0, 0);
        return point;
    }

    /// <summary>
    /// A scene Pull whose prefab is an asset of the same name holding a T, with m_numCopies set to
    /// 2.
    /// </summary>
    public static Pull MakePull<T>(string name) where T : Component
    {
        var pull = Add<Pull>(name);
        pull.m_prefab = Asset<T>(name).gameObject;
        pull.m_pullName = name;
        pull.m_numCopies = 2;
        return pull;
    }

    static void BuildGame(string dailyUrl)
    {
        var camera = Add<Camera>("Main Camera");
        // The MainCamera tag is what Camera.main looks for.
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<AudioSource>();
        camera.transform.position = new Vector3(0, 10, -10);

        var player = Add<Tank>("PlayerTank");
        player.tag = "PlayerTank";
        // The tank's collider sits on a Body child on the "Tank" layer, not on the tank itself.
        Add<Collider>("Body", player.transform).gameObject.layer = LayerMask.NameToLayer("Tank");

        var menu = new GameObject("LevelMenu").transform;
        var levels = new List<MenuAvailableLevel>();
        // Builds three buttons named "0", "1" and "2". Entry i of availableLevels holds button i's
        // lock sprite and three star sliders.
        for (int i = 0; i < 3; i++)
        {
            var button = Add<LoadLevel>(i.ToString(), menu);
            button.gameObject.AddComponent<Collider>();
            var level = new MenuAvailableLevel { lockedSprite = Add<UISprite>("Lock", button.transform), stars = new List<UISlider>() };
            for (int star = 0; star < 3; star++) level.stars.Add(Add<UISlider>("Star" + star, button.transform));
            levels.Add(level);
        }
        var levelManager = Add<LevelManager>("LevelManager");
        levelManager.availableLevels = levels;
        levelManager.player = player;
        levelManager.currentPlayMode = PlayMode.Campaign;

        Add<PullManager>("PullManager");
        var audio = Add<AudioController>("AudioController");
        audio.m_audioShotPull = MakePull<AudioSource>("ShotSound");
        audio.m_audioTankExplosionPull = MakePull<AudioSource>("ExplosionSound");
        var particles = Add<ParticleController>("ParticleController");
        particles.m_pickUpBonusPull = MakePull<ParticleSystem>("PickUpParticles");
        particles.m_tankSmokePull = MakePull<ParticleSystem>("SmokeParticles");

        var music = Add<AudioSource>("MusicController").gameObject.AddComponent<MusicController>();
        music.m_mainMenuClip = new AudioClip { name = "menu" };
        music.m_ingameClip = new AudioClip { name = "ingame" };

        var bonuses = Add<BonusManager>("BonusManager");
        bonuses.m_isActivateWhenAwake = false;
        bonuses.m_dropTimer = new Timer(5);

        // Two Level achievements with values 1 and 2, and one GamesRemaind achievement with value
        // 3.
        Add<AchievementController>("AchievementController").achievements = new[]
        {
            new AchievementController.Achievement { label = "First level", type = AchievementType.Level, ID = "achievement_level_1", value = 1 },
            new AchievementController.Achievement { label = "Second level", type = AchievementType.Level, ID = "achievement_level_2", value = 2 },
            new AchievementController.Achievement { label = "Three games", type = AchievementType.GamesRemaind, ID = "achievement_games_3", value = 3 },
        };
        Set(Add<AdsController>("AdsController"), "mobFoxKey", "mobfox-key");
        var analytics = Add<AnalyticsController>("AnalyticsController");
        Set(analytics, "isLogging", true);
        Set(analytics, "androidKey", "flurry-android-key");
        var appsFlyer = Add<AppsFlyerController>("AppsFlyerTrackerCallbacks");
        appsFlyer.key = "appsflyer-key";
        appsFlyer.bundle = "com.example.tanks";
        appsFlyer.trackingLevels = new[] { 1, 2, 3 };
        Set(Add<GooglePlayController>("GooglePlayController"), "leaderboardID", "leaderboard");

        var daily = Add<DailyBonus>("DailyBonus");
        daily.panel = new GameObject("DailyPanel");
        daily.panel.transform.localPosition = new Vector3(0, 1000, 0);
        // Five sprites, Day1 to Day5, under the panel, in list order.
        daily.sprites = Enumerable.Range(1, 5).Select(day => Add<UISprite>("Day" + day, daily.panel.transform)).ToList();
        daily.url = dailyUrl;
    }

    static void RegisterAssets()
    {
        // All mines share this one explosion prefab and this one clip.
        var explosion = Asset<ParticleSystem>("Explosion").gameObject;
        var boom = new AudioClip { name = "boom" };
        int tankLayer = LayerMask.NameToLayer("Tank");
        // Builds three levels. Location i gets number i+1, the player point at x -20, enemy points
        // at 0 and 20, and bonus points at -10 and 10.
        for (int i = 0; i < 3; i++)
        {
            var level = Asset<LevelContent>("Location" + i);
            level.number = i + 1;
            level.tanks = new GameObject("Tanks");
            level.tanks.transform.parent = level.transform;
            level.m_enemyPoints = new[] { Point("EnemyPoint0", level.transform, 0), Point("EnemyPoint1", level.transform, 20) };
            level.m_playerPoint = Point("PlayerPoint", level.transform, -20);
            level.m_bonusPoints = new[] { Point("BonusPoint0", level.transform, -10), Point("BonusPoint1", level.transform, 10) };
            // A mine at each enemy point, 20 apart, out of each other's reach.
            level.m_barriers = level.m_enemyPoints.Select(point =>
            {
                // The barrier sits at its enemy point's x, and the mine is its child, so
                // deactivating the barrier takes the mine with it. Points 20 apart give one
                // barrier per point.
                var barrier = Point("Barrier", level.transform, point.localPosition.x).gameObject;
                var mine = Add<Mine>("Mine", barrier.transform);
                mine.gameObject.layer = LayerMask.NameToLayer("Barrier");
                mine.capsule = mine.gameObject.AddComponent<CapsuleCollider>();
                mine.particlePrefab = explosion;
                mine.boom = boom;
                return barrier;
            }).ToArray();
            Add<Wall>("Wall", level.transform).gameObject.AddComponent<Collider>();
            // Registered as "Levels/Location0" to "Levels/Location2", holding levels 1 to 3.
            Engine.AddResource("Levels/Location" + i, level.gameObject);

            // Wave i is a root holding two tanks, EnemyA and EnemyB, each tagged EnemyTank with 80
            // health and a Body collider on the Tank layer.
            var wave = Engine.MarkAsset(new GameObject("Tank " + i)).transform;
            foreach (var name in new[] { "EnemyA", "EnemyB" })
            {
                var tank = Add<Tank>(name, wave);
                tank.tag = "EnemyTank";
                tank.m_health = 80;
                Add<Collider>("Body", tank.transform).gameObject.layer = tankLayer;
            }
            Engine.AddResource("TankWaves/Tank " + i, wave.gameObject);
        }
        foreach (var name in new[] { "Shield", "Speed" })
        {
            var bonus = Asset<Bonus>(name);
            bonus.m_liveTime = 10;
            bonus.gameObject.AddComponent<Collider>();
            // Playing the "Hide" state sends OnEndHideAnimation to the bonus 0.5 s later, through
            // the Animator's scheduled events.
            bonus.gameObject.AddComponent<Animator>().events = new[]
            {
                new AnimationEvent { stateName = "Hide", time = 0.5f, functionName = "OnEndHideAnimation" }
            };
            // Registered as "Bonuses/Shield" and "Bonuses/Speed".
            Engine.AddResource("Bonuses/" + name, bonus.gameObject);
        }
    }
}
