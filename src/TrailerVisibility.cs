using UnityEngine;

/// <summary>
/// Empty Start; it adds no behaviour.
/// </summary>
public class TrailerVisibility : MonoBehaviour {
    
    // Use this for initialization
    void Start () {
	}
}
