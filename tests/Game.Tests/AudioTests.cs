/*
 * Exercises the game's audio components on small scenes built in test code: pooled sources, effect
 * volumes that follow the hero's distance, zone ambience, shuffled clips, movement and hero
 * sounds, and music crossfading. Most tests add a listener and a source buffer through Level(),
 * move the hero by setting CheckPointManager.MimpiPosition, step frames at 30 per second, and read
 * volume and isPlaying from the AudioSources that the components create. Expected volumes are the
 * clip's own parameter volume times the master sound or music setting of the current save slot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Audio.
public class AudioTests : GameTest
{
	const float dt = 1f / 30f;

	static AudioClip Clip(string name, float seconds = 10f)
	{
		// A mono clip at 44100 Hz; the sample count is seconds times the rate, so a 1 s clip has
		// 44100 samples.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false, false);
	}

	static AudioSourceBuffer Level()
	{
		// Adds the listener and the one AudioSourceBuffer that pooled playback goes through; the
		// pool test shows Play returns null once that buffer is destroyed.
		Scenes.Cameras().gameObject.AddComponent<AudioListener>();
		return Make("AudioSourceBuffer", Vector3.zero).AddComponent<AudioSourceBuffer>();
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		// Single throws unless exactly one child of that type has the name, so a missing or
		// duplicated child fails the test here.
		return parent.GetComponentsInChildren<T>().Single(c => c.name == name);
	}

	static void SoundVolume(float volume)
	{
		// The slot setting is written, then the change event is raised by hand when anything is
		// subscribed, so that sources already playing rescale to the new master volume.
		SaveManager.GetCurrentSlot().settings.soundVolume = volume;
		if (SaveManager.onMasterSoundVolumeChanged != null) SaveManager.onMasterSoundVolumeChanged();
	}

	[Fact]
	public void EffectAudioPlaysAPooledSourceAtTheMasterVolume()
	{
		AudioSourceBuffer buffer = null;
		EffectAudio effect = null;
		AudioClip clip = Clip("door", 1f);
		SoundVolume(0.5f);
		Player.Build(() =>
		{
			buffer = Level();
			effect = Make("door", Vector3.zero).AddComponent<EffectAudio>();
			effect.audioClips = new[] { clip };
			effect.audioParams = AudioParams.GetDefault2D(0.8f);
			effect.VolumeByMimpiDistance = false;
		});
		Player.Frame(dt);
		effect.effectStart();
		AudioSource source = buffer.GetComponentsInChildren<AudioSource>().Single(s => s.isPlaying);
		Assert.Same(clip, source.clip);
		// 0.8 from GetDefault2D times the 0.5 master volume gives 0.4; with the master lowered to
		// 0.25 the same source reads 0.8 × 0.25 = 0.2.
		Assert.Equal(0.4f, source.volume, 3);

		SoundVolume(0.25f);
		Assert.Equal(0.2f, source.volume, 3);
		// 45 frames are 1.5 s, longer than the 1 s clip, so the source and the effect must both
		// have stopped.
		Player.Frames(45, dt);
		Assert.False(source.isPlaying);
		Assert.False(effect.isPlaying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void PoolStealsTheFurthestPlayedSourceScalesByMasterVolumeAndNeedsABuffer()
	{
		AudioSourceBuffer buffer = null;
		SoundVolume(0.5f);
		Player.Build(() => buffer = Level());
		List<AudioSource> sources = new List<AudioSource>();
		// Ten sources start together; clip 3 lasts 2 s and the others 10 s, so after 10 frames
		// (about 0.33 s) source 3 has played the largest fraction of its clip and is the one an
		// eleventh Play must reuse.
		for (int i = 0; i < 10; i++)
			sources.Add(AudioSourceBuffer.Play(Clip("clip" + i, i == 3 ? 2f : 10f), AudioParams.GetDefault2D(0.8f)));
		Player.Frames(10, dt);
		Assert.Equal(10, sources.Distinct().Count());
		Assert.All(sources, s => Assert.Equal(0.4f, s.volume, 3));
		AudioSource stolen = AudioSourceBuffer.Play(Clip("late"));
		Assert.Same(sources[3], stolen);
		Assert.Equal("late", stolen.clip.name);
		// The reused source restarts at sample 0 with the new clip. At master 0.25 it reads 0.25,
		// a base volume of 1, while the earlier sources read 0.8 × 0.25 = 0.2.
		Assert.Equal(0, stolen.timeSamples);
		SoundVolume(0.25f);
		Assert.Equal(0.25f, stolen.volume, 3);
		Assert.Equal(0.2f, sources[0].volume, 3);

		// A second buffer added while one exists must leave only one AudioSourceBuffer, and Play
		// keeps working through it.
		Make("AudioSourceBuffer", Vector3.zero).AddComponent<AudioSourceBuffer>();
		Player.Frame(dt);
		Assert.Single(Object.FindObjectsOfType(typeof(AudioSourceBuffer)));
		Assert.NotNull(AudioSourceBuffer.Play(Clip("again")));

		// With the only buffer destroyed, Play must return null and log no error.
		Object.Destroy(buffer.gameObject);
		Player.Frame(dt);
		Assert.Null(AudioSourceBuffer.Play(Clip("none")));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void DistantEffectAudioIsMutedUntilTheHeroComesNear()
	{
		EffectAudio effect = null;
		Player.Build(() =>
		{
			Level();
			effect = Make("waterfall", Vector3.zero).AddComponent<EffectAudio>();
			effect.audioClips = new[] { Clip("waterfall") };
			// With a linear falloff from full volume at distance 1 to silence at 5, the hero at 3
			// units gives (5 − 3) / (5 − 1) = 0.5, the expected volume; at 20 units the effect
			// still counts as playing but its source is held silent.
			effect.audioParams = new AudioParams { minDistance = 1f, maxDistance = 5f, loop = true };
		});
		AudioSource source = effect.GetComponentInChildren<AudioSource>();
		CheckPointManager.MimpiPosition = new Vector3(20f, 0f, 0f);
		effect.Play();
		Player.Frames(4, dt);
		Assert.True(effect.isPlaying);
		Assert.False(source.isPlaying);

		CheckPointManager.MimpiPosition = new Vector3(3f, 0f, 0f);
		Player.Frames(4, dt);
		Assert.True(source.isPlaying);
		Assert.Equal(0.5f, source.volume, 3);

		CheckPointManager.MimpiPosition = new Vector3(20f, 0f, 0f);
		Player.Frames(4, dt);
		Assert.False(source.isPlaying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ZoneSoundFollowsTheHeroAcrossTheBoxAndStopsOnExit()
	{
		AudioSourceShuffle ambience = null;
		Player.Build(() =>
		{
			Level();
			GameObject zone = Make("cave", Vector3.zero);
			// The box spans x from −5 to 5; the ambience must start when the hero enters, play at
			// 1 in the centre and 0.5 at x = −3.5, and stop with volume 0 once the hero is out at
			// −20.
			zone.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 4f);
			ambience = zone.AddComponent<AudioSourceShuffle>();
			ambience.audioClips = new[] { Clip("drips") };
			ambience.loop = true;
			zone.AddComponent<AudioVolumeController>();
		});
		// SoundA is a child that AudioSourceShuffle creates during Build, looked up by name.
		AudioSource sound = Child<AudioSource>(ambience, "SoundA");
		CheckPointManager.MimpiPosition = new Vector3(-20f, 0f, 0f);
		Player.Frames(2, dt);
		Assert.False(sound.isPlaying);

		CheckPointManager.MimpiPosition = Vector3.zero;
		Player.Frame(dt);
		Assert.True(sound.isPlaying);
		Assert.Equal(1f, sound.volume, 3);
		CheckPointManager.MimpiPosition = new Vector3(-3.5f, 0f, 0f);
		Player.Frame(dt);
		Assert.Equal(0.5f, sound.volume, 3);

		CheckPointManager.MimpiPosition = new Vector3(-20f, 0f, 0f);
		Player.Frame(dt);
		Assert.False(sound.isPlaying);
		Assert.Equal(0f, sound.volume);
		Assert.Empty(Player.errors);
	}

	// A repeating shuffle keeps the distance volume: far from the hero it is silenced between repeats.
	[Fact]
	public void TimedShuffleRepeatsButFollowsTheHerosDistance()
	{
		AudioSourceShuffleTimer birds = null;
		Player.Build(() =>
		{
			Level();
			birds = Make("birds", Vector3.zero).AddComponent<AudioSourceShuffleTimer>();
			birds.audioClips = new[] { Clip("tweet", 1f) };
			birds.VolumeByMimpiDistance = true;
		});
		AudioSource[] sounds = birds.GetComponentsInChildren<AudioSource>();
		CheckPointManager.MimpiPosition = new Vector3(3f, 0f, 0f);
		// 100 frames are about 3.3 s of repeats of the 1 s clip; at 3 units at least one source
		// must be playing and the first at 0.5, at 20 units none may play and every volume must be
		// 0.
		Player.Frames(100, dt);
		Assert.Contains(sounds, s => s.isPlaying);
		Assert.Equal(0.5f, sounds[0].volume, 3);

		CheckPointManager.MimpiPosition = new Vector3(20f, 0f, 0f);
		Player.Frames(100, dt);
		Assert.All(sounds, s => Assert.False(s.isPlaying));
		Assert.All(sounds, s => Assert.Equal(0f, s.volume));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void ShuffledClipsNeverRepeatBackToBack()
	{
		// A two-clip and a three-clip set are both tried; with two clips the rule forces strict
		// alternation, and since last starts as null the first draw always passes.
		foreach (AudioClip[] clips in new[] { new[] { Clip("x"), Clip("y") }, new[] { Clip("a"), Clip("b"), Clip("c") } })
		{
			AudioClipShuffle shuffle = new AudioClipShuffle(clips);
			AudioClip last = null;
			for (int i = 0; i < 60; i++)
			{
				AudioClip clip = shuffle.GetAudioClip();
				Assert.NotSame(last, clip);
				last = clip;
			}
		}
	}

	[Fact]
	public void MovementLoopsFollowTheObjectsSpeed()
	{
		AudioMovementController crate = null;
		Player.Build(() =>
		{
			Level();
			crate = Make("crate", Vector3.zero).AddComponent<AudioMovementController>();
			crate.audioClipStill = Clip("creak");
			crate.audioClipMove = Clip("slide");
			crate.audioParams = new AudioParams { maxDistance = 20f };
		});
		// SoundStill and SoundMove are children the controller creates for its two clips.
		EffectAudio still = Child<EffectAudio>(crate, "SoundStill");
		EffectAudio move = Child<EffectAudio>(crate, "SoundMove");
		Player.Frames(5, dt);
		Assert.True(still.isPlaying);
		Assert.False(move.isPlaying);

		// Five steps of 0.5 units per frame are 15 units per second, enough to switch from the
		// still loop to the move loop; five frames without motion must switch back.
		for (int i = 0; i < 5; i++)
		{
			crate.transform.position += new Vector3(0.5f, 0f, 0f);
			Player.Frame(dt);
		}
		Assert.True(move.isPlaying);
		Assert.False(still.isPlaying);

		Player.Frames(5, dt);
		Assert.True(still.isPlaying);
		Assert.False(move.isPlaying);
		Assert.Empty(Player.errors);
	}

	static EffectAudio Sound(GameObject parent, string name)
	{
		// The child sound is 2D and ignores the hero's distance, so its isPlaying and volume
		// reflect only the hero logic being tested.
		EffectAudio sound = Scenes.Child(parent, name, Vector3.zero).AddComponent<EffectAudio>();
		sound.audioClips = new[] { Clip(name) };
		sound.audioParams = AudioParams.Default2D;
		sound.VolumeByMimpiDistance = false;
		return sound;
	}

	[Fact]
	public void HeroLandingsAreRateLimitedAndTheDyingHeroIsSilent()
	{
		MimpiMotorRigid motor = null;
		Mimpi mimpi = null;
		MimpiJumpAudioSource sounds = null;
		Player.Build(() =>
		{
			Level();
			GameObject hero = Make("Mimpi", Vector3.zero);
			hero.AddComponent<Rigidbody>().isKinematic = true;
			motor = hero.AddComponent<MimpiMotorRigid>();
			motor.enabled = false;
			mimpi = hero.AddComponent<Mimpi>();
			GameObject bubble = Scenes.Child(hero, "bubble", Vector3.zero);
			bubble.SetActive(false);
			mimpi.bubble = bubble.AddComponent<BubbleController>();
			sounds = hero.AddComponent<MimpiJumpAudioSource>();
			sounds.motor = motor;
			sounds.mimpi = mimpi;
			sounds.mimpiJumped = Sound(hero, "jump");
			sounds.mimpiGrounded = Sound(hero, "land");
			sounds.mimpiDiedShuffle = Sound(hero, "died");
		});
		// One landing: airborne with a downward velocity of 4 for the given number of frames, then
		// grounded for one frame.
		System.Action<int> fallAndLand = frames =>
		{
			motor.grounded = false;
			motor.velocity = new Vector3(0f, -4f, 0f);
			Player.Frames(frames, dt);
			motor.grounded = true;
			Player.Frame(dt);
		};
		// The first landing plays at 0.8 and is stopped by hand so that only a fresh start shows;
		// a landing 3 frames (0.1 s) later must stay silent, one 11 frames after that must play.
		fallAndLand(2);
		Assert.True(sounds.mimpiGrounded.isPlaying);
		Assert.Equal(0.8f, sounds.mimpiGrounded.volume, 3);
		sounds.mimpiGrounded.Stop();
		fallAndLand(2);
		Assert.False(sounds.mimpiGrounded.isPlaying);
		fallAndLand(10);
		Assert.True(sounds.mimpiGrounded.isPlaying);

		// After die() the death sound plays, and holding jump must not start the jump sound.
		mimpi.die();
		Assert.True(sounds.mimpiDiedShuffle.isPlaying);
		motor.holdJump = true;
		Player.Frame(dt);
		Assert.False(sounds.mimpiJumped.isPlaying);
		Assert.Empty(Player.errors);
	}

	static CrossfadeLayer Layer(AudioClip clip, float volume)
	{
		// A null clip gets 0 samples, as used for the empty base layer in Music.
		return new CrossfadeLayer { name = "music", audioClip = clip, volume = volume, samples = clip != null ? clip.samples : 0 };
	}

	static MasterCrossfader Music(AudioClip calm, AudioClip storm)
	{
		// Builds a crossfader with one empty base layer and two zones, each a box 2 units wide:
		// calm centred at x = −4 with layer volume 1, storm at x = 4 with layer volume 0.8.
		MasterCrossfader music = Make("Music", Vector3.zero).AddComponent<MasterCrossfader>();
		music.layers = new[] { Layer(null, 0f) };
		GameObject zone = Scenes.Child(music.gameObject, "calm", new Vector3(-4f, 0f, 0f));
		zone.AddComponent<BoxCollider>().size = new Vector3(2f, 4f, 4f);
		zone.AddComponent<MasterCrossfaderTrigger>().layers = new[] { Layer(calm, 1f) };
		zone = Scenes.Child(music.gameObject, "storm", new Vector3(4f, 0f, 0f));
		zone.AddComponent<BoxCollider>().size = new Vector3(2f, 4f, 4f);
		zone.AddComponent<MasterCrossfaderTrigger>().layers = new[] { Layer(storm, 0.8f) };
		return music;
	}

	[Fact]
	public void MusicZonesCrossfadeTheLayersAtTheMusicVolume()
	{
		MasterCrossfader music = null;
		AudioClip calm = Clip("calm"), storm = Clip("storm");
		SaveManager.GetCurrentSlot().settings.musicVolume = 0.5f;
		Player.Build(() =>
		{
			Level();
			music = Music(calm, storm);
		});
		CrossfadeLayer layer = music.layers[0];
		// Expected volumes are layer volume times the 0.5 music setting: calm 1 × 0.5 = 0.5, storm
		// 0.8 × 0.5 = 0.4. 70 frames give the first clip time to reach full level.
		CheckPointManager.MimpiPosition = new Vector3(-4f, 0f, 0f);
		Player.Frames(70, dt);
		Assert.Same(calm, layer.audioA.clip);
		Assert.Equal(0.5f, layer.audioA.volume, 3);

		// On a zone change the new clip must take audioA and the old one move to audioB, still
		// fading (between 0.01 and 0.49) after 30 frames and stopped 40 frames later.
		CheckPointManager.MimpiPosition = new Vector3(4f, 0f, 0f);
		Player.Frames(30, dt);
		Assert.Same(storm, layer.audioA.clip);
		Assert.Same(calm, layer.audioB.clip);
		Assert.True(layer.audioB.isPlaying);
		Assert.InRange(layer.audioB.volume, 0.01f, 0.49f);
		Player.Frames(40, dt);
		Assert.True(layer.audioA.isPlaying);
		Assert.Equal(0.4f, layer.audioA.volume, 3);
		Assert.False(layer.audioB.isPlaying);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void LowQualityPlaysOneLoopWithoutZones()
	{
		MasterCrossfader music = null;
		AudioClip calm = Clip("calm");
		// On LOW the zones must be skipped: one AudioLOW child plays the calm clip at 0.5 even
		// with the hero in the storm zone, the storm zone object is gone, and it is the only
		// AudioSource under the music object.
		QualitySettingsManager.quality = QualitySettingsManager.Quality.LOW;
		SaveManager.GetCurrentSlot().settings.musicVolume = 0.5f;
		Player.Build(() =>
		{
			Level();
			music = Music(calm, Clip("storm"));
		});
		CheckPointManager.MimpiPosition = new Vector3(4f, 0f, 0f);
		Player.Frames(10, dt);
		AudioSource loop = Child<AudioSource>(music, "AudioLOW");
		Assert.Same(calm, loop.clip);
		Assert.True(loop.isPlaying);
		Assert.Equal(0.5f, loop.volume, 3);
		Assert.Null(GameObject.Find("storm"));
		Assert.Single(music.GetComponentsInChildren<AudioSource>());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void MenuMusicFadesInAndOutWithTheMenuTransition()
	{
		MusicSelector selector = null;
		SaveManager.GetCurrentSlot().settings.musicVolume = 0.5f;
		Player.Build(() =>
		{
			Scenes.Cameras();
			selector = Make("MenuMusic", Vector3.zero).AddComponent<MusicSelector>();
			selector.musicTracks = new[] { Clip("menu") };
		});
		// The track must start at once at volume 0 and reach 0.25 after 20 frames (about 0.67 s).
		AudioSource source = selector.audio;
		Assert.True(source.isPlaying);
		Assert.Equal(0f, source.volume);
		Player.Frames(20, dt);
		Assert.Equal(0.25f, source.volume, 3);

		// An OUT transition must fade the track: still partly audible after 8 frames and stopped
		// after 18.
		MenuTransition.CreateTransition(MenuTransition.TransitionState.OUT, Camera.main, null);
		Player.Frames(8, dt);
		Assert.InRange(source.volume, 0.01f, 0.24f);
		Player.Frames(10, dt);
		Assert.False(source.isPlaying);
		Assert.Empty(Player.errors);
	}
}
