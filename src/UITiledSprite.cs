using UnityEngine;

/// <summary>
/// A simple tiled sprite that can sample the contents of the specified content.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// The only change from the sliced sprite is reporting Type.Tiled.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
