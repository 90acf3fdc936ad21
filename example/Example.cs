// Example host: plays the part of the Unity host. It builds the game's two scenes in code, wired
// as the inspector would wire them, runs the frames, and turns typed commands into the clicks,
// keys and messages that a player, the phone and the world would give.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Invector.vCharacterController;
using Invector.vCharacterController.AI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene by creating objects and assigning the scene scripts' fields directly.
/// Engine.LoadScene runs these builders with its building flag set, so no Awake runs until the
/// whole scene exists and its root objects are woken.
/// </summary>
public static class Scenes
{
    /// <summary>The scenes of the build: 0 the menu, 1 the gameplay.</summary>
    public static void Register()
    {
        // Only the builders are stored, and a scene is built afresh each time Engine.LoadScene is
        // called for its index.
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Gameplay;
    }

    /// <summary>
    /// Creates an object named name at local position (x, y, z) under parent, or at the scene root
    /// when parent is null. Objects made inactive here are skipped when the scene is woken and stay
    /// asleep until SetActive(true).
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // Parenting comes before the position is set, so x, y, z are taken relative to the parent:
        // WheelFL at (-1, 0, 1.5) lands 1.5 ahead of the car's origin.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent = null) => Make(name, parent: parent).AddComponent<Text>();

    /// <summary>
    /// Menu scene: the MenuManger fields get the panels, models, labels and buttons. Store, levels,
    /// loading and the model holder start inactive, so Main is the panel showing.
    /// </summary>
    public static void Menu()
    {
        var m = Make("MenuManager").AddComponent<MenuManger>();
        m.main = Make("Main");
        m.store = Make("Store", active: false);
        m.levels = Make("Levels", active: false);
        m.loading = Make("Loading", active: false);
        m.Model = Make("Models", active: false);
        // One price per model: Model1 is worth 0, Model2 100 and Model3 500. Only Model1 starts
        // active.
        int[] worth = { 0, 100, 500 };
        m.Models = worth.Select((w, i) =>
        {
            var model = Make("Model" + (i + 1), parent: m.Model, active: i == 0);
            model.AddComponent<ModelSpecs>().Worth = w;
            return model;
        }).ToArray();
        m.CashText = Label("CashText");
        m.WorthText = Label("WorthText");
        m.CheckText = Label("CheckText");
        m.sound = Label("SoundText");
        m.rewardbtn = Make("RewardButton");
        m.LockImage = Make("LockImage");
        m.AcceptBtn = Make("AcceptButton");
        m.LockGun = Make("LockGun", active: false);
        m.AcceptGun = Make("AcceptGun");
        m.levelsbtn = Make("LevelButtons", parent: m.levels);
        // Level1 to Level5 are created non-interactable, and they sit under Levels, which starts
        // inactive.
        for (int i = 1; i <= 5; i++) Make("Level" + i, parent: m.levelsbtn).AddComponent<Button>().interactable = false;
        Make("QuitButton").AddComponent<QuitButton>();
    }

