/*
 * Binds a TouchSlider to one saved volume setting. When enabled, it writes the stored volume into
 * the slider's inverted y axis and then listens for changes. Each change writes 1 - y back to the
 * current save slot and raises the matching SaveManager callback.
 */
using UnityEngine;

public class VolumeSlider : MonoBehaviour
{
	public TouchSlider touchSlider;
	public VolumeType volumeType;

	// Use this for initialization
	void OnEnable()
	{
		Init();
		touchSlider.OnValueChangedHandler += OnValueChanged;
	}

	void OnDisable()
	{
		touchSlider.OnValueChangedHandler -= OnValueChanged;
	}

	private void Init()
	{
		switch (volumeType)
		{
		case VolumeType.MUSIC:
			// Full volume (1) gives y 0, which places the thumb at the top edge. The x axis is
			// fixed at 0.
			touchSlider.sliderValue = new Vector2(0, 1-SaveManager.GetCurrentSlot().settings.musicVolume);
			break;
		case VolumeType.SOUND:
			touchSlider.sliderValue = new Vector2(0, 1-SaveManager.GetCurrentSlot().settings.soundVolume);
			break;
		}
	}

	private void OnValueChanged(Vector2 value)
	{
		switch (volumeType)
		{
		case VolumeType.MUSIC:
			// Inverts back, so a thumb at the bottom (y 1) saves a volume of 0.
			SaveManager.GetCurrentSlot().settings.musicVolume = 1 - value.y;
			if(SaveManager.onMasterMusicVolumeChanged != null)
				SaveManager.onMasterMusicVolumeChanged();
			break;
		case VolumeType.SOUND:
			SaveManager.GetCurrentSlot().settings.soundVolume = 1 - value.y;
			if(SaveManager.onMasterSoundVolumeChanged != null)
				SaveManager.onMasterSoundVolumeChanged();
			break;
		}
	}
}
