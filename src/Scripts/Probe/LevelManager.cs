/*
 * Runs the level sequence: a fade in from black, a countdown, and then live play with probe
 * control and site spawning turned on. When the probe dies, it fades to black and passes the score
 * and photo count to the photo handler. The order is Start → FadeIn → StartGameAfterDelay, and
 * later ProbeDied → FadeOut → TryEndGameSession. The score grows from elapsed time in Update and
 * from photos in AddSightsScore. Timing uses unscaled time because timeScale is lowered until the
 * countdown ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public float delayAtGameStart;
    public string nameOfThisLevel;
    public ProbeController psycheProbeController;
    public Rigidbody psycheProbeBody;
    public SiteSpawner spawnerController;
    public PhotographyHandler photoHandler;

    public GameObject countDownPanel;
    public Text countdownText;
    /// <summary>
    /// Applied from Start until the countdown ends, which slows physics and any scaled timers
    /// during the intro.
    /// </summary>
    public float timeScaleDuringDelay;
    private int totalScore;

    public GameObject scoreDisplayPanel;
    public Text totalScoreText;

    private int photosTaken;

    //panelFade
    public Image fadeGraphic;
    public float timeToFadeInOrOut;
    public float timeTillBeginFadeOut;

    private float timeLeft;
    private float timeScoreCount;
    /// <summary>
    /// Every 5 real seconds adds 1 point.
    /// </summary>
    private const float TIME_INTERVAL = 5f;
    private const int TIME_SCORE_AMOUNT = 1;

    /// <summary>
    /// These are coroutine names passed to StartCoroutine and must match the method names.
    /// </summary>
    private const string FADE_IN = "FadeIn";
    private const string FADE_OUT = "FadeOut";
    private const string START_GAME_DELAY = "StartGameAfterDelay";
    private const string TIME_SCORE = "TimeScore";
    
    // Start is called before the first frame update
    void Start()
    {
        Time.timeScale = timeScaleDuringDelay;
        psycheProbeController.enabled = false;
        // The probe is fully frozen until the countdown finishes.
        psycheProbeBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        spawnerController.enabled = false;
        scoreDisplayPanel.SetActive(false);
        countDownPanel.SetActive(false);
        StartCoroutine(FADE_IN);
        timeScoreCount = 0;
    }

    private void Update()
    {
        // Unscaled time accrues from the first frame, so time score also builds during the fade-in
        // and countdown.
        timeScoreCount += Time.unscaledDeltaTime;
        if(timeScoreCount >= TIME_INTERVAL)
        {
            // Any time beyond 5 seconds is dropped rather than carried into the next interval.
            timeScoreCount = 0f;
            totalScore += TIME_SCORE_AMOUNT;
            totalScoreText.text = totalScore.ToString();
        }
    }

    private IEnumerator StartGameAfterDelay()
    {
        countDownPanel.SetActive(true);
        timeLeft = delayAtGameStart;
        // With a delay of 3, the display shows 3, 2, 1, then 0 on the last frame, once timeLeft
        // falls just below zero.
        while (timeLeft>=0f)
        {
            timeLeft -= Time.unscaledDeltaTime;
            countdownText.text = Mathf.CeilToInt(timeLeft).ToString();
            yield return null;
        }
        Time.timeScale = 1f;
        psycheProbeController.enabled = true;
        // Only Y movement is released; X, Z and rotation stay frozen.
        psycheProbeBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        spawnerController.enabled = true;
        scoreDisplayPanel.SetActive(true);
        countDownPanel.SetActive(false);
    }

    public void AddSightsScore(int photoScore)
    {
        totalScore += photoScore;
        totalScoreText.text = totalScore.ToString();
        // Counts calls and is reported at game end.
        photosTaken += 1;
    }
    
    public void ProbeDied()
    {
        StartCoroutine(FADE_OUT);
    }

    private IEnumerator FadeOut()
    {
        // Realtime waits ignore timeScale.
        yield return new WaitForSecondsRealtime(timeTillBeginFadeOut);
        float beginTime = Time.unscaledTime;
        float timeSinceFadeInStart = Time.unscaledTime - beginTime;
        while (timeSinceFadeInStart < timeToFadeInOrOut)
        {
            // Alpha rises linearly. For example, with a 2 second fade, alpha is 0.25 after 0.5
            // seconds.
            fadeGraphic.color = new Color(0f, 0f, 0f, (timeSinceFadeInStart / timeToFadeInOrOut));
            yield return null;
            timeSinceFadeInStart = Time.unscaledTime - beginTime;
        }
        photoHandler.TryEndGameSession(totalScore, photosTaken);
    }

    private IEnumerator FadeIn()
    {
        float timeSinceFadeInStart = 0f;
        // The current frame's delta is added before the loop, so the fade starts just past full
        // black.
        timeSinceFadeInStart += Time.unscaledDeltaTime;
        while (timeSinceFadeInStart < timeToFadeInOrOut)
        {
            fadeGraphic.color = new Color(0f, 0f, 0f, 1f-(timeSinceFadeInStart / timeToFadeInOrOut));
            yield return null;
            timeSinceFadeInStart += Time.unscaledDeltaTime;
        }
        // The countdown starts only after the fade-in completes.
        StartCoroutine(START_GAME_DELAY);
    }
}
