/*
 * Holds the label reference that CreditsManager fills with each credit line.
 */
using UnityEngine;

public class CreditLabelControl : MonoBehaviour {

	public UILabel MyLabel;

}
