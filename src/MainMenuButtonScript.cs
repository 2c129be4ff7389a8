/*
 * Configures a main menu button when it starts: it sets the label and object name, stacks the
 * button vertically by its index, and picks a sprite for its place in a group. Back buttons are
 * mirrored so the sprite, label and hover offset face the other way. The AudioSource volume
 * follows the saved master and effects settings every frame, and click and hover events play
 * one-shot sounds.
 */
using UnityEngine;
public class MainMenuButtonScript : MonoBehaviour
{
	public MainMenuButtonScript.ButtonType MyType;
	public string MyName;
	public bool InvertedbackButton;
	public int NumberfromTop;
	public AudioClip ClickSound;
	public AudioClip HoverSound;
	private float buttonStartingPosition;
	private float buttonGap;
	public MainMenuButtonScript()
	{
		this.MyType = MainMenuButtonScript.ButtonType.singlebutton;
		this.MyName = string.Empty;
		// The top button sits at y 175, and each later index moves down by 55.
		this.buttonStartingPosition = 175f;
		this.buttonGap = 55f;
	}
	
	private void Start()
	{
		base.gameObject.GetComponentInChildren<UILabel>().text = this.MyName;
		base.gameObject.name = this.MyName;
		// Only y is changed; for example, NumberfromTop 2 gives 175 - 2*55 = 65.
		base.gameObject.transform.localPosition = new Vector3(base.transform.localPosition.x, this.buttonStartingPosition - (float)this.NumberfromTop * this.buttonGap, base.transform.localPosition.z);
		if (this.MyType == MainMenuButtonScript.ButtonType.topbutton)
		{
			base.gameObject.GetComponentInChildren<UISprite>().spriteName = "mainmenu_button_top";
		}
		else if (this.MyType == MainMenuButtonScript.ButtonType.midbutton)
		{
			base.gameObject.GetComponentInChildren<UISprite>().spriteName = "mainmenu_button_middle";
		}
		else if (this.MyType == MainMenuButtonScript.ButtonType.bottombutton)
		{
			base.gameObject.GetComponentInChildren<UISprite>().spriteName = "mainmenu_button_bottom";
		}
		else if (this.MyType == MainMenuButtonScript.ButtonType.singlebutton)
		{
			base.gameObject.GetComponentInChildren<UISprite>().spriteName = "mainmenu_button_single";
		}
		// Mirroring negates the sprite's x scale and the hover offset's x, and moves the label to
		// a right pivot at x 120.
		if (this.InvertedbackButton)
		{
			base.gameObject.tag = "MenuBackButton";
			base.gameObject.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(-base.gameObject.GetComponentInChildren<UISprite>().transform.localScale.x, base.gameObject.GetComponentInChildren<UISprite>().transform.localScale.y, base.gameObject.GetComponentInChildren<UISprite>().transform.localScale.z);
			base.gameObject.GetComponentInChildren<UILabel>().pivot = UIWidget.Pivot.Right;
			base.gameObject.GetComponentInChildren<UILabel>().transform.localPosition = new Vector3(120f, base.gameObject.GetComponentInChildren<UILabel>().transform.localPosition.y, base.gameObject.GetComponentInChildren<UILabel>().transform.localPosition.z);
			Vector3 hover = base.gameObject.GetComponent<UIButtonOffset>().hover;
			base.gameObject.GetComponent<UIButtonOffset>().hover = new Vector3(-hover.x, hover.y, hover.z);
		}
	}
	
	private void Update()
	{
		// The volume is the product of the two saved settings, re-read every frame so changes
		// apply at once; a missing key reads as 0 and mutes the button.
		base.gameObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.master_volume.ToString()) * PlayerPrefs.GetFloat(GameSettingsDataHandler.SettingValues.soundfx_volume.ToString());
	}
	
	private void OnClick()
	{
		base.gameObject.GetComponent<AudioSource>().PlayOneShot(this.ClickSound);
	}
	
	/// <summary>
	/// The sound plays only when the pointer enters, not when it leaves.
	/// </summary>
	private void OnHover(bool hover)
	{
		if (hover)
		{
			base.gameObject.GetComponent<AudioSource>().PlayOneShot(this.HoverSound);
		}
	}
	
	public enum ButtonType
	{
		topbutton,
		midbutton,
		bottombutton,
		singlebutton
	}
}
