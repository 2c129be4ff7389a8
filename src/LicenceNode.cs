/*
 * Holds a licence name paired with its credit text.
 */
using UnityEngine;

public class LicenceNode {

    public LicenceNode(string _licence, string _content) {
        LicenceName = _licence;
        CreditText = _content;
    }
    public string LicenceName { get; set; }
    public string CreditText { get; set; }
}
