/*
 * Names mouse click and release commands, each tied by an EnumFileId attribute to a string key.
 */
using Interplanetary;

public enum SpecialCommand
{
    [EnumFileId("left_click")] 
    LEFT_CLICK,
    [EnumFileId("right_click")] 
    RIGHT_CLICK,
    [EnumFileId("instant_click")] 
    INSTANT_CLICK,
    [EnumFileId("double_click")] 
    DOUBLE_CLICK,
    [EnumFileId("mouse_left_release")] 
    MOUSE_RELEASE
}
