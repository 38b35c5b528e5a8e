/*
 * Three controller device kinds numbered 0 to 2 in order; Keyboard is the default.
 */
using UnityEngine;

public enum GI_ControllerDevice
{
    Keyboard,
    Joystick,
    Wheel
}
