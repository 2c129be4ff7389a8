namespace AnimationOrTween
{
	/// <summary>
	/// Type of trigger to use.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True and False variants react only to one state of the event.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
