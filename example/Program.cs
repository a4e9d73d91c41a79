// The start: does Unity's part that the game's scenes would. It makes the prefabs and each scene's objects with
// their inspector values, wires the buttons, runs the player loop and reads the player's input as typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Startup
{
    /// <summary>
    /// Templates made in LoadGame before the first scene loads, then handed to scene objects
    /// through fields such as photographyHandlerPrefab and sitePrefab.
    /// </summary>
    static GameObject handlerPrefab, sitePrefab, meteorPrefab;
    // The loaded scene's buttons, by the name of the handler each one calls.
    static Dictionary<string, Action> buttons = new Dictionary<string, Action>();

    /// <summary>
    /// Prints the screen, then runs each input line as one command and prints the screen again; a
    /// command returning false ends the program at once. When input runs out, Quit and one more
    /// frame destroy every remaining root object, so their behaviours get OnDestroy.
    /// </summary>
    public static void Main(string[] args)
    {
        // Set before LoadGame so every behaviour already sees this platform when it starts.
        if (args.Contains("--android")) Application.platform = RuntimePlatform.Android;
        LoadGame();
        Console.WriteLine(Screen());
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) {
            if (!Command(line)) {
                Console.WriteLine("The game has quit.");
                return;
            }
            Console.WriteLine(Screen());
        }
        Application.Quit();
        Application.RunFrame();
    }

    // Registers the scenes in build order, makes the prefabs and loads the main menu.
    public static void LoadGame()
    {
        // Order here is the build index: Main Menu 0, GameScreen 1, EndGameScreen 2,
        // HighScoreScreen 3, Credits 4, Help Scene 5.
        SceneManager.Register(("Main Menu", MainMenu), ("GameScreen", GameScreen), ("EndGameScreen", EndGameScreen),
                ("HighScoreScreen", HighScoreScreen), ("Credits", Credits), ("Help Scene", HelpScene));

        // The photo preview template: a PhotoResult with child objects for the picture and the
        // score text.
        GameObject preview = Make("PhotoResult");
        PhotoResult result = preview.AddComponent<PhotoResult>();
        result.previewImage = Make("PhotoImage", preview).AddComponent<RawImage>();
        result.scoreText = Label("PhotoScore", "", preview);
        result.scoreDescription = "Score: ";

        handlerPrefab = Make("PhotographyHandler");
        PhotographyHandler handler = handlerPrefab.AddComponent<PhotographyHandler>();
        // These three must match the build indexes registered above.
        handler.gameScreenSceneNum = 1;
        handler.endGameScreenSceneNum = 2;
        handler.highScoreScreenSceneNum = 3;
        handler.probeRenderTexture = new RenderTexture(256, 256, 24);
        handler.photoPreviewPrefab = preview;
        // These names must match the ones GameScreen gives the viewer and its two children.
        handler.photoViewerObjectName = "PhotoViewer";
        handler.photoViewerImageObjectName = "PhotoViewerImage";
        handler.photoScoreTextObjectName = "PhotoViewerScore";
        handler.photoViewDuration = 2f;

        sitePrefab = Make("Site", tag: "SpawnedSite");
        sitePrefab.AddComponent<PhotoTakingArea>();
        sitePrefab.AddComponent<Lifetime>();

        meteorPrefab = Solid("Meteor", "SpawnedObstacle", Vector3.zero, new Vector3(1, 1, 1));
        meteorPrefab.AddComponent<Rigidbody>().useGravity = false;
        meteorPrefab.AddComponent<Lifetime>();

        // The load itself happens in this frame's SceneManager.LoadPending, after the frame's
        // messages, so the menu exists once LoadGame returns and its behaviours start on the next
        // frame.
        SceneManager.LoadScene(0);
        Application.RunFrame();
    }

    // Runs one typed command; false once the game has quit.
    public static bool Command(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm; a blank line runs no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // The name stays released for exactly this one frame, because RunFrame clears the set at
        // its end; "press Jump" reaches GetButtonUp("Jump") and "press Mouse0" reaches
        // GetMouseButtonUp(0).
        if (words[0] == "press" && words.Length == 2) {
            Input.Release(words[1]);
            return Application.RunFrame();
        }
        // Runs Math.Round(seconds / 0.02) frames: "wait 1.5" runs 75 and "wait 0.01" none. The
        // invariant culture reads the dot as the decimal separator on any system; a number that
        // does not parse falls through to the button lookup.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            return Application.Run(seconds);
        // Any other first word is tried as a button of the loaded scene and further words are
        // ignored; a frame follows the handler so its effects, such as a pending scene load or a
        // quit, take place.
        if (buttons.TryGetValue(words[0], out Action click)) {
            click();
            return Application.RunFrame();
        }
        Console.WriteLine("Unknown command: " + line.Trim());
        return true;
    }

    // The scene's name and every active Text.
    public static string Screen() => string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>()
            .Select(text => text.gameObject.name + ": " + text.text).Prepend("[" + SceneManager.GetActiveScene().name + "]"));

    /// <summary>
    /// Setting the parent keeps the new object's world position, the origin; every parent made in
    /// this file is also at the origin.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        if (parent != null) made.transform.parent = parent.transform;
        return made;
    }

    static Text Label(string name, string text, GameObject parent = null, string tag = "Untagged")
    {
        Text label = Make(name, parent, tag).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Solid(string name, string tag, Vector3 position, Vector3 scale)
    {
        GameObject solid = Make(name, tag: tag);
        solid.transform.position = position;
        solid.transform.localScale = scale;
        solid.AddComponent<Collider>();
        return solid;
    }

    // A button a handler, each with its label.
    static void Buttons(params Action[] handlers)
    {
        // Replaces the previous scene's buttons; each key is the handler's method name, so typing
        // GoToGame calls controller.GoToGame, and a Text of that name reading "button" lets Screen
        // list it. Two handlers with one method name make ToDictionary throw.
        buttons = handlers.ToDictionary(handler => handler.Method.Name);
        foreach (string name in buttons.Keys) Label(name, "button");
    }

    static void MainMenu()
    {
        GameObject menu = Make("MainMenu");
        MainMenuController controller = menu.AddComponent<MainMenuController>();
        controller.photographyHandlerPrefab = handlerPrefab;
        menu.AddComponent<SupportBackScript>();
        Label("Title", "Psyche Probe");
        Buttons(controller.GoToGame, controller.GoToHighScores, controller.GoToCredits, controller.GoToHelp, controller.ExitGame);
    }

    /// <summary>
    /// Behaviours start in the order their objects were made, since SendAll walks GameObject.all in
    /// creation order; the fields below are set in this same call, before the next SendAll.
    /// </summary>
    static void GameScreen()
    {
        // First, so that its Start holds the probe and the spawner until the countdown ends.
        LevelManager level = Make("LevelManager").AddComponent<LevelManager>();
        // An empty call clears the menu's buttons, so during play only press and wait act.
        Buttons();

        GameObject probe = Solid("Probe", "Player", Vector3.zero, new Vector3(1, 1, 1));
        Rigidbody probeBody = probe.AddComponent<Rigidbody>();
        ProbeController controller = probe.AddComponent<ProbeController>();
        controller.levelManager = level;
        controller.boostUpwardsAxis = "Jump";
        controller.boostVelocity = new Vector3(0, 2.5f, 0);
        // Inactive, so Screen leaves it out until something turns it on; the same goes for
        // IncomingSite below.
        controller.deathActivatedUIComponent = Label("DeathMessage", "The probe is lost!").gameObject;
        controller.deathActivatedUIComponent.SetActive(false);
        controller.photographyHandlerPrefab = handlerPrefab;

        GameObject asteroid = Solid("Asteroid", "AsteroidSurface", new Vector3(0, -12, 0), new Vector3(16, 16, 16));
        Rigidbody asteroidBody = asteroid.AddComponent<Rigidbody>();
        asteroidBody.useGravity = false;
        asteroidBody.constraints = RigidbodyConstraints.FreezePosition;
        Rotate rotate = asteroid.AddComponent<Rotate>();
        rotate.torqueDirection = Vector3.forward;
        rotate.torqueMagnitude = 0.3f;

        // On the asteroid's surface, 30 degrees ahead of the probe; the asteroid turns its sites towards the probe.
        GameObject spawnerObject = Make("SiteSpawner");
        // 8 from the asteroid's centre, half its scale of 16: 8 × sin 30° = 4 across, 8 × cos 30°
        // ≈ 6.93 up. Turning −30° about z points the spawner's up along (0.5, 0.866, 0), straight
        // out from the centre.
        spawnerObject.transform.position = new Vector3(4, -12 + 6.93f, 0);
        spawnerObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -30));
        SiteSpawner spawner = spawnerObject.AddComponent<SiteSpawner>();
        spawner.sitePrefab = sitePrefab;
        spawner.secondsBetweenSpawns = 5;
        spawner.secondsTillFirstSpawn = 5;
        spawner.featureHeightVariability = 1;
        spawner.featureSizeVariability = 0.2f;
        spawner.asteroidObject = asteroid;
        spawner.obstacleLifetime = 4;
        spawner.incomingSightDisplay = Label("IncomingSite", "A site is coming up!").gameObject;
        spawner.incomingSightDisplay.SetActive(false);
        spawner.incomingSightSignDuration = 1.5f;

        GameObject meteorArea = Make("MeteorArea");
        // At height 8, above the Boundary at height 6; the area is given only a transform and flat
        // mesh bounds.
        meteorArea.transform.position = new Vector3(0, 8, 0);
        meteorArea.transform.localScale = new Vector3(2, 1, 0.1f);
        meteorArea.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(10, 0, 10)) };
        MeteorSpawner meteors = Make("MeteorSpawner").AddComponent<MeteorSpawner>();
        meteors.meteorPrefab = meteorPrefab;
        meteors.meteorSpawningArea = meteorArea;
        meteors.timeBetweenMeteorSpawns = 6;
        meteors.timeTillFirstMeteor = 8;
        meteors.reductionInTimeBetweenSpawnsPer10Seconds = 1;
        meteors.minimumTimeBetweenMeteorSpawns = 2;
        meteors.spawningSpeed = 3;
        meteors.meteorLifetime = 6;

        Solid("Boundary", "Boundary", new Vector3(0, 6, 0), new Vector3(40, 1, 2));

        GameObject viewer = Make("PhotoViewer");
        Make("PhotoViewerImage", viewer).AddComponent<RawImage>();
        Label("PhotoViewerScore", "", viewer);

        DangerZoneShader danger = Make("Camera").AddComponent<DangerZoneShader>();
        danger.lowDangerMaterial = new Material();
        // Through the stub's Blit a white pixel under this colour becomes 255, 76, 76 (255 × 0.3 =
        // 76.5, truncated).
        danger.highDangerMaterial = new Material { color = new Color(1, 0.3f, 0.3f, 1) };
        danger.probeObject = probe;
        danger.dangerIncreaseThreshold = 2.5f;

        ScrollTexture background = Make("Background").AddComponent<ScrollTexture>();
        background.scrollSpeed = new Vector2(0.05f, 0);
        background.localMaterial = new Material();

        level.delayAtGameStart = 3;
        level.nameOfThisLevel = "GameScreen";
        level.psycheProbeController = controller;
        level.psycheProbeBody = probeBody;
        level.spawnerController = spawner;
        level.countDownPanel = Make("CountdownPanel");
        level.countdownText = Label("Countdown", "", level.countDownPanel);
        // Were Time.timeScale set to 0, the stub's Time.time would stop, so WaitForSeconds would
        // stall while WaitForSecondsRealtime still counted.
        level.timeScaleDuringDelay = 0;
        level.scoreDisplayPanel = Make("ScorePanel");
        level.totalScoreText = Label("Score", "0", level.scoreDisplayPanel);
        level.fadeGraphic = Make("Fade").AddComponent<Image>();
        level.timeToFadeInOrOut = 1;
        level.timeTillBeginFadeOut = 1;
    }

    static void EndGameScreen()
    {
        EndGameMenuManager menu = Make("EndGameMenu").AddComponent<EndGameMenuManager>();
        menu.photographyManagerPrefab = handlerPrefab;
        // The end-game screen's results holder and three labels are set apart only by their tags.
        Make("PhotoResults", tag: "PhotoResultViewer");
        Label("TotalScore", "", tag: "TotalScoreText");
        Label("NumberPhotos", "", tag: "NumberPhotosText");
        Label("AverageScore", "", tag: "AverageScoreText");
        Buttons(menu.RestartGame, menu.GoToMainMenu);
    }

    static void HighScoreScreen()
    {
        // Shares the PhotoResultViewer tag with the end-game screen; CreditsMenuManager serves for
        // the way back through mainMenuName.
        Make("PhotoResults", tag: "PhotoResultViewer");
        CreditsMenuManager menu = Make("HighScoreMenu").AddComponent<CreditsMenuManager>();
        menu.mainMenuName = "Main Menu";
        Buttons(menu.GoToMainMenu);
    }

    static void Credits()
    {
        CreditsScreen credits = Make("Credits").AddComponent<CreditsScreen>();
        Label("CreditsText", "Made by the Psyche Probe team.");
        Buttons(credits.ReturnMainMenu);
    }

    static void HelpScene()
    {
        HelpManager help = Make("HelpManager").AddComponent<HelpManager>();
        help.ObjectivePanel = Label("ObjectivePanel", "Photograph the sites that pass under the probe.").gameObject;
        help.PointsPanel = Label("PointsPanel", "The closer to a site, the higher the score.").gameObject;
        help.HazardsPanel = Label("HazardsPanel", "Avoid the asteroid, the meteors and the sky's edge.").gameObject;
        // Only the objective panel starts active, so Screen shows it alone until a Display button
        // runs.
        help.PointsPanel.SetActive(false);
        help.HazardsPanel.SetActive(false);
        Buttons(help.DisplayObjective, help.DisplayPoints, help.DisplayHazards, help.ReturnMainMenu);
    }
}
