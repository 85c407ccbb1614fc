/*
 * Drives the game only through typed command lines such as "tap", "wait", "slide" and "key",
 * passed one by one to Program.Command, and checks the result by finding objects by name in
 * Engine.Objects and reading PlayerPrefs and Time.timeScale. Menu boots the two scenes, and Play
 * and Win replay the same steps each test needs to start or finish a level. Engine objects,
 * PlayerPrefs, Time.timeScale and Console.Out are shared static state, so parallel test runs are
 * turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test boots play/'s two scenes and plays them through its typed commands.
public class GameTests
{
    /// <summary>
    /// Commands run in the given order, so each line sees the state the lines before it left.
    /// </summary>
    static void Run (params string[] lines)
    {
        foreach (var line in lines)
            Program.Command(line);
    }

    /// <summary>
    /// The first object with the name wins, and a missing name gives null, so Shown and Label then
    /// throw while Shows does not.
    /// </summary>
    static GameObject Find (string name) => Engine.Objects.FirstOrDefault(o => o.name == name);
    static string Shown (string name) => Find(name).GetComponent<Text>().text;
    /// <summary>
    /// The null-conditional and == true make a missing object count as hidden instead of throwing.
    /// </summary>
    static bool Shows (string name) => Find(name)?.activeInHierarchy == true;
    static int Count (string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
    /// <summary>
    /// The number is the button's place on the current page, not the level: on page two, button 1
    /// is labelled "11".
    /// </summary>
    static string Label (int button) => Find("Level" + button).transform.GetChild(0).GetComponent<Text>().text;
    static bool Open (int button) => Find("Level" + button).GetComponent<Button>().interactable;

    // The main menu, with LevelsCompleted saved by an earlier run (0: the first run).
    static void Menu (int completed = 0)
    {
        // The saved value is written after Boot, so scene 0 is loaded again and a frame is run
        // before the menu is checked.
        Engine.Boot(Scenes.MainMenu, Scenes.Game);
        if (completed > 0)
        {
            PlayerPrefs.SetInt("LevelsCompleted", completed);
            SceneManager.LoadScene(0);
            Engine.Frame();
        }
        Engine.Frame();
    }

    /// <summary>
    /// The 2.1 s wait covers the loading: the game scene is not active after 1.9 s but is after 2.1
    /// s, as ChoosingALevelOpensItsMission checks.
    /// </summary>
    static void Play (string choice = "tap Level1") => Run(choice, "wait 2.1", "tap LetsGo");

    /// <summary>
    /// One second passes before each shot, so Shoot(5) takes 5 s of game time.
    /// </summary>
    static void Shoot (int seconds)
    {
        for (int i = 0; i < seconds; i++)
            Run("wait 1", "tap Shoot");
    }

    // Level 1: a shot each second hits the cars, then a rocket meets the chopper.
    static void Win ()
    {
        Play();
        Shoot(6);
        Run("wait 1.6", "tap Missile", "wait 2.5");
    }

    static void GameOver ()
    {
        // One more second lets the end of the game show its panel before the checks.
        Run("wait 1");
        Assert.True(Shows("GameOverPanel"));
        Assert.False(Shows("HudPanel"));
    }

    /// <summary>
    /// Output is caught in a StringWriter, and finally puts the old Console.Out back even when the
    /// command throws, so later tests print normally.
    /// </summary>
    static string Printed (string line)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Run(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// For example, 6 cars and 1 chopper hit with a start of 200 give 200 + 60 + 50 = 310.
    /// </summary>
    static int Reward (int start) => start + GameManager.CarsHitted * 10 + GameManager.ChoppersHitted * 50;

    [Fact]
    public void LevelButtonsUnlockAndPage ()
    {
        Menu();
        Assert.True(Open(1));
        Assert.False(Open(2));
        Run("tap NextPage");
        Assert.Equal("1", Label(1));

        // A saved 11 opens every button up to level 11: all of page one, but only the first button
        // on page two.
        Menu(11);
        Assert.True(Open(10));
        Run("tap NextPage");
        Assert.Equal("11", Label(1));
        Assert.Equal("20", Label(10));
        Assert.True(Open(1));
        Assert.False(Open(2));
        Run("tap PrevPage");
        Assert.Equal("10", Label(10));
        Assert.True(Open(10));
    }

    [Fact]
    public void ChoosingALevelOpensItsMission ()
    {
        Menu(3);
        Run("tap Level3");
        Assert.True(Shows("LoadingPanel"));
        Run("wait 1.9");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run("wait 0.2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.StartsWith("Shoot 15 Cars and 3 Choppers", Shown("InstructionsText"));
    }

    [Fact]
    public void LetsGoGrantsAndStarts ()
    {
        Menu();
        Run("tap Level1", "wait 3");
        // Before LetsGo the car stays at z 0 even after 3 s; it moves only once the game starts.
        Assert.Equal(0, Find("PlayerCar").transform.position.z);
        Run("tap LetsGo", "wait 2");
        Assert.True(Shows("HudPanel"));
        Assert.False(Shows("PreStartPanel"));
        Assert.Equal("100", Shown("Ammo"));
        Assert.Equal("1", Shown("Rockets"));
        Assert.Equal("You Are Awarded 100 free Ammo and 1 Rockets!", Shown("MessageGO"));
        Assert.InRange(Find("PlayerCar").transform.position.z, 490, 510);
        Assert.NotNull(Find("TrafficCar(Clone)"));
    }

    [Fact]
    public void ShotsSpendAmmoAndKeepTheFireRate ()
    {
        Menu();
        Play();
        Run("tap Shoot", "tap Missile", "tap Shoot");
        Assert.Equal(98, PlayerPrefs.GetInt("Ammo"));
        Assert.Equal(2, Count("Bullet"));
        Assert.Equal(0, PlayerPrefs.GetInt("Rockets"));
        Assert.Equal(0, Count("Missile"));
        // This shot leaves 97 ammo, which the 97 taps below spend, so the last tap finds none and
        // adds no bullet.
        Run("wait 0.6", "tap Missile", "tap Shoot");
        Assert.Equal(4, Count("Bullet"));
        Assert.Equal(0, Count("Missile"));
        for (int i = 0; i < 97; i++)
            Run("tap Shoot");
        Run("wait 0.6", "tap Shoot");
        Assert.Equal(0, PlayerPrefs.GetInt("Ammo"));
        Assert.Equal(4, Count("Bullet"));
    }

    [Fact]
    public void MissionAccomplishedPaysAndUnlocks ()
    {
        Menu();
        Win();
        Assert.True(Shows("CompletePanel"));
        Assert.Equal("Mission Accomplished!", Shown("MessageGO"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(Reward(200), PlayerPrefs.GetInt("XP"));
        Assert.Equal(Reward(2000), PlayerPrefs.GetInt("Coins"));
        // A first win of level 1 saves 2; replaying level 1 with 3 already saved keeps 3.
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsCompleted"));
        Assert.Contains("XP: " + Reward(200), Printed("tap Leaderboard"));

        // A replay unlocks nothing more.
        Menu(3);
        Win();
        Assert.Equal(3, PlayerPrefs.GetInt("LevelsCompleted"));
    }

    [Fact]
    public void EachLossOpensGameOver ()
    {
        // Fuel: level 2 needs 10 cars and 2 choppers, and five hits' bonus time outlasts the fuel.
        Menu(2);
        Play("tap Level2");
        Shoot(5);
        // The waits and shots add up to 5 + 2.6 + 6.5 = 14.1 s, past the 12 s timer, yet the fuel
        // runs out first because the hits added bonus time.
        Run("wait 2.6", "tap Missile", "wait 6.5");
        Assert.Equal("Out Of Fuel!", Shown("MessageGO"));
        GameOver();

        // Time: the chopper is shot down and no car is hit.
        Menu();
        Play();
        // 7.6 + 4.6 = 12.2 s passes the 12 s timer with no car hit, so no bonus time is added and
        // the timer ends at zero.
        Run("wait 7.6", "tap Missile", "wait 4.6");
        Assert.Equal("00:00", Shown("TimerText"));
        GameOver();

        Menu();
        Play();
        // LetsGo grants 100 ammo, so 100 taps with no wait spend all of it.
        for (int i = 0; i < 100; i++)
            Run("tap Shoot");
        Run("wait 0.1");
        Assert.Equal("Out Of Ammo!", Shown("MessageGO"));
        GameOver();

        Menu();
        Play();
        // With nothing shot, the player is caught before the 12 s timer runs out.
        Run("wait 11.5");
        Assert.Equal("Busted!", Shown("MessageGO"));
        Assert.True(Shows("DestroyedPlayerCar"));
        Assert.False(Shows("Car0"));
        GameOver();

        // Out of rockets waits for the rocket in flight.
        Menu();
        Play();
        // The only rocket is fired at 1 s; the game ends only between 2 and 3.1 s after the
        // launch.
        Run("wait 1", "tap Missile", "wait 2");
        Assert.False(Shows("GameOverPanel"));
        Run("wait 1.1");
        Assert.Equal("Out Of Ammo!", Shown("MessageGO"));
        GameOver();
    }

    [Fact]
    public void EndlessHasNoMissionAndPaysItsGameOver ()
    {
        Menu();
        Run("tap Endless");
        Assert.True(Shows("LoadingPanel"));
        // Endless was already tapped, so "wait 0" takes the place of the level tap in Play.
        Play("wait 0");
        Assert.StartsWith("Shoot Choppers and Cars Unless", Shown("InstructionsText"));
        Run("wait 1", "tap Shoot", "wait 0.1");
        Assert.Equal("Unlimited", Shown("Ammo"));
        Assert.Equal("Unlimited", Shown("Rockets"));
        Assert.Equal(2, Count("Bullet"));
        // Endless play never writes the Ammo key.
        Assert.False(PlayerPrefs.HasKey("Ammo"));
        Run("wait 11.3");
        Assert.True(Shows("GameOverPanel"));
        Assert.Equal(Reward(200), PlayerPrefs.GetInt("XP"));
        Assert.Contains("XP: " + Reward(200), Printed("tap Leaderboard"));
    }

    [Fact]
    public void MenuButtonsMoveBetweenPanels ()
    {
        Menu();
        Play();
        Run("wait 1", "tap Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shows("PausePanel"));
        Assert.False(Shows("HudPanel"));
        Run("tap Options");
        Assert.True(Shows("OptionsPanel"));
        Run("tap Close");
        Assert.False(Shows("OptionsPanel"));
        Run("tap Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shows("HudPanel"));
        // Restart and Home both leave Time.timeScale at 1 even though Pause set it to 0.
        Run("tap Pause", "tap Restart", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shows("PreStartPanel"));
        Assert.Equal(0, Find("PlayerCar").transform.position.z);
        Run("tap LetsGo", "tap Pause", "tap Home", "wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);

        // Home went back to the menu scene, so Win can tap Level1 again; Next then opens level 2.
        Win();
        Run("tap Next", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.StartsWith("Shoot 10 Cars and 2 Choppers", Shown("InstructionsText"));
    }

    [Fact]
    public void FifthHitGrantsBonusTimeOnce ()
    {
        // The level's band, then endless; the timer starts at 12 s.
        foreach (var (completed, pages, choice, bonus) in new[] { (0, 0, "tap Level1", 10), (21, 2, "tap Level1", 8), (51, 5, "tap Level1", 7), (0, 0, "tap Endless", 10) })
        {
            Menu(completed);
            for (int i = 0; i < pages; i++)
                Run("tap NextPage");
            Play(choice);
            Shoot(5);
            Run("wait 0.5");
            Assert.True(Shows("TimerReset"));
            // Example: 12 − (5 + 0.5) + 10 = 16.5 s reads "00:16", and 1.2 s later 15.3 s reads
            // "00:15".
            Assert.Equal($"00:{6 + bonus:00}", Shown("TimerText"));
            Run("wait 1.2");
            Assert.False(Shows("TimerReset"));
            Assert.Equal($"00:{5 + bonus:00}", Shown("TimerText"));
        }
    }

    [Fact]
    public void SlidersSetTheVolumesAFrameLate ()
    {
        Menu();
        Play();
        Run("tap Pause", "tap Options", "slide MusicSlider 0.5", "slide SoundSlider 0.25");
        Engine.Frame();
        var music = Find("BgAds").GetComponent<AudioSource>();
        // After one frame the volume is still 0; the slider values reach the sources only on the
        // next frame.
        Assert.Equal(0, music.volume);
        Engine.Frame();
        Assert.Equal(0.5f, music.volume);
        Assert.Equal(0.25f, Find("Ads").GetComponent<AudioSource>().volume);
        Run("tap Close", "tap Restart", "wait 0.1");
        Assert.Equal(0.5f, Find("MusicSlider").GetComponent<Slider>().value);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Sounds"));
    }

    [Fact]
    public void TrackFollowsTheModeAndTheCar ()
    {
        List<GameObject> Rooms () => Engine.Objects.Where(o => o.name.StartsWith("Mode")).ToList();
        // Mode 1 is chosen last, so the LetsGo run below starts in mode 1.
        for (int mode = 3; mode >= 1; mode--)
        {
            Menu();
            Run($"tap Mode{mode}", "tap Level1", "wait 2.1");
            for (int start = 1; start <= 3; start++)
                Assert.Equal(start == mode, Shows("RoomStart" + start));
            Assert.Equal(2, Rooms().Count);
            Assert.All(Rooms(), room => Assert.StartsWith($"Mode{mode}Room", room.name));
        }
        Run("tap LetsGo", "key C", "wait 11");
        var rooms = Rooms();
        Assert.Equal(new[] { 3834f, 6390f }, rooms.Select(r => r.transform.position.z));
        // Mode 1 was chosen, yet after the C key the farther room is a mode 3 room.
        Assert.StartsWith("Mode3Room", rooms[1].name);
    }

    [Fact]
    public void ChopperAndWreck ()
    {
        Menu();
        Play();
        Run("wait 1", "tap Shoot", "wait 1.2");
        var wreck = Find("Wreck(Clone)");
        Assert.True(wreck.GetComponent<Rigidbody>().velocity.x > 0);
        Run("wait 2.1");
        // The wreck is gone 3.3 s after the shot.
        Assert.DoesNotContain(wreck, Engine.Objects);

        Run("wait 3.3", "tap Missile");
        var chopper = Find("Chopper(Clone)");
        var missiles = new HashSet<GameObject>();
        // Each second is 60 direct frames, and the set keeps every enemy missile seen in any
        // frame, so missiles already destroyed still count once.
        void Watch (float seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                Engine.Frame();
                missiles.UnionWith(GameObject.FindGameObjectsWithTag("EnemyMissile"));
            }
        }
        Watch(1);
        Assert.Equal("1 / 1", Shown("ChopperHits"));
        Assert.True(chopper.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(chopper.GetComponent<Rigidbody>().useGravity);
        Watch(2);
        Assert.DoesNotContain(chopper, Engine.Objects);
        Assert.Equal(3, missiles.Count);
    }

    [Fact]
    public void CarChoiceAndGarageFloor ()
    {
        Menu();
        var floor = Find("GarageFloor").transform;
        var turned = floor.rotation.eulerAngles.y;
        Run("wait 1");
        // The garage floor turns about 15 degrees in one second.
        Assert.InRange(floor.rotation.eulerAngles.y - turned, 14.9f, 15.1f);
        Run("tap Car1", "tap Level1", "wait 2.1");
        Assert.True(Shows("Car1"));
        Assert.False(Shows("Car0"));
    }
}
