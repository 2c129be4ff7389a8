/*
 * Caches the UILabel on this game object in Awake and sets its text to a requirement name.
 */
using UnityEngine;

public class TechNodePlusNameScript : MonoBehaviour
{
    private UILabel techNodePlusLabel;

    private void Awake()
    {
        techNodePlusLabel = GetComponent<UILabel>();
    }

    public void SetTechNodeReqName(string reqName)
    {
        techNodePlusLabel.text = reqName;
    }
}
