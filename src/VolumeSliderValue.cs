/*
 * Shows a slider amount as a rounded percentage label.
 */
using UnityEngine;

public class VolumeSliderValue : MonoBehaviour
{
    public void UpdateSliderValue(float amount)
    {
        // 0.456 becomes Mathf.Round(45.6) = 46, shown as "46".
        float percent = Mathf.Round(amount * 100f);
        gameObject.GetComponent<UILabel>().text = percent.ToString();
    }
}
