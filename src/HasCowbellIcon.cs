using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps the HUD icon to show whether the player holds a cowbell.
/// </summary>
public class HasCowbellIcon : MonoBehaviour
{
    public Sprite noCowbell;
    public Sprite cowBell;

    private void Update()
    {
        // If cowbell is obtained by player, change the sprite to the one that shows cowbell
        if (!CowManager.Instance.AIEnabled)
        {
            // Relies on cows[0] being the player, which holds only when AI mode is off.
            if (CowManager.Instance.cows[0].GetComponent<CowController>().hasCowbell)
            {
                this.gameObject.GetComponent<Image>().sprite = cowBell;
            }
            else
            {
                this.gameObject.GetComponent<Image>().sprite = noCowbell;
            }

        }
    }
}
