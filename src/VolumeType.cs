/*
 * Which volume a VolumeSlider sets.
 */
public enum VolumeType{
	MUSIC,
	SOUND
}
