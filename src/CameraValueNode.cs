/*
 * Holds camera movement, zoom, tilt, scroll and orbit or trajectory fade settings as public
 * fields. These stay at zero until ReadCameraValues loads them by key from the first data column
 * of a tab-separated table, which it gets through FileReader.
 */
using Interplanetary;
public class CameraValueNode
	{
		// Global variables for balancing
		public float CameraMovementSpeed;
		public float KeyboardCameraMovementSpeed;
		public float AutoCameraMovementSpeed;
		public float AutoCameraTargetMovementSpeed;
			
		public float MouseScrollSpeed;
		public float MouseSpeed;
		
		public float CameraOrbitDistance;
		public float CameraZoomInDistance;
		public float CameraZoomOutDistance;
		public float CameraLockDistance;
		public float CameraUnlockDistance;
		public float CameraTargetLockDistance;
		
		public float CameraTiltRangeDown;
		public float CameraTiltRangeUp;
		
		public float CameraSpeedScaleModifier;
		
		public float MaxCameraSpeedScaleModifier;
		public float MinCameraSpeedScaleModifier;
		
		public float MaxScrollSpeedScaleModifier;
		public float MinScrollSpeedScaleModifier;
		
		// Fade
		public float MinOrbitFadeDistance;
		public float MaxOrbitFadeDistance;
		public float MinOrbitAlpha;
		public float MaxOrbitAlpha;
		public float OrbitHighlightAlpha;
		public float OrbitHighlightSpeed;
		
		public float TrajectoryNonHighlightAlpha;
		public float TrajectoryHighlightAlpha;
		public float TrajectoryHighlightSpeed;
		
	public CameraValueNode ()
		{
		}
		
	
		/// <summary>
		/// Each field is looked up by a lower-case row name in column 1 of the file. ReadTable
		/// builds that column with a case-insensitive dictionary, so a row written
		/// "Camera_Orbit_Distance" in the file also matches.
		/// </summary>
		public void ReadCameraValues(string filepath)
		{
			// Never null: if the file is missing or has no data column, an empty table named after
			// the file comes back, and each lookup below runs against no entries.
			DataTable dt = FileReader.GetFirstDataColumnOfTable(filepath);
			CameraMovementSpeed = dt.GetFloatValue("camera_movement_speed");
			KeyboardCameraMovementSpeed = dt.GetFloatValue("keyboard_camera_movement_speed");
			AutoCameraMovementSpeed = dt.GetFloatValue("auto_camera_movement_speed");
			AutoCameraTargetMovementSpeed = dt.GetFloatValue("auto_camera_target_movement_speed");
			
			MouseScrollSpeed = dt.GetFloatValue("mouse_scroll_speed");
			MouseSpeed = dt.GetFloatValue("mouse_speed");
			
			CameraOrbitDistance = dt.GetFloatValue("camera_orbit_distance");
			CameraZoomInDistance = dt.GetFloatValue("camera_zoom_in_distance");
			CameraZoomOutDistance = dt.GetFloatValue("camera_zoom_out_distance");
			CameraLockDistance = dt.GetFloatValue("camera_lock_distance");
			CameraUnlockDistance = dt.GetFloatValue("camera_unlock_distance");
			// The key carries a "_radius" suffix that the field name lacks, so a rename of this
			// row in the file must keep this string in step.
			CameraTargetLockDistance = dt.GetFloatValue("camera_target_lock_distance_radius");
			
			CameraTiltRangeDown = dt.GetFloatValue("camera_tilt_range_down");
			CameraTiltRangeUp = dt.GetFloatValue("camera_tilt_range_up");
			
			// Each pair is a lower and an upper bound read from two separate rows, and nothing
			// here checks that the minimum is below the maximum.
			MinCameraSpeedScaleModifier = dt.GetFloatValue("min_camera_speed_scale_modifier");
			MaxCameraSpeedScaleModifier = dt.GetFloatValue("max_camera_speed_scale_modifier");
			
			MinScrollSpeedScaleModifier = dt.GetFloatValue("min_scroll_speed_scale_modifier");
			MaxScrollSpeedScaleModifier = dt.GetFloatValue("max_scroll_speed_scale_modifier");
			
			MinOrbitFadeDistance = dt.GetFloatValue("min_orbit_fade_distance");
			MaxOrbitFadeDistance = dt.GetFloatValue("max_orbit_fade_distance");
			MinOrbitAlpha = dt.GetFloatValue("min_orbit_fade_alpha");
			MaxOrbitAlpha = dt.GetFloatValue("max_orbit_fade_alpha");
			OrbitHighlightAlpha = dt.GetFloatValue("orbit_highlight_alpha");
			OrbitHighlightSpeed = dt.GetFloatValue("orbit_highlight_speed");
			
			// The file keys here say "highlighted" and "nonhighlight" where the field names
			// differ, so match on these strings, not the property names, when editing the table.
			TrajectoryHighlightAlpha = dt.GetFloatValue("trajectory_highlighted_alpha");
			TrajectoryNonHighlightAlpha = dt.GetFloatValue("trajectory_nonhighlight_alpha");
			TrajectoryHighlightSpeed = dt.GetFloatValue("trajectory_highlight_speed");
		}	
	}
