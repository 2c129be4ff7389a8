namespace AnimationOrTween
{
	/// <summary>
	/// What to do when the panel gets enabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Don't do anything. Default option.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Play the tween forward if the tween is disabled, or reverse otherwise.
		/// </summary>

		EnableThenPlay = 1,
	}
}
