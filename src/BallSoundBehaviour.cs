/*
 * Plays this object's audio when it hits an object tagged Cow or BotCowSphere. Volume scales with
 * impact speed, and further hits are ignored for 0.3 seconds of real time.
 */
using UnityEngine;

public class BallSoundBehaviour : MonoBehaviour
{
    private AudioSource audioSource;
    private bool isPlaying;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if ((collision.gameObject.CompareTag("Cow") || collision.gameObject.CompareTag("BotCowSphere")) && !isPlaying)
        {
            // A relative speed of 5 gives volume 0.5.
            float hitIntensity = collision.relativeVelocity.magnitude / 10;
            audioSource.volume = hitIntensity;
            audioSource.Play(); 
            isPlaying = true; 
            StartCoroutine(ResetIsPlaying());
        }
    }
    private System.Collections.IEnumerator ResetIsPlaying()
    {
        yield return new WaitForSecondsRealtime(0.3f); 
        isPlaying = false;
    }
}
