/*
 * Manages a single city information box under this object. Each request first destroys every
 * existing child, then creates a fresh box from the prefab, gives it the city, initialises it and
 * places it. Other scripts can rebuild the box for the same city through InitCityInformationAgain.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityInfoSystem : MonoBehaviour 
{
	public GameObject CityInfoPrefab;

	/// <summary>
	/// Local position given to each new box. It is the origin of this object.
	/// </summary>
	Vector3 m_cityBoxPlacement = new Vector3(0.0f, 0.0f, 0.0f);


	public void InitCityInformationBox(GameObject cityObject)
	{
		InitCityInformationAgain(cityObject);
	}

	/// <summary>
	/// The box is given its city before InitCityInfoBox runs.
	/// </summary>
	public void InitCityInformationAgain(GameObject cityObject)
	{
		CleanCityInfo();
		GameObject CityInfo = NGUITools.AddChild(this.gameObject,CityInfoPrefab);
		CityInfo.GetComponent<CityInfoBox>().SetCityToBox(cityObject);
		CityInfo.GetComponent<CityInfoBox>().InitCityInfoBox();
		CityInfo.transform.localPosition = m_cityBoxPlacement;
	}

	public void CleanCityInfo()
	{
		// Children are gathered into a list first, so the loop over the transform is not iterating
		// the hierarchy while objects are destroyed.
		List<GameObject> list = new List<GameObject>();
		foreach(Transform child in transform){
			list.Add(child.gameObject);
		}
		
		for (int index = list.Count - 1; index >= 0; index--){
			NGUITools.Destroy(list[index]);
		}

	}

}
