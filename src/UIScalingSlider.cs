/*
 * Maps a slider's position to UI scaling steps in the GUI manager.
 */
using UnityEngine;

public class UIScalingSlider : MonoBehaviour {
    private UISlider m_UIScalingSlider;
    private float m_currentScale;
    private int m_scaleEdit = 1;

	// Use this for initialization
	void Awake () {
        m_UIScalingSlider = gameObject.GetComponent<UISlider>();
        m_currentScale = m_UIScalingSlider.sliderValue;
	}
	
	void OnSliderChange()
    {
        m_currentScale = m_UIScalingSlider.sliderValue;

        // Only exact values act: 0 sends -1, 0.5 sends 0, and 1 sends +1 with m_scaleEdit at 1.
        // Any other position makes no call.
        if (m_currentScale == 0.0f)
        {
            GUI_Manager.GetInstance().changeUIScaling(-m_scaleEdit);
        }
        else if (m_currentScale == 0.5f)
        {
            GUI_Manager.GetInstance().changeUIScaling(0);
        }
        else if (m_currentScale == 1.0f)
        {
            GUI_Manager.GetInstance().changeUIScaling(m_scaleEdit);
        }
    }
}
