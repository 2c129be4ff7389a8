/*
 * Builds a scrolling credits column of labels under targetParent, then moves that parent upward
 * every frame. At start it lays out one label per credit name, then a title and a body label for
 * each external licence. A shared running offset, m_totalGap, places each label below the previous
 * one, so the names must be laid out before the licences.
 */
using UnityEngine;

using System.Collections.Generic;

public class CreditsManager : MonoBehaviour {


	public GameObject targetParent;

	public CreditsTexts CreditsList;

	public float ScrollingSpeed = 1.0f;

	public GameObject NameLabelPrefab;

	private float m_totalGap;

	private float m_gap = 30f;
	private float m_fontGap = 25f;

	// Use this for initialization
	void Start () 
	{
		m_totalGap = 0.0f;

		List<string> creditNames = CreditsList.GetCreditsList();
		List<LicenceNode> licenceNames = CreditsList.GetExternalLicences();

		GoThruList(creditNames);
		CreateExternalLicences(licenceNames);
	}

	/// <summary>
	/// The first entry uses scale 27 and a 36-unit step (30 * 1.2); later entries use scale 25 and
	/// a 30-unit step, and a final 30 separates the names from the licences.
	/// </summary>
	private void GoThruList(List<string> _list)
	{
		for(int i = 0; i < _list.Count; ++i)
		{			
			if(i==0)
			{
				CreateLabel(m_totalGap, _list[i], 27);
				// reduce the overall total by half of the additional font sizes
				m_totalGap -= (m_gap * 1.2f);
			}
			else
			{
				CreateLabel(m_totalGap, _list[i], 25);
				m_totalGap -= m_gap;
			}

		}
		m_totalGap -= m_gap;
	}

	private void CreateLabel(float position, string content, int size)
	{
		GameObject tempLabel = NGUITools.AddChild(targetParent, NameLabelPrefab);
		
		tempLabel.GetComponent<CreditLabelControl>().MyLabel.text = content;
		tempLabel.GetComponent<CreditLabelControl>().MyLabel.transform.localScale = new Vector3(size, size, 1.0f);
		
		tempLabel.transform.localPosition = new Vector3(0, position, 0);
	}

	private void CreateExternalLicences(List<LicenceNode> _licences)
	{
		for(int i = 0; i < _licences.Count; ++i)
		{
			int lineTotal = 0;
			CreateLabel(m_totalGap, _licences[i].LicenceName, 27);
			m_totalGap-=(m_gap * 1.2f);
			CreateLabel(m_totalGap, _licences[i].CreditText, 25);

			lineTotal = countLinesFromString(_licences[i].CreditText);
		
			// Moves down past the body text plus two spare lines, e.g. a three-line text moves
			// down 25 * 5 = 125.
			m_totalGap -= m_fontGap * (lineTotal + 2);
		}

	}

	private int countLinesFromString(string content)
	{
		int counter=0;
		using (System.IO.StringReader reader = new System.IO.StringReader(content)) 
		{
			while (reader.ReadLine() != null) 
			{
				counter++;
			}
		}

		return counter;
	}

	// Update is called once per frame
	void Update () 
	{
		// ScrollingSpeed is in units per second because it is multiplied by the frame time.
		targetParent.transform.localPosition = new Vector3(0, targetParent.transform.localPosition.y + (ScrollingSpeed * Time.deltaTime), 0);


	}

}
