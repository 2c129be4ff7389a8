using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The texts of the credits screen, set in the scene: the credited names, headed by the list's title, and the
/// licences of the outside libraries, each a name with its licence text.
/// </summary>
public class CreditsTexts : MonoBehaviour {

	/// <summary>
	/// The first entry is the heading.
	/// </summary>
	public List<string> Credits = new List<string>();

	public List<string> LicenceNames = new List<string>();
	public List<string> LicenceTexts = new List<string>();

	public List<string> GetCreditsList(){
		return Credits;
	}

	/// <summary>
	/// Pairs each licence name with the text at the same index.
	/// </summary>
	public List<LicenceNode> GetExternalLicences(){
		List<LicenceNode> licences = new List<LicenceNode>();
		for (int i = 0; i < LicenceNames.Count; i++) {
			licences.Add(new LicenceNode(LicenceNames[i], LicenceTexts[i]));
		}
		return licences;
	}
}
