/*
 * Controls the sprite drawn as a tech node's front link: it can recolour the sprite or hide its
 * whole game object.
 */
using UnityEngine;

public class TechNodeFrontLinkScript : MonoBehaviour
{
    private UISprite techNodeFrontLink;

    private void Awake()
    {
        techNodeFrontLink = GetComponent<UISprite>();
    }

    public void DeActivateFrontLink()
    {
        gameObject.SetActive(false);
    }

    public void SetFrontLinkColor(Color linkColor)
    {
        techNodeFrontLink.color = linkColor;
    }
}
