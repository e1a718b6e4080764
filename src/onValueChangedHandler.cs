/*
 * Raised by an Indicable when its value changes.
 */
public delegate void onValueChangedHandler(float value);
