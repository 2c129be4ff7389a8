/*
 * Recolours a connector sprite between tech nodes and carries a flag marking it as a back link.
 */
using UnityEngine;

public class TechNodeConnectorLinkScript : MonoBehaviour
{
    private UISprite m_techNodeConnectLink;
    private bool backLink = false;

    private void Awake()
    {
        m_techNodeConnectLink = GetComponent<UISprite>();
    }

    public void SetLinkColor(Color linkColor)
    {
        m_techNodeConnectLink.color = linkColor;
    }

    public void SetAsBackLink()
    {
        // Nothing here clears the flag once it is set.
        backLink = true;
    }

    public bool GetIsBackLink()
    {
        return backLink;
    }
}
