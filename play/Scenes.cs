// The host's part: builds the game's two scenes in code, as their scene files would. Art and sound
// are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // Build index 0.
    public static void MainMenu ()
    {
        var canvas = Make("Canvas");
        var menu = Make("MainMenuManager").AddComponent<MainMenuManager>();
        menu.LoadingPanel = Make("LoadingPanel", canvas, active: false);
        Tap("Endless", canvas, menu.PlayEndless);
        for (int i = 0; i < 2; i++)
        {
            // A copy per iteration: the lambda would otherwise capture the one shared loop
            // variable, and every button would select car 2.
            int car = i;
            Tap("Car" + car, canvas, () => menu.SelectCar(car));
        }
        for (int i = 1; i <= 3; i++)
        {
            int mode = i;
            Tap("Mode" + mode, canvas, () => menu.SelectMode(mode));
        }
        var levels = Make("LevelsManager").AddComponent<LevelsManager>();
        levels.Ads = levels.gameObject.AddComponent<AudioSource>();
        levels.ButtonClick = new AudioClip { name = "ButtonClick" };
        levels.Levels = new List<GameObject>();
        // Ten level buttons: LevelN passes the zero-based N - 1, so Level3 calls LevelSelection(2)
        // while its Number label shows 3.
        for (int i = 0; i < 10; i++)
        {
            int index = i;
            var button = Tap("Level" + (i + 1), canvas, () => levels.LevelSelection(index));
            Make("Number", button.gameObject).AddComponent<Text>().text = (i + 1).ToString();
            levels.Levels.Add(button.gameObject);
        }
        Tap("NextPage", canvas, levels.NextPage);
        Tap("PrevPage", canvas, levels.PrevPage);
        Make("GarageFloor").AddComponent<GarageFloorRotate>();
    }

    // Build index 1. Driving straight, both bullets meet a car spawned ahead, a rocket meets a
    // chopper, and a chopper's missile meets the player's car.
    public static void Game ()
    {
        var car = Make("PlayerCar");
        // At 250 a second the car covers about 4.2 units in each frame of Step.
        car.AddComponent<PlayerController>().Speed = 250;
        // A trigger sphere of radius 10, so the car is told when an EnemyMissile comes within 11
        // units, 10 plus the missile's radius of 1.
        Sphere(car, 10, true);
        var ground = car.AddComponent<GroundController>();
        var game = Make("GameManager").AddComponent<GameManager>();
        game.Cars = new[] { Make("Car0", car, active: false), Make("Car1", car, active: false) };
        // Offsets are from the car's position: with the car at the origin, the left bullet starts
        // at (-5, 0, 10).
        game.BulletPosLeft = Make("BulletPosLeft", car, -5, 0, 10).transform;
        game.BulletPosRight = Make("BulletPosRight", car, 5, 0, 10).transform;
        game.MuzzleLeft = Make("MuzzleLeft", car, -5, 0, 10, false);
        game.MuzzleRight = Make("MuzzleRight", car, 5, 0, 10, false);
        game.MuzzleMissile = Make("MuzzleMissile", car, 0, 5, 10, false);
        game.DestroyedPlayerCar = Make("DestroyedPlayerCar", car, active: false);
        // The camera rides 50 behind the car, so Engine.Frame sends OnBecameInvisible to objects
        // once their z falls more than 50 behind the car's.
        var view = Make("Main Camera", car, 0, 50, -50);
        // Camera.main finds a camera only by this tag.
        view.tag = "MainCamera";
        var camera = view.AddComponent<Camera>();
        camera.orthographicSize = 50;
        camera.aspect = 1.6f;

        ground.RoomsStart = new GameObject[3];
        for (int i = 0; i < 3; i++)
            ground.RoomsStart[i] = Make("RoomStart" + (i + 1), active: i == 0);
        ground.Mode1Rooms = Rooms("Mode1Room");
        ground.Mode2Rooms = Rooms("Mode2Room");
        ground.Mode3Rooms = Rooms("Mode3Room");
        ground.availableRooms = ground.Mode1Rooms;
        ground.currentRooms = new List<GameObject>();

        // A bullet flies 1000 a second for 2 seconds, 2000 units in all, enough to reach a car
        // spawned 1000 ahead of the player within about a second.
        Set(game, "Bullet", Shot("Bullet", 1000, 2));
        Set(game, "Missile", Shot("Missile", 1000, 3));
        game.TimeLeft = 12;
        game.BgAds = Make("BgAds").AddComponent<AudioSource>();
        game.Ads = Make("Ads").AddComponent<AudioSource>();
        game.ButtonClick = new AudioClip { name = "ButtonClick" };
        game.Rocket = new AudioClip { name = "Rocket" };
        game.GunShot = new AudioClip { name = "GunShot" };
        game.Explosion = new AudioClip { name = "Explosion" };

        var canvas = Make("Canvas");
        // panels[0] to panels[4] below follow the order of names.
        var panels = new GameObject[5];
        string[] names = { "PreStartPanel", "HudPanel", "PausePanel", "CompletePanel", "GameOverPanel" };
        for (int i = 0; i < 5; i++)
            panels[i] = Make(names[i], canvas);
        game.MenuPanels = panels;
        // Each button's name is also the id passed to MenuButtonClick, so Restart sends the same
        // id from the pause and game-over panels; a foreach variable is fresh on each pass, so no
        // copy is needed here.
        void Menu (GameObject panel, params string[] pids)
        {
            foreach (var pid in pids)
                Tap(pid, panel, () => game.MenuButtonClick(pid));
        }
        game.InstructionsText = Label("InstructionsText", panels[0]);
        Menu(panels[0], "LetsGo");
        game.CarHits = Label("CarHits", panels[1]);
        game.ChopperHits = Label("ChopperHits", panels[1]);
        game.TimerText = Label("TimerText", panels[1]);
        game.Coins = Label("Coins", panels[1]);
        game.Ammo = Label("Ammo", panels[1]);
        game.Rockets = Label("Rockets", panels[1]);
        game.TimerReset = Make("TimerReset", panels[1], active: false);
        game.FuelBar = Make("FuelBar", panels[1]).AddComponent<Slider>();
        game.FuelBar.value = 14;
        Tap("Shoot", panels[1], game.shoot);
        Tap("Missile", panels[1], game.shootMissile);
        Menu(panels[1], "Pause");
        Menu(panels[2], "Resume", "Restart", "Home", "Options");
        Menu(panels[3], "Next", "Home");
        // These buttons call GameManager's OnShowLeaderBoard, not the Leaderboard object's method
        // of that name.
        Tap("Leaderboard", panels[3], game.OnShowLeaderBoard);
        Menu(panels[4], "Restart", "Home");
        Tap("Leaderboard", panels[4], game.OnShowLeaderBoard);
        game.MessageGO = Label("MessageGO", canvas);
        game.MessageGO.gameObject.AddComponent<Animation>();
        var options = Make("OptionsPanel", canvas, active: false);
        game.MusicSlider = Make("MusicSlider", options).AddComponent<Slider>();
        game.SoundSlider = Make("SoundSlider", options).AddComponent<Slider>();
        Menu(options, "Close");
        Set(game, "OptionsPanel", options);
        Make("Leaderboard").AddComponent<Leaderboard>();

        // A solid sphere with a Rigidbody that ignores gravity, so the wreck moves only by a
        // velocity given to it.
        var wreck = Make("Wreck");
        wreck.AddComponent<DestroyedScript>();
        Sphere(wreck, 10);
        wreck.AddComponent<Rigidbody>().useGravity = false;
        var traffic = Make("TrafficCar");
        Sphere(traffic, 10);
        // As a prefab the wreck stays out of the scene; CarScript instantiates it where a hit car
        // was.
        traffic.AddComponent<CarScript>().Destroyed = Engine.Prefab(wreck);
        // Spawn keeps a prefab's own X and Y, so choppers appear 10 up.
        var chopper = Make("Chopper", y: 10);
        Sphere(chopper, 10);
        chopper.AddComponent<Rigidbody>().useGravity = false;
        var heli = chopper.AddComponent<HeliScript>();
        heli.Fire = Make("Fire", chopper, active: false);
        // The missile muzzle sits 5 below and 10 behind the chopper, toward the oncoming player.
        heli.MuzzleMissile = Make("MuzzleMissile", chopper, 0, -5, -10, false);
        // Speed -500 flies back along Z, so in 0.4 seconds a missile covers 200 units before it is
        // destroyed.
        heli.Missile = Shot("EnemyMissile", -500, 0.4f);
        var generator = Make("TrafficGenerator").AddComponent<TrafficGenerator>();
        generator.Cars = new[] { Engine.Prefab(traffic) };
        generator.Chopper = Engine.Prefab(chopper);
        // A car spawns every second and a chopper every 7.5 seconds, both 1000 ahead of the
        // player, once IsGameStarted is set.
        generator.CarRate = 1;
        generator.ChopperRate = 7.5f;
        generator.SpawnDistance = 1000;
    }

    static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        // Parenting comes first so that the next line's offset is taken from the parent's
        // position; a null parent keeps the object a root.
        go.transform.SetParent(parent?.transform);
        go.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y, z);
        // Inactive objects such as LoadingPanel get no Awake when the scene loads, only once
        // something later activates them.
        go.SetActive(active);
        return go;
    }

    static Button Tap (string name, GameObject parent, Action click)
    {
        var button = Make(name, parent).AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    static Text Label (string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static void Sphere (GameObject go, float radius, bool trigger = false)
    {
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        // A non-trigger sphere raises trigger messages only against a trigger, since Physics.Step
        // reports a pair only when one of the two is a trigger.
        sphere.isTrigger = trigger;
    }

    // A bullet, a rocket or a chopper's missile, tagged with its own name.
    static GameObject Shot (string name, float speed, float lifeTime)
    {
        var shot = Make(name);
        // The tag is what the hit checks read: CarScript looks for Bullet and PlayerController for
        // EnemyMissile.
        shot.tag = name;
        Sphere(shot, 1, true);
        var script = shot.AddComponent<BulletScript>();
        script.Speed = speed;
        script.LifeTime = lifeTime;
        // As a prefab the template is not in Engine.Objects, so it never gets Start and is never
        // destroyed by its own LifeTime; only clones fly.
        return Engine.Prefab(shot);
    }

    static GameObject[] Rooms (string name) =>
        new[] { Engine.Prefab(Make(name + "A")), Engine.Prefab(Make(name + "B")) };

    // A private [SerializeField] field, set by name as the scene file sets it.
    static void Set (object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
