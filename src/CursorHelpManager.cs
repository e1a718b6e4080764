/*
 * The tutorial help for the touch/cursor input: an animated hand showing the gesture.
 */
using UnityEngine;

public class CursorHelpManager : HelpManager {
}
