using UnityEngine;

/// <summary>
/// Forwards collisions from a detached sphere to its cow's controller.
/// </summary>
public class CowSphereCollision : MonoBehaviour
{
    [SerializeField] private GameObject cow;

    public void OnCollisionEnter(Collision collision) // To put logic in the paret class
    {
        // Dont want BotCow to be able to use powerups.
        if (!CompareTag("BotCowSphere"))
        {
            cow.GetComponent<CowController>().Collisions(collision);
        }
        
    }
}