    public static void Gameplay()
    {
        Make("Map", tag: "Map").AddComponent<CanvasGroup>();
        var manager = Make("GameManager");
        var game = manager.AddComponent<GameManager>();
        // GameManager and gamplaymanager share one object, and GameManager.Manager points at that
        // component.
        game.Manager = manager.AddComponent<gamplaymanager>();
        manager.AddComponent<AudioSource>();
        // Each overlay is a root object carrying a Menu1. Only the gameplay menu starts active,
        // and gamplaymanager.OtherMenuopen activates a Menu1's object and sets
        // NativeAds.isnativeshow.
        Menu1 Overlay(string name, bool active) => Make(name, active: active).AddComponent<Menu1>();
        game.Levelclear_menu = Overlay("LevelClearMenu", false);
        game.Pause_Menu = Overlay("PauseMenu", false);
        game.GameOver_Menu = Overlay("GameOverMenu", false);
        game.gameplaymenu = Overlay("GameplayMenu", true);
        game.ShowLifePanel = Make("LifePanel", active: false);
        game.Close = Make("Close", active: false);

        var timer = Make("Timer").AddComponent<ShowingTime>();
        timer.startTime = 120;
        timer.timerText = Label("TimerText");

        var level = Make("Level").AddComponent<GameStateChecker>();
        // Engine.Prefab takes Smoke out of the scene before its ParticleSystem is added, so it
        // never gets frames and is only held as an asset by each JumpEffectScript.
        var smoke = Engine.Prefab(Make("Smoke"));
        smoke.AddComponent<ParticleSystem>();
        var landing = new AudioClip { name = "Landing" };
        level.PlayerCharacter = new[] { 1, 2, 3 }.Select(i =>
        {
            // All three players stand at (0, 0, 20). Their colliders overlap, but none is a
            // trigger, so no trigger messages pass between them.
            var player = Make("Player" + i, 0, 0, 20, tag: "Player");
            player.AddComponent<Collider>();
            player.AddComponent<vThirdPersonController>().currentHealth = 100;
            player.AddComponent<AudioSource>();
            var jump = player.AddComponent<JumpEffectScript>();
            jump.particle = smoke;
            jump.Jumpeffectsound = landing;
            return player;
        }).ToArray();
        level.countDown = timer;
        level.EnemyCounter = 2;
        level.EnemyHealth = new[] { 1, 2 }.Select(i =>
        {
            // Enemy1 stands at (10, 0, 40) and Enemy2 at (20, 0, 40). Each has a HealthBar child
            // with an Image and enemyhealth.
            var enemy = Make("Enemy" + i, 10 * i, 0, 40);
            var ai = enemy.AddComponent<v_AIController>();
            ai.currentHealth = ai.maxHealth = 100;
            var bar = Make("HealthBar", parent: enemy);
            bar.AddComponent<Image>();
            bar.AddComponent<enemyhealth>();
            return ai;
        }).ToArray();

        var route = new[] { Make("WP1", 100, 0, 0), Make("WP2", 100, 0, 60), Make("WP3", 160, 0, 60) }.Select(w => w.transform).ToArray();
        var car = Make("Car", tag: "Vehicle");
        car.AddComponent<Rigidbody>();
        var area = car.AddComponent<Collider>();
        // The car's box is a 3 by 2 by 8 trigger, so it raises trigger messages with any collider
        // it overlaps.
        area.isTrigger = true;
        area.size = new Vector3(3, 2, 8);
        var drive = car.AddComponent<AdvancedVehicleAI>();
        Transform Part(string name, float x, float z, Transform parent) => Make(name, x, 0, z, parent.gameObject).transform;
        drive.WheelFLTransformS = Part("WheelFL", -1, 1.5f, car.transform);
        drive.WheelFRTransformS = Part("WheelFR", 1, 1.5f, car.transform);
        // The front wheel meshes are zero-offset children of WheelFL and WheelFR. The rear wheels
        // use one object each for both the collider and the mesh.
        drive.WheelFLTransform = Part("WheelFLMesh", 0, 0, drive.WheelFLTransformS);
        drive.WheelFRTransform = Part("WheelFRMesh", 0, 0, drive.WheelFRTransformS);
        drive.WheelRLTransform = Part("WheelRL", -1, -1.5f, car.transform);
        drive.WheelRRTransform = Part("WheelRR", 1, -1.5f, car.transform);
        drive.WheelFL = drive.WheelFLTransformS.gameObject.AddComponent<WheelCollider>();
        drive.WheelFR = drive.WheelFRTransformS.gameObject.AddComponent<WheelCollider>();
        drive.WheelRL = drive.WheelRLTransform.gameObject.AddComponent<WheelCollider>();
        drive.WheelRR = drive.WheelRRTransform.gameObject.AddComponent<WheelCollider>();
        drive.HeadLights = Make("HeadLights", parent: car, active: false);
        drive.BrakeLights = Make("BrakeLights", parent: car, active: false);
        drive.BlinkerLeft = Make("BlinkerLeft", parent: car, active: false);
        drive.BlinkerRight = Make("BlinkerRight", parent: car, active: false);
        drive.wayPoints = route;
        drive.UseHeadLights = true;
        drive.PointRemainingDistance = 5;
        drive.maxTorque = 400;
        drive.steerValue = 30;
        drive.brakeValue = 1000;
        drive.topSpeed = 20;
        // Prefab is called only after all the wiring is done. It pulls the car and its children
        // out of Engine.objects, so the car itself never runs. Engine.Clone remaps each copy's
        // fields, such as the wheels, to the clone's own children, while wayPoints still point at
        // the scene's waypoints.
        Engine.Prefab(car);
        var spawner = Make("TrafficSpawner", 100, 0, -60).AddComponent<TrafficInstantiate>();
        spawner.Prefab = car;
        spawner.ttransform = spawner.transform;
        // TrafficEnd's 1-unit trigger overlaps a car whose centre comes within half the summed
        // sizes of (200, 0, -60): less than 2 on x, 1.5 on y and 4.5 on z.
        var end = Make("TrafficEnd", 200, 0, -60);
        end.AddComponent<Collider>().isTrigger = true;
        end.AddComponent<DestroyedTraffic>();

        // Engine.Click finds this camera by its tag. With no rotation, it casts rays along +z from
        // (x, y, -10), so "click -3 0" hits Shield, whose box spans x from -4 to -2, and "click 3
        // 0" hits Crate, which spans 2.5 to 3.5.
        Make("Main Camera", 0, 0, -10, tag: "MainCamera").AddComponent<Camera>();
        var shield = Make("Shield", -3, 0, 0);
        shield.AddComponent<Collider>().size = new Vector3(2, 2, 2);
        shield.AddComponent<ForceField>();
        shield.AddComponent<ImpactOnClick>();
        var crate = Make("Crate", 3, 0, 0);
        crate.AddComponent<Collider>();
        crate.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        crate.AddComponent<ReleaseOnClick>();
        var hero = Make("Hero", -20, 0, 20);
        hero.AddComponent<PlayersModelActive>().PlayerModel = Make("HeroModel", parent: hero);

        var ads = Make("NativeAds").AddComponent<NativeAds>();
        ads.istest = true;
        ads.nativepanel = Make("AdPanel");
        ads.NativePanelgo = Make("NativePanel", parent: ads.nativepanel);
        // Creates a RawImage under NativePanel and stores it in a non-public NativeAds field by
        // reflection. If NativeAds lacks the named field, GetField returns null and SetValue
        // throws.
        RawImage View(string name, string field)
        {
            var view = Make(name, parent: ads.NativePanelgo).AddComponent<RawImage>();
            typeof(NativeAds).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ads, view);
            return view;
        }
        View("AdImage", "imagemainbody");
        ads.icon = View("AdIcon", "imageicon").gameObject;
        ads.adchoicebtnobjectgo = View("AdChoices", "imageadchoice").gameObject;
        ads.headlinetxt = Label("AdHeadline", ads.NativePanelgo);
        ads.bodytxt = Label("AdBody", ads.NativePanelgo);
        ads.CallToActionText = Label("AdCallToAction", ads.NativePanelgo);
        ads.calltoactionbtnobjectgo = ads.CallToActionText.gameObject;
        Make("Ads").AddComponent<Adsinitialization>().istest = true;
    }
}

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        // Hands AndroidTool a callback for AndroidToolEnum.None that prints "Reward granted" when
        // it is invoked.
        AndroidTool.single.CallAdEvent(AndroidToolEnum.None, () => Console.WriteLine("Reward granted"));
        Engine.LoadScene(0);
        // One frame after loading runs Start on the scene's scripts before the first command.
        Engine.Frame();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // With redirected input, each line is echoed, so the output reads as a transcript.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A failing command, such as a bad number or an unknown key name, prints its
                // message, and the loop goes on.
                if (words.Length > 0) Command(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("Cannot do '" + line + "': " + e.Message);
            }
        }
    }

    static void Command(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // Runs the given seconds times 60 frames of 1/60 s each, rounded: "wait 0.5" runs
                // 30 frames. The loop stops early if the game quits.
                for (int n = (int)Math.Round(double.Parse(w[1], CultureInfo.InvariantCulture) * 60); n > 0 && !Engine.quit; n--) Engine.Frame();
                return;
            case "key":
                // The key counts as pressed for this one frame only, because Frame clears it. A
                // name that KeyCode lacks makes Enum.Parse throw.
                Input.keyDown = Enum.Parse<KeyCode>(w[1]);
                Engine.Frame();
                return;
            case "click":
                Input.mousePosition = (Vector3)Engine.Parse(w[1] + " " + w[2] + " 0", typeof(Vector3));
                Input.mouseUp = true;
                Engine.Frame();
                return;
            case "look":
                Look(w[1]);
                return;
            case "set":
                // Everything after the member name is rejoined, so a Vector3 can be given as three
                // words.
                Set(w[1], w[2], string.Join(" ", w.Skip(3)));
                return;
        }
        // Otherwise, the first word names an object and the second a message. An optional third
        // word is the argument, which Engine.Call converts to the receiver's parameter type.
        var go = Find(w[0]);
        if (go == null || w.Length < 2) Console.WriteLine("Unknown command or object: " + w[0]);
        else if (!go.activeInHierarchy) Console.WriteLine(w[0] + " is not active");
        else go.SendMessage(w[1], w.Length > 2 ? w[2] : null);
    }

    /// <summary>
    /// Looks only at Engine.objects, so prefabs are not found. When several objects share a name,
    /// such as spawned clones, the first one made wins.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    static Type TypeNamed(string name) =>
        new[] { typeof(Engine).Assembly, typeof(GameManager).Assembly }.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name);

    /// <summary>Sets a public field or property of a component of the object, or a public static of the class.</summary>
    static void Set(string target, string member, string value)
    {
        var go = Find(target);
        // Instance members are searched only when an object was found, so a class name reaches
        // statics alone.
        var flags = BindingFlags.Public | BindingFlags.Static | (go == null ? 0 : BindingFlags.Instance);
        // Without an object, the loop runs once with a null owner, and the type comes from the
        // class name.
        foreach (var owner in go != null ? go.GetComponents<Component>() : new Component[] { null })
        {
            // Components are tried in order, Transform first. The first one with a matching field
            // or writable property takes the value.
            var type = owner?.GetType() ?? TypeNamed(target);
            if (type?.GetField(member, flags) is FieldInfo f) { f.SetValue(owner, Engine.Parse(value, f.FieldType)); return; }
            if (type?.GetProperty(member, flags) is PropertyInfo p && p.CanWrite) { p.SetValue(owner, Engine.Parse(value, p.PropertyType)); return; }
        }
        Console.WriteLine("Unknown object or member: " + target + " " + member);
    }

    /// <summary>The screen of this host: whether the object is active, and what its components hold.</summary>
    static void Look(string target)
    {
        var go = Find(target);
        if (go != null)
        {
            Console.WriteLine(target + ": active " + go.activeInHierarchy + " (self " + go.activeSelf + "), tag " + go.tag);
            foreach (var c in go.GetComponents<Component>()) Console.WriteLine("  " + c.GetType().Name + Members(c.GetType(), c, BindingFlags.Instance | BindingFlags.Static));
        }
        else if (TypeNamed(target) is Type t) Console.WriteLine(target + Members(t, null, BindingFlags.Static));
        else Console.WriteLine("Unknown object or class: " + target);
    }

    /// <summary>
    /// Members declared on these base types are left out, so each component lists what its own
    /// classes add.
    /// </summary>
    static readonly Type[] engineBases = { typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

    static string Members(Type type, object owner, BindingFlags flags)
    {
        // Fields and readable properties without index parameters are shown. Methods and other
        // members map to null and are dropped.
        var values = type.GetMembers(flags | BindingFlags.Public).Where(m => !engineBases.Contains(m.DeclaringType)).Select(m =>
            m is FieldInfo f ? m.Name + " " + Show(f.GetValue(owner))
            : m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0 ? m.Name + " " + Show(p.GetValue(owner)) : null);
        return ": " + string.Join(", ", values.Where(v => v != null));
    }

    /// <summary>
    /// Strings are checked before IEnumerable because a string is also a sequence of chars and
    /// would otherwise print as [a, b, c]. Other sequences are shown element by element,
    /// recursively.
    /// </summary>
    static string Show(object value) =>
        value is string s ? "\"" + s + "\""
        : value is IEnumerable e ? "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]"
        : value?.ToString() ?? "null";
}
