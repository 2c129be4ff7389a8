/*
 * Close button for the in-game options. Hover brightens its sprite by 0.2 per channel from the
 * color cached in Awake. A click re-reads settings through the game manager's handler, then
 * destroys the parent object.
 */
using UnityEngine;

public class InGameCloseOptions : MonoBehaviour
{
    Color m_normalColor;

    void Awake()
    {
        m_normalColor = gameObject.GetComponent<UISprite>().color;
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            gameObject.GetComponent<UISprite>().color = new Color(m_normalColor.r + 0.2f, m_normalColor.g + 0.2f, m_normalColor.b + 0.2f);
        }
        else
        {
            gameObject.GetComponent<UISprite>().color = m_normalColor;
        }
    }

    void OnClick()
    {
        GameManager.GetCurrentGameManager.CurrentGameSettingsHandler.ReadSettingValues();
        Destroy(transform.parent.gameObject);
    }
}
