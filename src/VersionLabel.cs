using UnityEngine;

public class VersionLabel : MonoBehaviour 
{
	// use to update the version number of the release (such as release)	
	public string GameVersion { get; private set; }

    // Use this for initialization
    public void Awake () 
	{
		// update this for changes.
		// the format should follow like this...
		// BRANCH.RELEASENUMBER_SOURCECONTROL_NETWORKVERSION
		// the source control value is randon alphanumeric combination taken
		// from the source control server (for our reference)
		// eg will output as "0.1.1429_SVN_4" (currently alpha zero, release build 1429, 5 alphanumeric, network version 4)
		GameVersion = "0.5.4183_EAC_6";

		// Without a UILabel the version is kept in GameVersion but not shown.
		UILabel control = gameObject.GetComponent<UILabel>();
		if (control != null)
		{
			control.text = "Version: " + GameVersion;
		}

	}
	
}
