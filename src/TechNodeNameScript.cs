/*
 * Caches the UILabel on this game object in Awake and sets its text to a tech node's name.
 */
using UnityEngine;

public class TechNodeNameScript : MonoBehaviour
{
    private UILabel techNodeButtonLabel;

    private void Awake()
    {
        techNodeButtonLabel = GetComponent<UILabel>();
    }

    public void SetTechNodeButtonText(string techName)
    {
        techNodeButtonLabel.text = techName;
    }
}
