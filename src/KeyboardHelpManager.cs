/*
 * The tutorial help for the keyboard: the keys to press.
 */
using UnityEngine;

public class KeyboardHelpManager : HelpManager {
}
