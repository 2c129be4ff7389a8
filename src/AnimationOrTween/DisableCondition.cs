namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the panel when the animation completes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Do not disable the panel. Default option.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable the panel when the play direction is forward.
		/// </summary>

		DisableAfterForward = 1,

		/// <summary>
		/// Disable the panel when the play direction is reverse.
		/// </summary>

		DisableAfterReverse = -1,
	}
}
