/*
 * Told when a fish is eaten (FishController3.onDeath).
 */
public delegate void eatenMessage();
