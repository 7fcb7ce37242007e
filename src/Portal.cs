/*
 * Faces the player cow's first child when AI mode is off, and destroys itself after about three
 * seconds of frame time.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    float timer = 3f;
    private float currentTime;

    private void Update()
    {
        if (!CowManager.Instance.AIEnabled)
        {
            transform.LookAt(CowManager.Instance.cows[0].transform.GetChild(0));
        }
        if (currentTime < timer)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
