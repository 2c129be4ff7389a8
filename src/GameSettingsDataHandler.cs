using System.IO;
using UnityEngine;
using Interplanetary;
/// <summary>
/// Keeps settings in PlayerPrefs and mirrors them to the user's settings file. The defaults file in
/// the data directory supplies any missing key.
/// </summary>
[System.Serializable]
public class GameSettingsDataHandler
{
	/// <summary>
	/// Each enum name is also the key in the settings file and in PlayerPrefs, so renaming a member
	/// loses its stored value.
	/// </summary>
	public enum PlayerStrings
	{
		player_name,
		session_name,
		language
	}
	// handles data to a file, see GameSettingsScript for more information
	public enum SettingValues
	{
		master_volume,
		music_volume,
		soundfx_volume,
		ambient_volume,

		screen_width,
		screen_height,
		fullscreen,
		first_start,
		quality_setting,

		network_port,
		network_upnp,
		network_split,
		network_apsize,
		network_rdelay,
		network_sdelay
	}
	
	public GameSettingsDataHandler()
	{
		
	}

	/// <summary>
	/// On the first run the defaults file is copied so that the settings file exists before it is
	/// read.
	/// </summary>
	public void ReadSettingValues()
	{
		if (!File.Exists(FilePaths.GetPathToSettingsFile("gamesettings.cfg")))
		{
			File.Copy(FilePaths.GetPathToDataFile("gamesettings.cfg"),
				FilePaths.GetPathToSettingsFile("gamesettings.cfg"));
		}

		var settingTable = FileReader.GetFirstDataColumnOfTable(
			FilePaths.GetPathToSettingsFile("gamesettings.cfg"));
		// The defaults are read every time so that keys added to the defaults later still get a
		// value.
		var dataTable = FileReader.GetFirstDataColumnOfTable(
			FilePaths.GetPathToDataFile("gamesettings.cfg"));
		// clears all preferences before resetting them
		PlayerPrefs.DeleteAll();

		// sets all variables of PlayerStrings according to what is stored,
		// either in the settings directory, AppData, or
		// in the original data directory.
		foreach(PlayerStrings ps in System.Enum.GetValues(typeof(PlayerStrings)))
		{
			if(settingTable.ContainsDataFor(ps.ToString()))
				PlayerPrefs.SetString(ps.ToString(), settingTable.GetStringValue(ps.ToString()));
			else
				PlayerPrefs.SetString(ps.ToString(), dataTable.GetStringValue(ps.ToString()));
		}
		// sets all variables of SettingValues according to what is stored,
		// either in the settings directory, AppData, or
		// in the original data directory.
		foreach (SettingValues s in System.Enum.GetValues(typeof(SettingValues)))
		{
			if (settingTable.ContainsDataFor(s.ToString()))
				PlayerPrefs.SetFloat(s.ToString(), settingTable.GetFloatValue(s.ToString()));
			else
				PlayerPrefs.SetFloat(s.ToString(), dataTable.GetFloatValue(s.ToString()));
		}
		// Rewrites the settings file so that it holds every current key, including ones just taken
		// from the defaults.
		WriteValues();
	}

	/// <summary>
	/// Writes one "name&lt;TAB&gt;value" line per enum member, strings first and then floats, in
	/// declaration order.
	/// </summary>
	public void WriteValues()
	{
		int _a = 0;
		// Sized to exactly both enums, so each member must get one line. With 3 strings and 15
		// values this gives 18 lines.
		string[] _file = new string[System.Enum.GetValues(typeof (PlayerStrings)).Length
		                            + System.Enum.GetValues(typeof (SettingValues)).Length];

		// Writes to file(stored in AppData)
		foreach(PlayerStrings ps in System.Enum.GetValues(typeof(PlayerStrings)))
		{
			_file[_a++] = ps + "\t" + PlayerPrefs.GetString(ps.ToString());
		}
		foreach(SettingValues s in System.Enum.GetValues(typeof(SettingValues)))
		{
			// Every setting, including flags such as fullscreen, is stored and written as a float.
			_file[_a++] = s + "\t" + PlayerPrefs.GetFloat(s.ToString());
		}
		File.WriteAllLines(FilePaths.GetPathToSettingsFile("gamesettings.cfg"), _file);
	}
}
