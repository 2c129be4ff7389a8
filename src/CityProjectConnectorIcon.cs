using UnityEngine;

/// <summary>
/// Route icon linking the priority slot; CityProject switches its sprite between highlight and
/// lowlight.
/// </summary>
public class CityProjectConnectorIcon : MonoBehaviour {

    // Variables
    private UISprite m_connectorIcon;

    void Awake()
    {
        m_connectorIcon = GetComponent<UISprite>();
    }

    // Changes the name of the current spritename
    public void ChangeSpriteName(string iconName)
    {
        m_connectorIcon.spriteName = iconName;
    }

    // Sets the visibility of the object
    public void SetSpriteVisibility(bool state)
    {
        NGUITools.SetActiveSelf(this.gameObject, state);
    }

    public void MakeSpritePixelPerfect()
    {
        m_connectorIcon.MakePixelPerfect();
    }

}
