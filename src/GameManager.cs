using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;

/// <summary>
/// Holds scores, the match clock and the HUD; its Start reads CowManager.Instance, which must exist
/// by then.
/// </summary>
public class GameManager : MonoBehaviour
{
    public int redScore;
    public int blueScore;
    public int timerSeconds;
    public int timerMinutes = 5; // Match length in minutes
    public static GameManager Instance;
    public BoostMetre boostMetre;
    public Canvas HUD;
    public Camera testCam;
    public bool isAIGame;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
    public void Start()
    {
        isAIGame = CowManager.Instance.AIEnabled;
        if (!isAIGame)
        {
            StartCoroutine(Timer());
        }
    }

    public IEnumerator Timer()
    {
        // Stops at 0:00; starting with 0 seconds, the first tick wraps to 4:59.
        while (timerMinutes > 0 || timerSeconds > 0)
        {
            //Countdown with clock
            yield return new WaitForSecondsRealtime(1);
            timerSeconds--;

            if (timerSeconds < 0)
            {
                timerSeconds = 59;
                timerMinutes--;
            }
        }
    }

    public void Update()
    {
        // Update scoreboard to show scores and time. Used GetChild() here and its worth mentioning that I have to be very careful when changing the HUD.
        if (!isAIGame)
        {
            HUD.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = redScore.ToString();
            // HUD child order matters: 0 red score, 1 minutes, 3 seconds, 4 blue score.
            HUD.transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>().text = timerMinutes.ToString();
            HUD.transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text = timerSeconds.ToString("00");
            HUD.transform.GetChild(0).GetChild(4).GetComponent<TextMeshProUGUI>().text = blueScore.ToString();
        }
    }

    public void SetHUD()
    {
        if (!isAIGame)
        {
            HUD.worldCamera = Camera.main;
            // The test camera is removed only when a player HUD exists.
            Destroy(testCam.gameObject);
        }
    }

    // Run when someone scored.
    public void Kickoff(GoalDetector goal)
    {
        // A ball in the blue goal scores for red, and in the red goal for blue.
        if (goal.isBlue)
        {
            redScore++;
        }
        else
        {
            blueScore++;
        }
        CowManager.Instance.ResetCows();
        BallSpawner.Instance.ResetBall();
    }
}
