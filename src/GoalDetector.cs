using UnityEngine;

/// <summary>
/// Goal trigger; isBlue marks which side it belongs to.
/// </summary>
public class GoalDetector : MonoBehaviour
{
    public bool isBlue;
    private AudioSource goalScoredAudio;

    private void Start()
    {
        goalScoredAudio = GetComponent<AudioSource>();
    }
    private void OnCollisionEnter(Collision collision)
    {
        //If the ball hits this goal, pass self to the kickoff method.
        if (collision.gameObject.CompareTag("Ball"))
        {
            // The ball is replaced inside Kickoff, during this same collision callback.
            GameManager.Instance.Kickoff(this);
            goalScoredAudio.Play();
        }
    }
}
