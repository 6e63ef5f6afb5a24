// One short test a job, through the scenes that the example builds, with frames run as the host runs
// them; the leaderboard stand-in runs on 127.0.0.1 and the game's requests reach it by http_proxy.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The class's static constructor runs once for the whole test run. xUnit makes a fresh instance
/// for each test, and the assembly attribute above turns off parallel runs. So tests run one after
/// another, and they share the scene manager, PlayerPrefs, the HTTP proxy setting and the score
/// server's data.
/// </summary>
public class GameTests
{
    /// <summary>
    /// A fixed step of 1/30 s, so one second of game time is 30 calls to PlayerLoop.Frame.
    /// </summary>
    private const float Frame = 1f / 30;
    /// <summary>
    /// Each instance gets its own writer. A test's output therefore holds only what was printed
    /// since that test began, and tests can search it for lines such as "* vibrate" or "* scene:
    /// mainscene".
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    static GameTests()
    {
        // Port 0 lets the system pick a free port. The real address is only known once StartAsync
        // has finished, which is why the code waits before reading Urls.
        var server = ScoreServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        server.StartAsync().Wait();
        Environment.SetEnvironmentVariable("http_proxy", server.Urls.First());
        // Both variables are set before Scenes.Register and before any scene loads, so game code
        // that reads them during a test finds them set.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "vrshooter-tests-prefs.json"));
        Scenes.Register();
    }

    public GameTests() => Console.SetOut(output);

    private static void Run(float seconds)
    {
        // The bound is half a frame short of the target, so float rounding can't add or drop a
        // frame. Run(1) runs exactly 30 frames. Run(Frame) runs one: t=0 passes, then t=1/30 fails
        // against 1/60.
        for (float t = 0; t < seconds - Frame / 2; t += Frame) PlayerLoop.Frame(Frame);
    }

