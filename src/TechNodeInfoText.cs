/*
 * Writes a tech node description into its label, reapplying a nine-line limit and a 1620 line
 * width on every call.
 */
using UnityEngine;

public class TechNodeInfoText : MonoBehaviour
{
    private UILabel m_techNodeInfoText;

    private void Awake()
    {
        m_techNodeInfoText = GetComponent<UILabel>();
    }

    public void SetTechNodeInfo(string techNodeInfo)
    {
        m_techNodeInfoText.text = techNodeInfo;
        m_techNodeInfoText.maxLineCount = 9;
        m_techNodeInfoText.lineWidth = 1620;
    }
}
