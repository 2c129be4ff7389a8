/*
 * Builds one effect row: a label with the given text, and an icon sprite with the given name
 * placed just to its right.
 */
using UnityEngine;

public class TechnologyEffectScript : MonoBehaviour {

	public GameObject EffectNamelabel;
	public GameObject IconPrefab;

	public void InitTechEffectNameAndIcon(string effectlabel, string iconName) {

		GameObject effectItem = NGUITools.AddChild(this.gameObject, EffectNamelabel);
		effectItem.GetComponent<UILabel> ().text = effectlabel;
		effectItem.transform.localPosition = new Vector3(0, 0, 0);
		effectItem.transform.localScale = new Vector3(20, 20, 1);

		Vector3 en_LS = effectItem.transform.localScale;
		Transform t = effectItem.transform;

		// The label size, in units of its scale, is multiplied by the x scale of 20. A relative
		// width of 6 gives 120, so the icon sits at x 125.
		en_LS = effectItem.GetComponent<UILabel> ().relativeSize;
		en_LS.x = en_LS.x * t.localScale.x;

		GameObject techIcon = NGUITools.AddChild(this.gameObject, IconPrefab);
		techIcon.GetComponent<UISprite>().spriteName = iconName;
		techIcon.transform.localPosition = new Vector3(en_LS.x+5, 0, 0);
		techIcon.transform.localScale = new Vector3(20, 20, 1);
	}

}
