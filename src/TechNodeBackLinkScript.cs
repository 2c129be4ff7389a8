/*
 * Controls the sprite drawn as a tech node's back link: it can recolour the sprite or hide its
 * whole game object.
 */
using UnityEngine;

public class TechNodeBackLinkScript : MonoBehaviour
{
    private UISprite techNodeBackLink;

    private void Awake()
    {
        techNodeBackLink = GetComponent<UISprite>();
    }

    public void DeActivateBackLink()
    {
        gameObject.SetActive(false);
    }

    public void SetBackLinkColor(Color linkColor)
    {
        techNodeBackLink.color = linkColor;
    }
}
