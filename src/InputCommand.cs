using System;
using Interplanetary;

/// <summary>
/// An enumeration of all the common inputs that have impact on the game functionality.
/// 
/// Use these with the input manager to find out if and when have the commands been activated.
/// 
/// Stored type is byte because some game demos wish to train neural networks to play the games. It is
/// easier to represent commands with binary 0/1 values when most artifacts are analyzed on the byte level.
/// If there are already more than 255 commands then we have a bigger problem on our hands.
/// </summary>
public enum InputCommand : byte
{
    /// <summary>
    /// No command.
    /// </summary>
    NONE = 0,

    /// <summary>
    /// Change viewpoint by rotation around the pitch axis. The axis runs between the poles of the planet.
    /// Defined as a unit vector in the direction of positive yaw axis.
    /// </summary>
    [EnumFileId("PITCH_POS_COMMAND")]
    PITCH_POS_COMMAND,

    /// <summary>
    /// Change viewpoint by rotation around the pitch axis. The axis runs between the poles of the planet.
    /// Defined as a unit vector in the direction of negative yaw axis.
    /// </summary>
    [EnumFileId("PITCH_NEG_COMMAND")]
    PITCH_NEG_COMMAND,

    /// <summary>
    /// Change viewpoint by rotation around the roll axis. The axis runs through the poles of the planet, perpendicular to the pitch axis.
    /// Defined as a unit vector in the direction of positive pitch axis.
    /// </summary>
    [EnumFileId("ROLL_POS_COMMAND")]
    ROLL_POS_COMMAND,

    /// <summary>
    /// Change viewpoint by rotation around the roll axis. The axis runs through the poles of the planet, perpendicular to the pitch axis.
    /// Defined as a unit vector in the direction of negative pitch axis.
    /// </summary>
    [EnumFileId("ROLL_NEG_COMMAND")]
    ROLL_NEG_COMMAND,

    /// <summary>
    /// Change viewpoint by rotation around the yaw axis. The axis is perpendicular to the pitch axis and the roll axis.
    /// Defined as a unit vector in the direction of positive roll axis.
    /// </summary>
    [EnumFileId("YAW_POS_COMMAND")]
    YAW_POS_COMMAND,

    /// <summary>
    /// Change viewpoint by rotation around the yaw axis. The axis is perpendicular to the pitch axis and the roll axis.
    /// Defined as a unit vector in the direction of negative roll axis.
    /// </summary>
    [EnumFileId("YAW_NEG_COMMAND")]
    YAW_NEG_COMMAND,

    /// <summary>
    /// Zoom viewpoint nearer.
    /// </summary>
    [EnumFileId("ZOOM_POS_COMMAND")]
    ZOOM_POS_COMMAND,

    /// <summary>
    /// Zoom viewpoint farther.
    /// </summary>
    [EnumFileId("ZOOM_NEG_COMMAND")]
    ZOOM_NEG_COMMAND,

    // The commands the game reads, each under the file ID that input_config.txt names it by.
    [EnumFileId("camera_up")]
    CAMERA_UP,
    [EnumFileId("camera_left")]
    CAMERA_LEFT,
    [EnumFileId("camera_right")]
    CAMERA_RIGHT,
    [EnumFileId("camera_down")]
    CAMERA_DOWN,
    [EnumFileId("camera_zoom_in")]
    CAMERA_ZOOM_IN,
    [EnumFileId("camera_zoom_out")]
    CAMERA_ZOOM_OUT,
    [EnumFileId("camera_zoom_in_key")]
    CAMERA_ZOOM_IN_KEY,
    [EnumFileId("camera_zoom_out_key")]
    CAMERA_ZOOM_OUT_KEY,
    [EnumFileId("mouselook")]
    MOUSELOOK,
    [EnumFileId("rotate_camera_horizontal")]
    ROTATE_CAMERA_HORIZONTAL,
    [EnumFileId("rotate_camera_vertical")]
    ROTATE_CAMERA_VERTICAL,
    [EnumFileId("goto_build_view")]
    BUILD_VIEW,
    [EnumFileId("goto_intelligence_view")]
    INTELLIGENCE_VIEW,
    [EnumFileId("goto_over_view")]
    OVER_VIEW,
    [EnumFileId("goto_targeting_view")]
    TARGETING_VIEW,
    [EnumFileId("goto_tech_tree_view")]
    TECH_TREE_VIEW,
    [EnumFileId("open_pause_menu")]
    MENU,
    [EnumFileId("toggle_GUI")]
    TOGGLE_GUI_VISIBILITY,
    [EnumFileId("toggle_debug_camera")]
    TOGGLE_DEBUG_CAMERA,
    [EnumFileId("cancel_targeting")]
    CANCEL_TARGETING,
    [EnumFileId("trajectory_targeting")]
    TRAJECTORY_TARGETING,
    [EnumFileId("planet_targeting")]
    PLANET_TARGETING,
    [EnumFileId("surface_targeting")]
    SURFACE_TARGETING,
    [EnumFileId("look_at_planet")]
    LOOK_AT_PLANET,
    [EnumFileId("zoom_to_planet")]
    ZOOM_TO_PLANET,
    [EnumFileId("select_building")]
    SELECT_BUILDING,
    [EnumFileId("place_building")]
    PLACE_BUILDING,
    [EnumFileId("clear_hovering_building")]
    CLEAR_HOVERING_BUILDING,
    [EnumFileId("target_last_missile_target")]
    TARGET_LAST_MISSILE_TARGET,
    [EnumFileId("enable_chat")]
    ENABLE_CHAT,
}