    // Runs frames in real time until done holds, for what waits on the network; 5 s at most.
    private static void Until(Func<bool> done)
    {
        // It stops early as soon as done holds. On timeout it returns without failing, and the
        // assertions that follow report the problem.
        for (int i = 0; i < 500 && !done(); i++)
        {
            PlayerLoop.Frame(Frame);
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so tests use Find returning null to check that a
    /// panel is hidden. Any also searches inactive objects, and First throws if none has the name.
    /// </summary>
    private static GameObject Find(string name) => GameObject.Find(name);
    private static GameObject Any(string name) => Object.FindObjectsOfType<GameObject>(true).First(g => g.name == name);
    private static string Text(string name) => Find(name).GetComponentInChildren<Text>().text;
    private static Button Button(string name) => Any(name).GetComponent<Button>();
    /// <summary>
    /// The handler is called directly, with no event data. If the named object is inactive, Find
    /// returns null and the call throws.
    /// </summary>
    private static void Click(string name) => Find(name).GetComponent<Button>().OnPointerClick(null);
    /// <summary>
    /// Unity names Instantiate copies "&lt;name&gt;(Clone)". Only active copies are counted.
    /// </summary>
    private static int Clones(string name) => Object.FindObjectsOfType<GameObject>(false).Count(g => g.name == name + "(Clone)");

    private static void Welcome(string savedNickname = null)
    {
        // AddsEngine objects are destroyed even when inactive, so none is carried from one test
        // into the next.
        foreach (var adds in Object.FindObjectsOfType<AddsEngine>(true)) Object.Destroy(adds.gameObject);
        // Wiping PlayerPrefs means each test starts with no saved nickname, unless savedNickname
        // puts one back under "mynickname".
        PlayerPrefs.DeleteAll();
        if (savedNickname != null) PlayerPrefs.SetString("mynickname", savedNickname);
        SceneManager.LoadScene("welcome");
    }

    /// <summary>
    /// Callers get the main scene with default settings. Welcome loads first, one frame later the
    /// start button is clicked, and one more frame lets the new scene come up.
    /// </summary>
    private static void Game(bool vr = false)
    {
        Welcome();
        Run(Frame);
        Click(vr ? "StartVR" : "StartRegular");
        Run(Frame);
    }

    private static void AssertVrMode(bool vr)
    {
        Assert.Equal(vr, Cardboard.SDK.VRModeEnabled);
        // The two HUD panels can be hidden (ui_pan is hidden on the start menu), so Any is used to
        // reach them. VR raises both to local y 0.71; otherwise they sit at 0.5.
        Assert.Equal(vr ? 0.71f : 0.5f, Any("ui_pan").transform.localPosition.y);
        Assert.Equal(vr ? 0.71f : 0.5f, Any("score_pan").transform.localPosition.y);
    }

    // Plays a level to its end and past the dialog's 2 s lock.
    private static void PlayLevel()
    {
        // The duration is read from the label, so it follows earlier Longer/Shorter clicks. At the
        // default 30, Run gets 32.2 s: the level, the 2 s lock and 0.2 s of margin.
        var duration = float.Parse(Text("gameduration"));
        Click("Start");
        Run(duration + 2.2f);
    }

    [Fact]
    public void Welcome_GreetsANewPlayerAndOneWithASavedName()
    {
        Welcome();
        Run(Frame);
        Assert.Equal("Welcome:", Text("welcomemsg"));

        Welcome("Ann");
        Run(Frame);
        Assert.Equal("Welcome back:", Text("welcomemsg"));
        Assert.Equal("Ann", Find("PlayerNicknameInput").GetComponent<InputField>().text);
    }

    [Fact]
    public void Welcome_ProceedHandsTheNicknameAndVrModeToTheGame()
    {
        Welcome();
        Run(Frame);
        Assert.True(Button("StartVR").interactable && Button("StartRegular").interactable);
        // A frame runs after the nickname is typed, before clicking, so the scene can pick up the
        // new text.
        Find("PlayerNicknameInput").GetComponent<InputField>().text = "Bob";
        Run(Frame);
        Click("StartVR");
        Run(Frame);

        Assert.Contains("* scene: mainscene", output.ToString());
        Assert.Equal("Bob", Any("Nickname").GetComponent<InputField>().text);
        AssertVrMode(true);
    }

    [Fact]
    public void Sound_TheToggleSwitchesTheListenerAndTheChoiceReachesTheGame()
    {
        Welcome();
        Run(Frame);
        // There is no frame between click and asserts, so the listener is switched inside the
        // click itself. The Off toggle also deactivates, which makes Find return null.
        Click("TogglesoundOff");
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.Null(Find("TogglesoundOff"));

        Click("StartRegular");
        Run(Frame);
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.True(AudioListener.pause);
        Click("TogglesoundOn");
        Assert.True(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Null(Find("TogglesoundOn"));
        Assert.NotNull(Find("TogglesoundOff"));
    }

    [Fact]
    public void GameStart_ShowsTheStartMenuAtMediumQualityOutsideVr()
    {
        Game();
        Assert.NotNull(Find("start_panel"));
        foreach (var hidden in new[] { "options_panel", "Dialog_Canvas", "Leaderboard", "ui_pan", "crosshair" })
            Assert.Null(Find(hidden));
        Assert.Equal("30", Text("gameduration"));
        Assert.Equal("0", Text("score_pan"));
        Assert.True(Find("GazePointer").GetComponent<Renderer>().enabled);
        // The default quality is checked by its level name, not its index.
        Assert.Equal("mobile_med", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        AssertVrMode(false);
    }

    [Fact]
    public void Options_OpenAndCloseAndEachQualityLevelLocksItsButton()
    {
        Game();
        Click("Options");
        Assert.Null(Find("start_panel"));
        string[] levels = { "lowq", "medq", "highq" };
        // Level 1 to 3 match quality indices 0 to 2. Each click leaves its own button disabled and
        // the other two enabled. After the last one (highq), the SDK's distortion correction is
        // off.
        for (int level = 1; level <= 3; level++)
        {
            Click(levels[level - 1]);
            Assert.Equal(level - 1, QualitySettings.GetQualityLevel());
            foreach (var name in levels) Assert.Equal(name != levels[level - 1], Button(name).interactable);
        }
        Assert.False(Cardboard.SDK.DistortionCorrection);
        Click("Back");
        Assert.NotNull(Find("start_panel"));
        Assert.Null(Find("options_panel"));
    }

    [Fact]
    public void Duration_StepsBy15Between15And120()
    {
        Game();
        // From 30, six clicks reach 120. The other two show that it stops there. Eight Shorter
        // clicks from 105 go 90, 75, 60, 45, 30, 15, then stay at 15.
        for (int i = 0; i < 8; i++) Click("Longer");
        Assert.Equal("120", Text("gameduration"));
        Click("Shorter");
        Assert.Equal("105", Text("gameduration"));
        for (int i = 0; i < 8; i++) Click("Shorter");
        Assert.Equal("15", Text("gameduration"));
    }

    [Fact]
    public void Level_StartsEnemiesAndTimerFiresWhileItRunsAndEndsInTheDialog()
    {
        Game();
        Click("Start");
        // After one second there are 27 enemies, and the timer shows two decimals. A trigger pull
        // plus one frame spawns exactly one bullet.
        Run(1);
        Assert.Equal(27, Clones("Enemy"));
        Assert.Equal("29.00", Text("ui_pan"));
        Assert.False(Find("GazePointer").GetComponent<Renderer>().enabled);
        Cardboard.SDK.PullTrigger();
        Run(Frame);
        Assert.Equal(1, Clones("Bullet"));

        // 1 s + 1 frame + 29.1 s passes the 30 s level. By then enemies and bullets are cleared,
        // the dialog buttons are locked, and a trigger pull spawns nothing. Two more seconds clear
        // the lock.
        Run(29.1f);
        Assert.Equal(0, Clones("Enemy") + Clones("Bullet"));
        Assert.Equal("0.00", Text("ui_pan"));
        Assert.False(Button("RestartGameBTN").interactable || Button("highscores").interactable);
        Cardboard.SDK.PullTrigger();
        Run(Frame);
        Assert.Equal(0, Clones("Bullet"));
        Run(2);
        Assert.True(Button("RestartGameBTN").interactable && Button("highscores").interactable);
    }

    [Fact]
    public void Enemies_ABulletScoresTheHeadCostsAnyOtherContactOnlyMoves()
    {
        Game();
        Click("Start");
        Run(Frame);
        Cardboard.SDK.PullTrigger();
        Run(Frame);
        // Contacts are staged by sending OnTriggerEnter straight to an enemy (found by its
        // Teleport component), with a chosen collider, without going through physics.
        var enemies = Object.FindObjectsOfType<Teleport>(false);
        void Touch(Collider other) => enemies[0].gameObject.SendMessage("OnTriggerEnter", other);

        Touch(Find("Bullet(Clone)").GetComponent<Collider>());
        // One bullet contact gives a score of 1. Two head contacts then show 0 and log two vibrate
        // lines. Splitting on the marker gives one more piece than there are matches.
        Assert.Equal("1", Text("score_pan"));
        Touch(Find("Head").GetComponent<Collider>());
        Touch(Find("Head").GetComponent<Collider>());
        Assert.Equal("0", Text("score_pan"));
        Assert.Equal(2, output.ToString().Split("* vibrate").Length - 1);
        var before = enemies[0].transform.position;
        Touch(enemies[1].GetComponent<Collider>());
        Assert.Equal("0", Text("score_pan"));
        Assert.NotEqual(before, enemies[0].transform.position);
        // Bullet, head, head and enemy make four contacts, which leave four Explosion clones.
        Assert.Equal(4, Clones("Explosion"));
    }

    [Fact]
    public void Restart_MovesThePlayerAndShowsTheInterstitialOnlyOutsideVr()
    {
        foreach (var vr in new[] { false, true })
        {
            Game(vr);
            // Shorter makes the level 15 s long, so PlayLevel runs 17.2 s in each mode. The output
            // is cleared right before the restart, so the ad check sees only what the restart
            // printed.
            Click("Shorter");
            PlayLevel();
            var before = Find("CardboardMain").transform.position;
            output.GetStringBuilder().Clear();
            Click("RestartGameBTN");
            var after = Find("CardboardMain").transform.position;
            Assert.NotEqual(before, after);
            // After restart, the player rig sits exactly on one of the spawn_point positions.
            Assert.Contains(after, GameObject.FindGameObjectsWithTag("spawn_point").Select(s => s.transform.position));
            Assert.Equal(!vr, output.ToString().Contains("* ad: interstitial shown"));
            Assert.NotNull(Find("start_panel"));
        }
    }

    [Fact]
    public void Scores_TheMultiplierDependsOnTheDuration()
    {
        Game();
        // The duration carries over from one pass to the next. Shorter takes 30 to 15 (x6), Longer
        // goes back to 30 (x3), then to 45 (x2).
        foreach (var (button, multiplier) in new[] { ("Shorter", "x6"), ("Longer", "x3"), ("Longer", "x2") })
        {
            Click(button);
            PlayLevel();
            Click("highscores");
            Assert.Equal(multiplier, Text("MultiplierText"));
            Click("Cancel");
            Click("RestartGameBTN");
        }
    }

    [Fact]
    public void Scores_SubmittingThanksFillsTheLeaderboardAndSavesTheNameOrShowsTheError()
    {
        Game();
        Click("Start");
        Run(Frame);
        Cardboard.SDK.PullTrigger();
        Run(Frame);
        // One bullet hit scores 1 point. At the default 30 s the multiplier is x3, which is where
        // the later "3pt Zed" comes from. Start was already clicked, so the level is run by hand
        // and not through PlayLevel.
        Find("Enemy(Clone)").SendMessage("OnTriggerEnter", Find("Bullet(Clone)").GetComponent<Collider>());
        Run(30 + 2.2f);
        Click("highscores");
        var feedback = Any("Result_msg");

        // An empty nickname gets the error message back from the submit.
        Find("Nickname").GetComponent<InputField>().text = "";
        Click("submitMyScoreBtn");
        Until(() => feedback.activeSelf);
        Assert.Equal("Error! Please try again...", feedback.GetComponent<Text>().text);

        var proxy = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
        Click("Cancel");
        Click("highscores");
        Click("submitMyScoreBtn");
        Until(() => feedback.activeSelf);
        HttpClient.DefaultProxy = proxy;
        Assert.True(feedback.activeSelf);
        Assert.Equal("Error! Please try again...", feedback.GetComponent<Text>().text);

        // A valid name hides the dialog and shows the leaderboard. The name is saved to
        // PlayerPrefs, and the submitted score is listed in one of the five rows.
        Find("Nickname").GetComponent<InputField>().text = "Zed";
        Click("submitMyScoreBtn");
        Until(() => Any("Leaderboard").activeSelf);
        Assert.Equal("Thank you!", feedback.GetComponent<Text>().text);
        Assert.Contains("3pt Zed", new[] { "first", "second", "third", "fourth", "fifth" }.Select(Text));
        Assert.Equal("Zed", PlayerPrefs.GetString("mynickname"));
        Assert.Null(Find("Dialog_Canvas"));

        Click("CloseLeaderboard");
        Assert.Null(Find("Leaderboard"));
        Assert.NotNull(Find("Dialog_Canvas"));
        // Back on the dialog, submitting stays disabled after a successful submit.
        Assert.False(Button("submitMyScoreBtn").interactable);

        // Welcome clears PlayerPrefs, but the score server runs for the whole test run, so the
        // entry made earlier still shows in a new game. The new level also enables submitting
        // again and hides the old result message.
        Game();
        PlayLevel();
        Click("highscores");
        Click("ShowLeaderboard");
        Until(() => Any("first").activeSelf);
        Assert.Contains("3pt Zed", new[] { "first", "second", "third", "fourth", "fifth" }.Select(Text));
        Click("CloseLeaderboard");
        Assert.False(Any("Result_msg").activeSelf);
        Assert.True(Button("submitMyScoreBtn").interactable);
    }

    [Fact]
    public void VrToggle_SetsTheHudHeightsAndTheSdksMode()
    {
        Game();
        Click("VRMode");
        AssertVrMode(true);
        Click("VRMode");
        AssertVrMode(false);
    }

    [Fact]
    public void FloatingPanels_AnOpenPanelMovesToThePointInFrontOfTheCamera()
    {
        Game();
        var camera = Camera.main.transform;
        var target = camera.position + camera.forward * 0.8f;
        var canvas = Find("Start_Canvas").transform;
        float before = (canvas.position - target).sqrMagnitude;
        Run(3);
        // Below a thousandth of the starting squared distance means the canvas is within about 3%
        // of its starting distance from the point 0.8 in front of the camera.
        Assert.True((canvas.position - target).sqrMagnitude < before / 1000);
    }

    [Fact]
    public void SpinningObject_TurnsInPlace()
    {
        Game();
        var cheese = Find("Cheese").transform;
        var (position, rotation) = (cheese.position, cheese.rotation);
        Run(1);
        // Within one second the object turns more than 10 degrees, while its position moves less
        // than 1 mm (the square root of 1e-6).
        Assert.True(Quaternion.Angle(rotation, cheese.rotation) > 10);
        Assert.True((cheese.position - position).sqrMagnitude < 1e-6);
    }

    [Fact]
    public void Water_GetsTheLightsDirectionAndTheCameraThatRendersATile()
    {
        Game();
        var water = Find("Water");
        var light = Find("Directional Light").transform.forward;
        var direction = water.GetComponent<WaterBase>().sharedMaterial.GetVector("_WorldLightDir");
        // Only x, y and z are compared, so the w component of the material vector is not checked.
        Assert.Equal((light.x, light.y, light.z), (direction.x, direction.y, direction.z));
        var tile = Find("Tile").transform;
        // Each water renderer must have received both the Tile transform and the main camera
        // through WaterTileBeingRendered.
        Assert.Same(tile, water.GetComponent<WaterBase>().renderedTile);
        Assert.Same(tile, water.GetComponent<PlanarReflection>().renderedTile);
        Assert.Same(Camera.main, water.GetComponent<WaterBase>().renderedCamera);
        Assert.Same(Camera.main, water.GetComponent<PlanarReflection>().renderedCamera);
    }
}
