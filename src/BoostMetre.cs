/*
 * Passes boost capacity and the current amount straight to a UI slider's maximum and value.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostMetre : MonoBehaviour
{
    public Slider haySlider;

    public void SetMax(float max)
    {
        haySlider.maxValue = max;
    }

    public void SetHayMetre(float hay)
    {
        haySlider.value = hay;
    }
}