/// <summary>
/// Some miscellaneous functions related to the input command type.
/// </summary>
public static class InputCommandExtension
{
    /// <summary>
    /// Search user input config file's command string, match them against the file strings of the input command
    /// type and return the command type that matches the file string.
    /// </summary>
    /// <param name="commandFileId">Command file id to match against.</param>
    /// <returns>Command type of the command file id. Null command type if no commands are matched.</returns>
    public static InputCommand GetCommandFromFileId(string commandFileId)
    {
        // Case-insensitive match. An unknown ID returns NONE.
        InputCommand commandType = InputCommand.NONE;
        foreach (InputCommand command in System.Enum.GetValues(typeof(InputCommand)))
        {
            // The NONE value has no attribute, so while it is enumerated GetFileID logs an error.
            if (commandFileId.Equals(command.GetFileID(), StringComparison.OrdinalIgnoreCase))
            {
                commandType = command;
                break;
            }
        }
        return commandType;
    }

    /// <summary>
    /// Get the string that is used in the user input config file.
    /// 
    /// This is used instead of command.ToString() to allow changing the configuration file format without having to break backwards compatibility.
    /// </summary>
    /// <param name="command">The input command to modify input for.</param>
    /// <returns>String ID used in the user input config file.</returns>
    public static string GetFileID(this InputCommand command)
    {
        string fileID = string.Empty;
        // Reflection on the enum field finds the value's EnumFileId attribute. A value that is not
        // a named member returns no field.
        System.Reflection.FieldInfo fieldInfo = command.GetType().GetField(command.ToString());
        object[] attributes = fieldInfo.GetCustomAttributes(typeof(EnumFileIdAttribute), false);
        if (attributes.Length > 0)
        {
            // Only the first attribute is used, even if several are present.
            fileID = (attributes[0] as EnumFileIdAttribute).FileId;
        }
        else
        {
            UnityEngine.Debug.LogError("Tried to get the file ID of an input command type with no file ID assigned. Probably forgot to define an ID for a command type.");
        }

        // An empty string comes back when there is no attribute, which can never match a non-empty
        // config entry.
        return fileID;
    }

    /// <summary>
    /// Get the string that is used in the user input config file.
    /// 
    /// This is used instead of command.ToString() to allow changing the configuration file format without having to break backwards compatibility.
    /// </summary>
    /// <param name="axis">The input command to modify input for.</param>
    /// <returns>String ID used in the user input config file.</returns>
    public static string GetFileID(this InputAxis axis)
    {
        string fileID = string.Empty;
        // Same lookup as for InputCommand, applied to InputAxis.
        System.Reflection.FieldInfo fieldInfo = axis.GetType().GetField(axis.ToString());
        object[] attributes = fieldInfo.GetCustomAttributes(typeof(EnumFileIdAttribute), false);
        if (attributes.Length > 0)
        {
            fileID = (attributes[0] as EnumFileIdAttribute).FileId;
        }
        else
        {
            UnityEngine.Debug.LogError("Tried to get the file ID of an input axis type with no file ID assigned. Probably forgot to define an ID for a axis type.");
        }

        return fileID;
    }

    /// <summary>
    /// Get the string that is used in the user input config file.
    /// 
    /// This is used instead of command.ToString() to allow changing the configuration file format without having to break backwards compatibility.
    /// </summary>
    /// <param name="command">The input command to modify input for.</param>
    /// <returns>String ID used in the user input config file.</returns>
    public static string GetFileID(this SpecialCommand command)
    {
        string fileID = string.Empty;
        // Same lookup as for InputCommand, applied to SpecialCommand.
        System.Reflection.FieldInfo fieldInfo = command.GetType().GetField(command.ToString());
        object[] attributes = fieldInfo.GetCustomAttributes(typeof(EnumFileIdAttribute), false);
        if (attributes.Length > 0)
        {
            fileID = (attributes[0] as EnumFileIdAttribute).FileId;
        }
        else
        {
            UnityEngine.Debug.LogError("Tried to get a file ID of a special input command type with no file ID assigned. Probably forgot to define an ID for the type.");
        }

        return fileID;
    }

    /// <summary>
    /// Get the string that is used in the user input config file.
    /// 
    /// This is used instead of command.ToString() to allow changing the configuration file format without having to break backwards compatibility.
    /// </summary>
    /// <param name="axis">The input command to modify input for.</param>
    /// <returns>String ID used in the user input config file.</returns>
    public static string GetFileID(this SpecialAxis axis)
    {
        string fileID = string.Empty;
        // Same lookup as for InputCommand, applied to SpecialAxis.
        System.Reflection.FieldInfo fieldInfo = axis.GetType().GetField(axis.ToString());
        object[] attributes = fieldInfo.GetCustomAttributes(typeof(EnumFileIdAttribute), false);
        if (attributes.Length > 0)
        {
            fileID = (attributes[0] as EnumFileIdAttribute).FileId;
        }
        else
        {
            UnityEngine.Debug.LogError("Tried to get a file ID of a special input axis type with no file ID assigned. Probably forgot to define an ID for the type.");
        }

        return fileID;
    }
}
