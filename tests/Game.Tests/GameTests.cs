/*
 * Tests that play the game through Startup.Command strings: button names, "press" followed by a
 * key, and "wait" followed by seconds. They read the results back from Startup.Screen, found
 * objects and component fields. The constructor gives each test a fresh save folder and a game
 * started at the main menu. Parallel runs are turned off because scene, object and application
 * state is held in static fields shared by every test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game at the main menu, as the start does, and plays it with the player's commands.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own random temporary
    /// folder and sees no photo saved by another test.
    /// </summary>
    public GameTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Application.platform = RuntimePlatform.LinuxPlayer;
        Startup.LoadGame();
    }

    /// <summary>
    /// All stops at the first command that returns false and skips the rest; the tests use false to
    /// mean the game quit, as with ExitGame or with Escape on Android.
    /// </summary>
    static bool Do(params string[] commands) => commands.All(Startup.Command);

    // Keeps the probe aloft with a boost every half second.
    static void Fly(float seconds)
    {
        // The loop adds an exact 0.5 per step, so Fly(7.5f) makes 15 boosts and Fly(0.5f) makes
        // one.
        for (float flown = 0; flown < seconds; flown += 0.5f) Do("press Jump", "wait 0.48");
    }

    /// <summary>
    /// The screen's first line names the active scene in brackets, such as "[Main Menu]".
    /// </summary>
    static string Scene => Startup.Screen().Split('\n')[0];
    /// <summary>
    /// Gives null when no object has this name, which lets tests assert that a panel or label is
    /// absent.
    /// </summary>
    static string Text(string name) => GameObject.Find(name)?.GetComponent<UnityEngine.UI.Text>().text;
    /// <summary>
    /// Throws a NullReferenceException when no object has this name.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static PhotographyHandler Handler => Object.FindObjectOfType<PhotographyHandler>();
    /// <summary>
    /// Place 0 holds the best score's photo; a better photo pushes the older one to place 1.
    /// </summary>
    static string PhotoFile(int place) => Path.Combine(Application.persistentDataPath, "HighScorePhoto" + place + ".png");

    [Fact]
    public void MainMenuOpensEachSceneAndQuits()
    {
        // Each entry lists the button that opens a scene, the scene's expected header and the
        // button that returns; after each return exactly one PhotographyHandler must exist.
        foreach (string[] visit in new[] { new[] { "GoToHighScores", "[HighScoreScreen]", "GoToMainMenu" },
                new[] { "GoToCredits", "[Credits]", "ReturnMainMenu" }, new[] { "GoToHelp", "[Help Scene]", "ReturnMainMenu" } }) {
            Do(visit[0]);
            Assert.Equal(visit[1], Scene);
            Do(visit[2]);
            Assert.Single(Object.FindObjectsOfType<PhotographyHandler>());
        }
        // ExitGame makes Do return false, so the game is loaded again before it goes on.
        Assert.False(Do("ExitGame"));
        Startup.LoadGame();
        Do("GoToGame");
        Assert.Equal("[GameScreen]", Scene);
    }

    [Fact]
    public void HelpShowsOnePanelAtATime()
    {
        Do("GoToHelp", "DisplayHazards");
        Assert.True(Text("ObjectivePanel") == null && Text("PointsPanel") == null && Text("HazardsPanel") != null);
        Do("DisplayPoints");
        Assert.True(Text("PointsPanel") != null && Text("HazardsPanel") == null);
        Do("DisplayObjective", "ReturnMainMenu");
        Assert.Equal("[Main Menu]", Scene);
    }

    [Fact]
    public void CreditsAndHighScoresGoBackToTheMainMenu()
    {
        Do("GoToCredits", "ReturnMainMenu");
        Assert.Equal("[Main Menu]", Scene);
        Do("GoToHighScores", "GoToMainMenu");
        Assert.Equal("[Main Menu]", Scene);
    }

    [Fact]
    public void GameStartsAfterFadeAndCountdownAndScoresTime()
    {
        Do("GoToGame", "wait 0.5");
        // Half a second into the fade its alpha is near the middle, between 0.4 and 0.6.
        Assert.InRange(Get<UnityEngine.UI.Image>("Fade").color.a, 0.4f, 0.6f);
        Do("wait 1");
        Assert.Equal("3", Text("Countdown"));
        Assert.Null(Text("Score"));
        // At 4.3 s the countdown is gone, the probe and site spawner are enabled and the score
        // starts at 0; it reads 1 at 5.2 s.
        Do("wait 2.8");
        Assert.True(Get<ProbeController>("Probe").enabled && Get<SiteSpawner>("SiteSpawner").enabled);
        Assert.Equal(new string[] { null, "0" }, new[] { Text("Countdown"), Text("Score") });
        Do("wait 0.9");
        Assert.Equal("1", Text("Score"));
    }

    [Fact]
    public void BoostLiftsTheProbeAndGravityPullsItDown()
    {
        Do("GoToGame", "wait 4.2", "press Jump");
        Rigidbody probe = Get<Rigidbody>("Probe");
        // A boost sets the vertical speed to exactly 2.5; 0.2 s later about 0.5 to 0.6 remains,
        // which is a pull of roughly 10 per second.
        Assert.Equal(2.5f, probe.velocity.y);
        Do("wait 0.2");
        Assert.InRange(probe.velocity.y, 0.5f, 0.6f);
        Do("press Mouse0");
        Assert.Equal(2.5f, probe.velocity.y);
    }

    [Fact]
    public void SitesSpawnOnTheTurningAsteroidAndExpire()
    {
        Do("GoToGame", "wait 4.2");
        Fly(5.5f);
        GameObject site = GameObject.FindGameObjectWithTag("SpawnedSite");
        Assert.Equal("A site is coming up!", Text("IncomingSite"));
        // The site is a child of the asteroid, so it moves as the asteroid turns: its x falls by
        // 0.5 to 2 in half a second. It equals null once it has been destroyed.
        Assert.True(site.transform.parent == GameObject.Find("Asteroid").transform);
        float x = site.transform.position.x;
        Fly(0.5f);
        Assert.InRange(x - site.transform.position.x, 0.5f, 2f);
        Fly(3.5f);
        Assert.True(site == null);
    }

    [Fact]
    public void SiteUnderTheProbeIsPhotographedAndKeptAsHighScore()
    {
        Do("GoToGame", "wait 4.2");
        Fly(7.5f);
        int score = int.Parse(Text("PhotoViewerScore"));
        Assert.InRange(score, 30, 50);
        // The running score is two points above the photo's score.
        Assert.Equal(score + 2, int.Parse(Text("Score")));
        Assert.Equal(score, Handler.highScores[0]);
        // The saved photo begins with the JPEG start marker 0xFF 0xD8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(PhotoFile(0)).Take(2));
    }

    [Fact]
    public void MeteorsFallAndComeFasterDownToTheMinimum()
    {
        Do("GoToGame", "wait 4.2");
        GameObject.Find("MeteorArea").transform.position = new Vector3(50, 8, 0);
        Fly(8.5f);
        GameObject meteor = GameObject.FindGameObjectWithTag("SpawnedObstacle");
        Assert.Equal(-3f, meteor.GetComponent<Rigidbody>().velocity.y);
        // A falling meteor moves at exactly -3 and is found between y 5 and 7.9, below the area's
        // height of 8.
        Assert.InRange(meteor.transform.position.y, 5f, 7.9f);
        MeteorSpawner spawner = Get<MeteorSpawner>("MeteorSpawner");
        // A cut of 5 per 10 s brings the spawn interval down to its floor of 2 within the next 10
        // s.
        spawner.reductionInTimeBetweenSpawnsPer10Seconds = 5;
        Fly(10f);
        Assert.Equal(2f, spawner.timeBetweenMeteorSpawns);
        Assert.True(meteor == null);
    }

    [Fact]
    public void DeathEndsTheRunAndTheEndScreenShowsThePhotos()
    {
        Do("GoToGame", "wait 4.2");
        Fly(7.5f);
        string total = Text("Score");
        Do("wait 1");
        Assert.Equal("The probe is lost!", Text("DeathMessage"));
        Assert.Equal(0f, Time.timeScale);
        Do("wait 2.5");
        // With one photo the average equals the total, shown with one decimal.
        Assert.Equal(new[] { "[EndGameScreen]", total, "1", total + ".0" }, new[] { Scene, Text("TotalScore"), Text("NumberPhotos"), Text("AverageScore") });
        Assert.Equal("Score: " + Handler.highScores[0] + "/100", Text("PhotoScore"));

        // The boundary sets the probe adrift instead.
        Do("RestartGame", "wait 4.2");
        // 120 boosts with no wait carry the probe to the boundary, which halves the time scale and
        // turns off its gravity.
        for (int frame = 0; frame < 120; frame++) Do("press Jump");
        Assert.True(Time.timeScale == 0.5f && !Get<Rigidbody>("Probe").useGravity);
        Do("wait 2.5", "GoToMainMenu");
        Assert.Equal("[Main Menu]", Scene);
    }

    [Fact]
    public void HighScoresLoadTheirPhotosAfterTheGameStartsAgain()
    {
        Do("GoToGame", "wait 4.2");
        Fly(7.5f);
        Do("wait 4");
        int score = Handler.highScores[0];
        // Quitting and loading again keeps the same save folder, because the constructor does not
        // run again.
        Application.Quit();
        Application.RunFrame();
        Startup.LoadGame();
        Do("GoToHighScores", "wait 0.1");
        Assert.Equal("Score: " + score + "/100", Text("PhotoScore"));
        Assert.Equal(256, Get<UnityEngine.UI.RawImage>("PhotoImage").texture.width);
    }

    [Fact]
    public void RDeletesTheHighScores()
    {
        PlayerPrefs.SetInt("HighScore0", 40);
        Startup.LoadGame();
        // R on the main menu resets the stored score to 0.
        Do("wait 0.1", "press R", "ExitGame");
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore0"));
    }

    [Fact]
    public void BackgroundScrollsAndTheScreenTurnsRedHighUp()
    {
        Do("GoToGame", "wait 4.2", "press Jump", "wait 0.5");
        Assert.InRange(Get<ScrollTexture>("Background").localMaterial.GetTextureOffset("_MainTex").x, 0.02f, 0.05f);
        Assert.Equal(255, RenderTexture.active.pixels[1]);
        for (int frame = 0; frame < 70; frame++) Do("press Jump");
        // The second pixel byte drops from 255 to 255 * 0.3 = 76.5, and the cast truncates it to
        // 76.
        Assert.Equal((byte)(255 * 0.3f), RenderTexture.active.pixels[1]);
    }

    [Fact]
    public void EscapeQuitsOnlyOnAndroid()
    {
        // On LinuxPlayer Escape doesn't quit, so Do returns true; on Android it returns false.
        Assert.True(Do("press Escape"));
        Application.platform = RuntimePlatform.Android;
        Assert.False(Do("press Escape"));
    }

    [Fact]
    public void PhotoScoreFallsWithHeightDifference()
    {
        Do("GoToGame", "wait 4.2");
        GameObject probe = GameObject.Find("Probe"), site = new GameObject("Site");
        site.transform.position = probe.transform.position - new Vector3(0, 2.6f, 0);
        // 2.6 below the probe scores 40, 20 below scores 0, and a missing site scores 0.
        Assert.Equal(40, Handler.TakePhoto(probe, site));
        site.transform.position = probe.transform.position - new Vector3(0, 20, 0);
        Assert.Equal(0, Handler.TakePhoto(probe, site));
        Assert.Equal(0, Handler.TakePhoto(probe, null));
    }

    [Fact]
    public void HighScoresStayInOrderWithTheirPhotos()
    {
        Do("GoToGame", "wait 4.2");
        GameObject probe = GameObject.Find("Probe"), site = new GameObject("Site");
        site.transform.position = probe.transform.position - new Vector3(0, 5, 0);
        Handler.TakePhoto(probe, site);
        byte[] firstPhoto = File.ReadAllBytes(PhotoFile(0));
        // Clearing the pixels makes the second photo differ from the first.
        System.Array.Fill(Handler.probeRenderTexture.pixels, (byte)0);
        site.transform.position = probe.transform.position - new Vector3(0, 2.5f, 0);
        Handler.TakePhoto(probe, site);
        // The 40 goes ahead of the earlier 30, and the unused places hold 0.
        Assert.Equal(new[] { 40, 30, 0 }, Handler.highScores.Take(3));
        Assert.Equal(firstPhoto, File.ReadAllBytes(PhotoFile(1)));
        Assert.NotEqual(firstPhoto, File.ReadAllBytes(PhotoFile(0)));

        UnityEngine.SceneManagement.SceneManager.LoadScene("HighScoreScreen");
        Do("wait 0.1");
        // A descending string sort puts "40" before "30".
        Assert.Equal(new[] { "PhotoScore: Score: 40/100", "PhotoScore: Score: 30/100" }, Startup.Screen().Split('\n').Where(line => line.StartsWith("PhotoScore")).OrderByDescending(line => line));
    }

    [Fact]
    public void AverageIsZeroWithNoPhoto()
    {
        Do("wait 0.1");
        Handler.TryEndGameSession(7, 0);
        Do("wait 0.1");
        // With zero photos the average shows 0.0.
        Assert.Equal(new[] { "7", "0", "0.0" }, new[] { Text("TotalScore"), Text("NumberPhotos"), Text("AverageScore") });
    }
}
