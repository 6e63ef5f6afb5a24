// The host's part: the two scenes that the engine would load from its scene files, built in code as
// shared/scenes.md lays them out, with the game's scripts, prefabs and button wiring.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene by making its objects in code; the button lambdas keep references to the
/// scene's scripts, which become the click targets.
/// </summary>
public static class Scenes
{
    /// <summary>The project's settings: its quality levels and its two scenes.</summary>
    public static void Register()
    {
        QualitySettings.names = new[] { "mobile_low", "mobile_med", "mobile_high" };
        SceneManager.Register("welcome", Welcome);
        SceneManager.Register("mainscene", MainScene);
    }

    public static void Welcome()
    {
        // Camera.main looks for this MainCamera tag.
        Make("Main Camera", null, typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
        Make("AddEngine", null, typeof(AddsEngine));
        var welcome = Make("Welcome", null, typeof(Welcomeengine)).GetComponent<Welcomeengine>();
        Make("gyropan");
        Make("welcomemsg", null, typeof(Text));
        InputField("PlayerNicknameInput", Make("playerNick"));
        // UnityAction takes no argument, so the value to pass is bound in a lambda.
        Button("TogglesoundOn", null, () => welcome.ToggleSound(true));
        Button("TogglesoundOff", null, () => welcome.ToggleSound(false));
        Make("LoadingIndicatorImage", null, typeof(Animator));
        Button("StartVR", null, () => welcome.proceed(true));
        Button("StartRegular", null, () => welcome.proceed(false));
    }

    public static void MainScene()
    {
        // Prefabs stay outside the scene: under an inactive holder, nothing finds or runs them.
        var prefabs = Make("prefabs");
        // With the holder inactive, activeInHierarchy is false for it and for its children, so
        // Find, FindGameObjectsWithTag and FindObjectsOfType(false) skip the prefabs; a clone made
        // from one has no parent and is active.
        prefabs.SetActive(false);
        var engine = Make("Engine", null, typeof(enginescript)).GetComponent<enginescript>();
        // Instantiate copies this object's components, here Teleport and Collider, but not its
        // children.
        engine.myEnemy = Make("Enemy", prefabs, typeof(Teleport), typeof(Collider));
        engine.myBullet = Make("Bullet", prefabs, typeof(Collider));
        // Instantiate copies the tag, so every bullet clone is tagged Bullet too.
        engine.myBullet.tag = "Bullet";
        engine.myExplosion = Make("Explosion", prefabs);

        var light = Make("Directional Light");
        // Points the light down and toward +x and +z; SpecularLighting gets its transform as
        // specularLight.
        light.transform.rotation = Quaternion.LookRotation(new Vector3(1, -2, 1));
        var water = Make("Water", null, typeof(WaterBase), typeof(PlanarReflection), typeof(SpecularLighting));
        water.GetComponent<WaterBase>().sharedMaterial = new Material();
        water.GetComponent<SpecularLighting>().specularLight = light.transform;
        Make("Tile", water, typeof(WaterTile), typeof(Renderer));
        Make("Cheese", null, typeof(rotetmenow));
        // With this tag, FindGameObjectsWithTag("spawn_point") returns all three, in the order
        // they were made.
        foreach (var place in new[] { new Vector3(-5, 0, 0), new Vector3(0, 0, 5), new Vector3(5, 0, 0) })
        {
            var spawn = Make("spawn point");
            spawn.tag = "spawn_point";
            spawn.transform.position = place;
        }

        // Builds CardboardMain > Head > Main Camera: StereoController.Head finds Head by walking
        // up from the camera, and the host prints CardboardMain's position as the player's.
        var head = Make("Head", Make("CardboardMain", null, typeof(Cardboard)), typeof(CardboardHead), typeof(Collider));
        var camera = Make("Main Camera", head, typeof(Camera), typeof(StereoController), typeof(AudioListener));
        camera.tag = "MainCamera";
        Make("GazePointer", camera, typeof(Renderer));
        // Both panels hold a child named Text; a path such as ui_pan/Text tells them apart.
        Make("Text", Make("ui_pan", camera), typeof(Text));
        Make("Text", Make("score_pan", camera), typeof(Text));
        Make("crosshair", camera);
        Button("TogglesoundOn", null, () => engine.ToggleSound(true));
        Button("TogglesoundOff", null, () => engine.ToggleSound(false));

        var startCanvas = Make("Start_Canvas");
        var start = Make("start_panel", startCanvas);
        // start_panel and options_panel both sit under Start_Canvas, and both stay active, since
        // nothing here hides either.
        Button("Start", start, engine.startMyLevel);
        Button("Options", start, engine.showOptions);
        Button("VRMode", start, engine.ToggleVRMode);
        Make("gameduration", start, typeof(Text));
        Button("Longer", start, engine.increaseGameTime);
        Button("Shorter", start, engine.decreaseGameTime);
        var options = Make("options_panel", startCanvas);
        Button("lowq", options, () => engine.changeQualityLevel(1));
        Button("medq", options, () => engine.changeQualityLevel(2));
        Button("highq", options, () => engine.changeQualityLevel(3));
        Button("Back", options, engine.hideOptions);

        var dialog = Make("Dialog_Canvas");
        var panel = Make("Panel", dialog);
        Button("RestartGameBTN", panel, () => engine.resetLevel());
        Button("highscores", panel, engine.showHighScoresSubmit);
        var submit = Make("submit_scores_panel", dialog);
        Make("Text", Make("MultiplierText", submit), typeof(Text));
        Make("Text", Make("ScoreText", submit), typeof(Text));
        InputField("Nickname", Make("PlayerNickname", submit));
        Button("submitMyScoreBtn", submit, engine.submitHighScores);
        Button("ShowLeaderboard", submit, () => engine.displayLeaderboard());
        Make("Result_msg", submit, typeof(Text));
        Button("Cancel", submit, engine.hideHighScoresSubmit);

        var leaderboard = Make("Leaderboard");
        var lines = Make("lb_pannel", leaderboard);
        // Five Text lines named by place, one for each entry of the best five.
        foreach (var place in new[] { "first", "second", "third", "fourth", "fifth" }) Make(place, lines, typeof(Text));
        Button("CloseLeaderboard", leaderboard, engine.hideLeaderBoard);
    }

    /// <summary>
    /// Builds a named, active object at the world origin. The parent setter keeps the world
    /// position, so a child also stays at world position zero. Its listed components are added in
    /// order, after its Transform.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        foreach (var type in components) made.AddComponent(type);
        return made;
    }

    /// <summary>
    /// Makes a button and adds click as its onClick listener; the button itself is not returned.
    /// </summary>
    private static void Button(string name, GameObject parent, UnityAction click) =>
        Make(name, parent, typeof(Button)).GetComponent<Button>().onClick.AddListener(click);

    /// <summary>
    /// The field's object gets a child named Text, which InputField.text writes into; the field
    /// itself is not returned.
    /// </summary>
    private static void InputField(string name, GameObject parent) =>
        Make("Text", Make(name, parent, typeof(InputField)), typeof(Text));
}
