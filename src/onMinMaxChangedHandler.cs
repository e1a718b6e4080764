/*
 * Raised by an Indicable when its range changes.
 */
public delegate void onMinMaxChangedHandler(float min, float max);
