/*
 * Keeps one persistent spawner that creates a ball as its child on wake; ResetBall destroys the
 * current ball and instantiates a fresh one.
 */
using UnityEngine;

public class BallSpawner : MonoBehaviour
{
    public static BallSpawner Instance;

    public GameObject ballprefab;
    private GameObject ball;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Duplicates return before spawning a ball.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        SpawnBall();
    }

    public void SpawnBall()
    {
        ball = Instantiate(ballprefab, transform);
    }

    public void ResetBall()
    {
        Destroy(ball);
        SpawnBall();
    }
}
