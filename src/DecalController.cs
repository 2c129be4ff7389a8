/*
 * Places crater decals and building footprint decals on a planet surface by raycasting from a
 * target object back toward the planet and turning each hit into a projector. Init must run first:
 * it clones the assigned DS_Decals prefabs, builds a DecalsMesh and cutter for each, and caches
 * the planet surface mesh and, on the player planet, the building placement texture. Craters are
 * kept in a capped first-in-first-out list. Building decals are tracked by integer ids that are
 * written back into the caller's DecalDataBuildings. Every change rebuilds the matching DecalsMesh
 * from the planet mesh and pushes it to the cloned renderer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.DecalSystem;
public class DecalController : MonoBehaviour
{
	/// <summary>
	/// Holds the prefab reference until Init runs; Init then replaces it with a clone parented to
	/// this object.
	/// </summary>
	public DS_Decals CraterDecalsProjector;
	public DS_Decals BuildingDecalsProjector;
	private DecalsMesh m_CraterDecalsMesh;
	private DecalsMeshCutter m_CraterDecalsMeshCutter;
	private DecalsMesh m_BuildingDecalsMesh;
	private DecalsMeshCutter m_BuildingDecalsMeshCutter;
	/// <summary>
	/// Cap on live crater projectors, set to 50 in the constructor.
	/// </summary>
	private int m_MaximumNumberOfCraterProjectors;
	/// <summary>
	/// Crater projectors in creation order, so index 0 is the oldest and is the one evicted first.
	/// </summary>
	private List<DecalProjector> m_CraterDecalProjectors;
	private List<DecalProjectorData> m_BuildingDecalProjectors;
	private Mesh m_planetMesh;
	private Texture2D m_planetCollisionTexture;
	private int m_craterDecalRectangleIndex;
	/// <summary>
	/// Next id handed to a new building decal; it starts at 0 and only increments, so ids are not
	/// reused.
	/// </summary>
	private int m_buildingDecalIdCounter;
	public DecalController()
	{
		this.m_MaximumNumberOfCraterProjectors = 50;
		this.m_CraterDecalProjectors = new List<DecalProjector>();
		this.m_BuildingDecalProjectors = new List<DecalProjectorData>();
	}
	
	/// <summary>
	/// Must run before any decal call, and only once, because a second call would clone the already
	/// cloned projectors again. Crater setup needs SGT_Planet, and building setup also needs
	/// PlayerPlanetScript.
	/// </summary>
	public void Init()
	{
		if (base.gameObject.GetComponent<SGT_Planet>() != null)
		{
			if (this.CraterDecalsProjector == null)
			{
				UnityEngine.Debug.LogError(base.gameObject.name + ": DecalController is missing CraterDecalProjector!");
			}
			else
			{
				// Cloning leaves the shared prefab untouched; from here on the field points at
				// this planet's own copy.
				this.CraterDecalsProjector = (DS_Decals)UnityEngine.Object.Instantiate(this.CraterDecalsProjector);
				this.m_CraterDecalsMesh = new DecalsMesh(this.CraterDecalsProjector);
				this.m_CraterDecalsMeshCutter = new DecalsMeshCutter();
				this.CraterDecalsProjector.transform.parent = base.gameObject.transform;
			}
			if (this.BuildingDecalsProjector != null && base.gameObject.GetComponent<PlayerPlanetScript>() != null)
			{
				this.BuildingDecalsProjector = (DS_Decals)UnityEngine.Object.Instantiate(this.BuildingDecalsProjector);
				this.m_BuildingDecalsMesh = new DecalsMesh(this.BuildingDecalsProjector);
				this.m_BuildingDecalsMeshCutter = new DecalsMeshCutter();
				this.BuildingDecalsProjector.transform.parent = base.gameObject.transform;
			}
			else if (base.GetComponent<PlayerPlanetScript>() != null)
			{
				UnityEngine.Debug.LogError("Player planet is missing building decal projector");
			}
		}
		// Fetched only when not already cached; this assumes a CelestialBody component is present.
		if (this.m_planetMesh == null)
		{
			this.m_planetMesh = base.gameObject.GetComponent<CelestialBody>().GetPlanetSurfaceMesh();
		}
		if (base.gameObject.GetComponent<PlayerPlanetScript>() != null)
		{
			this.m_planetCollisionTexture = (Texture2D)base.gameObject.GetComponent<PlayerPlanetScript>().GetBuildingPlacementTexture();
		}
	}
	
	/// <summary>
	/// Returns false when there is no SGT_Planet, no hit, a missing placement texture, a water
	/// pixel or an empty DecalType. A hit with no cached planet mesh still returns true without
	/// adding a decal.
	/// </summary>
	public bool CreateCraterDecal(GameObject _targetObject, DecalData _decalData)
	{
		bool result;
		if (base.gameObject.GetComponent<SGT_Planet>() != null)
		{
			// RaycastHit.textureCoord is only filled in for MeshCollider hits, so the player
			// planet swaps its sphere collider for the mesh collider before sampling the placement
			// texture.
			if (base.gameObject.GetComponent<PlayerPlanetScript>() != null && !base.gameObject.GetComponent<MeshCollider>().enabled)
			{
				base.gameObject.GetComponent<MeshCollider>().enabled = true;
				base.gameObject.GetComponent<SphereCollider>().enabled = false;
			}
			// The ray starts 2 units in front of the target and casts back along -forward. For
			// example, a target at (0,10,0) facing up casts from (0,12,0) straight down.
			Ray ray = new Ray(_targetObject.transform.position + (_targetObject.transform.forward * 2f), _targetObject.transform.forward * -1f);
			RaycastHit raycastHit;
			// Mask 512 is 1<<9, so only colliders on layer 9 are hit, with no distance limit.
			if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, 512))
			{
				if (base.gameObject.GetComponent<PlayerPlanetScript>() != null)
				{
					Vector2 a = Vector2.zero;
					Color color = new Color(0f, 0f, 0f, 0f);
					if (this.m_planetCollisionTexture != null)
					{
						a = raycastHit.textureCoord;
						// The UV is scaled to pixel coordinates; for example, u=0.5 on a 1024-wide
						// texture reads column 512.
						color = this.m_planetCollisionTexture.GetPixel((int)(a.x * (float)this.m_planetCollisionTexture.width), (int)(a.y * (float)this.m_planetCollisionTexture.height));
					}
					else
					{
						UnityEngine.Debug.LogError("Player planet crater decal placement FAILED, missing placement texture");
						return false;
					}
					// Any blue in the placement pixel refuses the crater and plays the water hit
					// sound instead.
					if (color.b > 0f)
					{
						SoundManager.GetCurrentSoundManager().PlayWeaponHitSound(SoundManager.WeaponHit.water_hit, _targetObject);
						bool flag = false;
						return flag;
					}
				}
				// At the cap the oldest crater is dropped from both the list and the mesh before
				// the new one is added, so the count stays at 50.
				if (this.m_CraterDecalProjectors.Count >= this.m_MaximumNumberOfCraterProjectors)
				{
					DecalProjector projector = this.m_CraterDecalProjectors[0];
					this.m_CraterDecalProjectors.RemoveAt(0);
					this.m_CraterDecalsMesh.RemoveProjector(projector);
				}
				// The ray direction points into the surface, so subtracting moves the projector
				// back out of the hit point by DecalProjectorOffset units; an offset of 0.5 puts
				// it half a unit in front of the hit.
				Vector3 a_Position = raycastHit.point - _decalData.DecalProjectorOffset * ray.direction.normalized;
				// The projector looks along the inverted surface normal, with world up passed as
				// the reference up vector.
				Quaternion a_Rotation = ProjectorRotationUtility.ProjectorRotation(-raycastHit.normal, Vector3.up);
				// Effect objects that carry a ParticleEmitter are moved onto the hit point and
				// given the projector's rotation.
				if (_targetObject.GetComponent<ParticleEmitter>() != null)
				{
					_targetObject.transform.position = raycastHit.point;
					_targetObject.transform.rotation = a_Rotation;
				}
				if (this.m_planetMesh != null)
				{
					float x = 1f;
					// Equal bounds skip the random draw. Otherwise a width in [min, max] is drawn,
					// so the defaults of 1 and 2 give widths from 1 to 2. The width is used for
					// both x and z, while y comes from DecalProjectorScale.
					if (_decalData.DecalScaleMin == _decalData.DecalScaleMax)
					{
						x = _decalData.DecalScaleMin;
					}
					else
					{
						x = UnityEngine.Random.Range(_decalData.DecalScaleMin, _decalData.DecalScaleMax);
					}
					Vector3 a_Scale = new Vector3(x, _decalData.DecalProjectorScale.y, x);
					if (_decalData.DecalType.Length > 0)
					{
						// Random.Range with int arguments excludes the upper bound, so any
						// DecalType entry can be picked.
						this.m_craterDecalRectangleIndex = _decalData.DecalType[UnityEngine.Random.Range(0, _decalData.DecalType.Length)];
						DecalProjector decalProjector = new DecalProjector(a_Position, a_Rotation, a_Scale, _decalData.CullingAngle, _decalData.MeshOffset, this.m_craterDecalRectangleIndex, this.m_craterDecalRectangleIndex);
						this.m_CraterDecalProjectors.Add(decalProjector);
						this.m_CraterDecalsMesh.AddProjector(decalProjector);
					}
					else
					{
						UnityEngine.Debug.LogError("ABORTING DECAL PLACEMENT!");
						UnityEngine.Debug.LogError("DecalData DecalType Array was empty! There's probably a decal user out there whose data isn't set properly.");
						bool flag = false;
						return flag;
					}
					// The hit collider's transform supplies the matrices, so the planet mesh is
					// placed in that object's space.
					Matrix4x4 worldToLocalMatrix = raycastHit.collider.gameObject.GetComponent<MeshRenderer>().transform.worldToLocalMatrix;
					Matrix4x4 localToWorldMatrix = raycastHit.collider.gameObject.GetComponent<MeshRenderer>().transform.localToWorldMatrix;
					// Rebuild sequence: add the planet mesh, cut it against the projector planes,
					// offset the active projector's vertices, then upload the result to the cloned
					// renderer.
					this.m_CraterDecalsMesh.Add(this.m_planetMesh, worldToLocalMatrix, localToWorldMatrix);
					this.m_CraterDecalsMeshCutter.CutDecalsPlanes(this.m_CraterDecalsMesh);
					this.m_CraterDecalsMesh.OffsetActiveProjectorVertices();
					this.CraterDecalsProjector.UpdateDecalsMeshes(this.m_CraterDecalsMesh);
				}
				result = true;
				return result;
			}
		}
		result = false;
		return result;
	}
	
	/// <summary>
	/// Creates or replaces a building's projector from a raycast back along its forward axis. A
	/// DecalId of -1 means new and receives the next counter value, while ids of 0 or more replace
	/// the tracked projector with that id. Failures write error ids back: -2 for no planet mesh, -3
	/// for no raycast hit, -4 for no SGT_Planet. Ids of -2 and below are refused with a warning, so
	/// a failed decal stays refused until its id is reset.
	/// </summary>
	public void UpdateBuildingDecal(Transform _buildingTransform, DecalDataBuildings _decalData)
	{
		if (_decalData.DecalId > -2)
		{
			if (base.gameObject.GetComponent<SGT_Planet>() != null)
			{
				Ray ray = new Ray(_buildingTransform.position + (_buildingTransform.forward * 2f), _buildingTransform.forward * -1f);
				RaycastHit raycastHit;
				if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, 512))
				{
					Vector3 a_Position = raycastHit.point - _decalData.DecalProjectorOffset * ray.direction.normalized;
					Quaternion a_Rotation = ProjectorRotationUtility.ProjectorRotation(-raycastHit.normal, Vector3.up);
					if (this.m_planetMesh != null)
					{
						float x = 1f;
						// With the building defaults of 5 and 5 the width is always 5, giving a
						// scale of (5, DecalProjectorScale.y, 5).
						if (_decalData.DecalScaleMin == _decalData.DecalScaleMax)
						{
							x = _decalData.DecalScaleMin;
						}
						else
						{
							x = UnityEngine.Random.Range(_decalData.DecalScaleMin, _decalData.DecalScaleMax);
						}
						Vector3 a_Scale = new Vector3(x, _decalData.DecalProjectorScale.y, x);
						if (_decalData.DecalId == -1)
						{
							DecalProjectorData decalProjectorData = new DecalProjectorData();
							decalProjectorData.DecalId = this.m_buildingDecalIdCounter;
							// The id is written back into the caller's data so later updates and
							// removals find this projector; the first building gets 0 and the
							// counter moves to 1.
							_decalData.DecalId = this.m_buildingDecalIdCounter;
							this.m_buildingDecalIdCounter++;
							// When RandomizeRuins is set on a ruin, each
							// GetDecalProjectorRectangleIndex call draws its own entry, so the two
							// indices passed here can differ.
							decalProjectorData.DecalProjector = new DecalProjector(a_Position, a_Rotation, a_Scale, _decalData.CullingAngle, _decalData.MeshOffset, _decalData.GetDecalProjectorRectangleIndex(), _decalData.GetDecalProjectorRectangleIndex());
							this.m_BuildingDecalProjectors.Add(decalProjectorData);
							this.m_BuildingDecalsMesh.AddProjector(decalProjectorData.DecalProjector);
						}
						else
						{
							for (int i = 0; i < this.m_BuildingDecalProjectors.Count; i++)
							{
								if (this.m_BuildingDecalProjectors[i].DecalId == _decalData.DecalId)
								{
									int decalId = _decalData.DecalId;
									// The old projector is removed, and a new one is built at the
									// fresh raycast position under the same id, so the caller's
									// DecalId stays valid.
									this.RemoveBuildingDecal(_decalData);
									DecalProjectorData decalProjectorData2 = new DecalProjectorData();
									decalProjectorData2.DecalId = decalId;
									decalProjectorData2.DecalProjector = new DecalProjector(a_Position, a_Rotation, a_Scale, _decalData.CullingAngle, _decalData.MeshOffset, _decalData.GetDecalProjectorRectangleIndex(), _decalData.GetDecalProjectorRectangleIndex());
									this.m_BuildingDecalProjectors.Add(decalProjectorData2);
									this.m_BuildingDecalsMesh.AddProjector(decalProjectorData2.DecalProjector);
								}
							}
						}
						// The rebuild runs even when no matching id was found, re-uploading the
						// unchanged set.
						Matrix4x4 worldToLocalMatrix = raycastHit.collider.gameObject.GetComponent<MeshRenderer>().transform.worldToLocalMatrix;
						Matrix4x4 localToWorldMatrix = raycastHit.collider.gameObject.GetComponent<MeshRenderer>().transform.localToWorldMatrix;
						this.m_BuildingDecalsMesh.Add(this.m_planetMesh, worldToLocalMatrix, localToWorldMatrix);
						this.m_BuildingDecalsMeshCutter.CutDecalsPlanes(this.m_BuildingDecalsMesh);
						this.m_BuildingDecalsMesh.OffsetActiveProjectorVertices();
						this.BuildingDecalsProjector.UpdateDecalsMeshes(this.m_BuildingDecalsMesh);
					}
					else
					{
						_decalData.DecalId = -2;
						UnityEngine.Debug.LogError("UpdateBuildingDecal, Planet mesh failed");
					}
				}
				else
				{
					_decalData.DecalId = -3;
					UnityEngine.Debug.LogError("UpdateBuildingDecal, Raycast failed!");
				}
			}
			else
			{
				_decalData.DecalId = -4;
				UnityEngine.Debug.LogError("UpdateBuildingDecal, " + base.gameObject.name + " is missing SGT planet!");
			}
		}
		else
		{
			UnityEngine.Debug.LogWarning(string.Concat(new object[]
			{
				"Tried to update decal with id: ",
				_decalData.DecalId,
				" This is an error id. Aborting update."
			}));
		}
	}
	
	/// <summary>
	/// Drops the first tracked projector whose id matches and re-uploads the building mesh; ids
	/// below 0 are refused with a warning. The caller's DecalId is left unchanged.
	/// </summary>
	public void RemoveBuildingDecal(DecalDataBuildings _data)
	{
		if (_data.DecalId > -1)
		{
			for (int i = 0; i < this.m_BuildingDecalProjectors.Count; i++)
			{
				if (this.m_BuildingDecalProjectors[i].DecalId == _data.DecalId)
				{
					DecalProjector projector = this.m_BuildingDecalProjectors[i].DecalProjector;
					this.m_BuildingDecalProjectors.RemoveAt(i);
					this.m_BuildingDecalsMesh.RemoveProjector(projector);
					break;
				}
				// This is reached only at the last index without a match; with an empty list the
				// loop never runs and nothing is logged.
				if (i + 1 == this.m_BuildingDecalProjectors.Count)
				{
					UnityEngine.Debug.LogError(string.Concat(new object[]
					{
						"i+1: ",
						i + 1,
						" | count: ",
						this.m_BuildingDecalProjectors.Count
					}));
					UnityEngine.Debug.LogError("RemoveBuildingDecal could not find decal with id: " + _data.DecalId + ". This should not happen!!");
				}
			}
			// The upload happens after every removal attempt, including when no id matched.
			this.BuildingDecalsProjector.GetComponent<DS_Decals>().UpdateDecalsMeshes(this.m_BuildingDecalsMesh);
		}
		else
		{
			UnityEngine.Debug.LogWarning(string.Concat(new object[]
			{
				"Invalid decal id: ",
				_data.DecalId,
				" at decal removal. Trying to remove decal that doesn't exist. Aborting"
			}));
		}
	}
	
	public void ToggleAllDecalsHidden(bool _isVisible)
	{
	}
}
