/*
 * Lists input axes, each tagged with a string through EnumFileId.
 */
using Interplanetary;

public enum InputAxis
{
    [EnumFileId("Mouse ScrollWheel")] 
    MOUSE_WHEEL
}
