/*
 * Names the mouse wheel and right-drag axes, each tagged with an EnumFileId string.
 */
using Interplanetary;

public enum SpecialAxis
{
    [EnumFileId("mouse_wheel")] 
    MOUSE_WHEEL,
    [EnumFileId("mouse_right_drag_horizontal")] 
    MOUSE_RIGHT_DRAG_HORIZONTAL,
    [EnumFileId("mouse_right_drag_vertical")] 
    MOUSE_RIGHT_DRAG_VERTICAL
}
