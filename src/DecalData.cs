/*
 * Holds inspector-set tuning for crater decals, which DecalController.CreateCraterDecal reads to
 * pick a texture rectangle, randomize the width and place the projector.
 */
using UnityEngine;
public class DecalData : MonoBehaviour
{
	/// <summary>
	/// Must be non-empty, or CreateCraterDecal refuses the placement.
	/// </summary>
	public int[] DecalType;
	public float DecalScaleMin;
	public float DecalScaleMax;
	public Vector3 DecalProjectorScale;
	public float CullingAngle;
	public float MeshOffset;
	public float DecalProjectorOffset;
	public DecalData()
	{
		this.DecalScaleMin = 1f;
		this.DecalScaleMax = 2f;
		this.DecalProjectorScale = new Vector3(2f, 1f, 2f);
		this.CullingAngle = 80f;
		this.MeshOffset = 0.05f;
		this.DecalProjectorOffset = 0.5f;
	}
}
