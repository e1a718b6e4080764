/*
 * The tutorial help for the gamepad: the buttons to press.
 */
using UnityEngine;

public class GamepadHelpManager : HelpManager {
}
