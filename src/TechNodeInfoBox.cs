/*
 * Switches a tech node box's sprite colour on hover between a normal and a highlight colour, with
 * the pair chosen by a researching flag. It also plays the tech tree sound on left click.
 */
using UnityEngine;

public class TechNodeInfoBox : MonoBehaviour
{
    /// <summary>
    /// When true the researching colours are used, when false the normal ones.
    /// </summary>
    private bool m_colorScheme = false;

    private Color m_normalColor = Color.white;
    private Color m_normalHighlightColor = new Color(0.6666667f, 0.7647059f, 0.8627451f);

    private Color m_researchingNormalColor = new Color(0.39215687f, 0.25490198f, 0.13725491f);
	private Color m_researchingHighlightColor = new Color(0.39215687f, 0.1764706f, 0.29411766f);

    /**
     * Change the color schema of the button
     * @false Show normal colors
     * @true Show highlight colors
     */

    public void ChangeColorScheme(bool isActivated)
    {
        // Only stores the flag; the sprite colour changes on the next hover event.
        m_colorScheme = isActivated;
    }

    private void OnHover(bool hover)
    {
        if (hover)
        {
            if (m_colorScheme)
            {
                gameObject.GetComponent<UISprite>().color = m_researchingHighlightColor;
            }
            else
            {
                gameObject.GetComponent<UISprite>().color = m_normalHighlightColor;
            }
        }
        else
        {
            if (m_colorScheme)
            {
                gameObject.GetComponent<UISprite>().color = m_researchingNormalColor;
            }
            else
            {
                gameObject.GetComponent<UISprite>().color = m_normalColor;
            }
        }
    }

    private void OnClick()
    {
        // In NGUI, -1 is the left mouse button, so other buttons and touches play no sound.
        if (UICamera.currentTouchID == -1)
        {
            SoundManager.GetCurrentSoundManager().PlaySoundEffect(SoundManager.SoundEffectLibrary.hud_techtree);
        }
    }
}
