/*
 * Holds a building's decal settings and its tracked decal id, and chooses which texture rectangle
 * the building decal uses. In upgrade mode the rectangle comes from a variant row and a level
 * column. Otherwise it comes from the ruins list, either at random or by level. DecalController
 * reads this data and writes the decal id back.
 */
using System;
using UnityEngine;
/// <summary>
/// Wrapper row that lets Unity's serializer store the per-variant level arrays, since it does not
/// serialize nested arrays directly.
/// </summary>
[Serializable]
public class BuildingUpgrade2DArray
{
	public int[] UpgradeLevel;
	public BuildingUpgrade2DArray()
	{
	}
}
public class DecalDataBuildings : MonoBehaviour
{
	public int DecalId;
	public BuildingUpgrade2DArray[] Upgrades;
	public int[] RuinsDecals;
	public bool RandomizeRuins;
	public BuildingDecalType CurrentType;
	public int DecalVariant;
	public int CurrentDecalLevel;
	public float DecalScaleMin;
	public float DecalScaleMax;
	public Vector3 DecalProjectorScale;
	public float CullingAngle;
	public float MeshOffset;
	public float DecalProjectorOffset;
	public DecalDataBuildings()
	{
		this.RandomizeRuins = true;
		// -1 marks a building with no decal yet; DecalController treats it as a request to create
		// one.
		this.DecalId = -1;
		this.DecalScaleMin = 5f;
		this.DecalScaleMax = 5f;
		this.DecalProjectorScale = new Vector3(1f, 1f, 1f);
		this.CullingAngle = 80f;
		this.MeshOffset = 0.05f;
		this.DecalProjectorOffset = 0.3f;
	}
	
	/// <summary>
	/// Clamps DecalVariant and CurrentDecalLevel into range and writes the clamped values back;
	/// with 3 levels, a level of 5 becomes 2. Upgrades and the chosen row must be non-empty.
	/// </summary>
	public int GetDecalProjectorRectangleIndex()
	{
		int result;
		if (this.CurrentType == BuildingDecalType.Upgrade)
		{
			if (this.DecalVariant < 0)
			{
				this.DecalVariant = 0;
			}
			else if (this.DecalVariant > this.Upgrades.Length - 1)
			{
				this.DecalVariant = this.Upgrades.Length - 1;
			}
			if (this.CurrentDecalLevel < 0)
			{
				this.CurrentDecalLevel = 0;
			}
			else if (this.CurrentDecalLevel > this.Upgrades[this.DecalVariant].UpgradeLevel.Length - 1)
			{
				this.CurrentDecalLevel = this.Upgrades[this.DecalVariant].UpgradeLevel.Length - 1;
			}
			result = this.Upgrades[this.DecalVariant].UpgradeLevel[this.CurrentDecalLevel];
		}
		else if (this.RandomizeRuins)
		{
			result = this.RuinsDecals[UnityEngine.Random.Range(0, this.RuinsDecals.Length)];
		}
		else if (this.CurrentDecalLevel < this.RuinsDecals.Length)
		{
			result = this.RuinsDecals[this.CurrentDecalLevel];
		}
		else
		{
			result = this.RuinsDecals[this.RuinsDecals.Length - 1];
		}
		return result;
	}
	
	public void IncreaseUpgradeLevel()
	{
		// The level can reach UpgradeLevel.Length, one past the last index, and
		// GetDecalProjectorRectangleIndex clamps it when read.
		if (this.CurrentDecalLevel < this.Upgrades[this.DecalVariant].UpgradeLevel.Length)
		{
			this.CurrentDecalLevel++;
		}
	}
	
	public void DecreaseUpgradeLevel()
	{
		if (this.CurrentDecalLevel > 0)
		{
			this.CurrentDecalLevel--;
		}
	}
}
