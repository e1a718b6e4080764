/*
 * Stores a serializable copy of Unity AudioSource settings, which derived classes apply to their
 * own AudioSource objects. Each property setter writes its backing field and raises isDirty only
 * when the value changes, so a subclass can push the settings through UpdateAudioSourceParams only
 * when needed. The audioParams property packs and unpacks the settings as one AudioParams value,
 * and two initializers reset them to 3D or 2D presets. Get2DVolume and Get2DVolumeFromMimpi
 * compute a linear distance falloff by hand. Play, Stop and Adjust2DVolume are empty virtual
 * hooks.
 */
using UnityEngine;

public class CoreAudioSource : MonoBehaviour {

	/// <summary>
	/// Shared by every instance. It is filled by the first Awake that finds a main camera with an
	/// AudioListener; while it stays null, the distance falloff below is not applied.
	/// </summary>
	protected static AudioListener audioListener = null;

	[SerializeField]
	protected bool _mute = false;

	[SerializeField]
	protected bool _bypassEffects = false;

	[SerializeField]
	protected bool _loop = false;

	[SerializeField]
	protected int _priority = 128;

	[SerializeField]
	protected float _volume = 1.0f;

	[SerializeField]
	protected float _pitch = 1.0f;

	[SerializeField]
	protected float _pan = 0.0f;

	[SerializeField]
	protected float _dopplerLevel = 1.0f;

	[SerializeField]
	protected AudioRolloffMode _rollofMode = AudioRolloffMode.Linear;

	[SerializeField]
	protected float _minDistance = 1.0f;

	[SerializeField]
	protected float _panLevel = 1.0f;

	[SerializeField]
	protected float _spread = 0.0f;

	[SerializeField]
	protected float _maxDistance = 5.0f;

	[SerializeField]
	protected AudioVelocityUpdateMode _velocityUpdateMode = AudioVelocityUpdateMode.Auto;


	/// <summary>
	/// Every property below follows one pattern: an equal value returns early, so isDirty is raised
	/// only by a real change.
	/// </summary>
	public bool mute {
		get {
			return _mute;
		}
		set {
			if (_mute == value) {
				return;
			}
			_mute = value;
			isDirty = true;
		}
	}

	public bool bypassEffects {
		get {
			return _bypassEffects;
		}
		set {
			if (_bypassEffects == value) {
				return;
			}
			_bypassEffects = value;
			isDirty = true;
		}
	}

	public bool loop {
		get {
			return _loop;
		}
		set {
			if (_loop == value) {
				return;
			}
			_loop = value;
			isDirty = true;
		}
	}

	public int priority {
		get {
			return _priority;
		}
		set {
			if (_priority == value) {
				return;
			}
			_priority = value;
			isDirty = true;
		}
	}

	public float volume {
		get {
			return _volume;
		}
		set {
			if (_volume == value) {
				return;
			}
			_volume = value;
			isDirty = true;
		}
	}

	public virtual float pitch {
		get {
			return _pitch;
		}
		set {
			if (_pitch == value) {
				return;
			}
			_pitch = value;
			isDirty = true;
		}
	}

	public float pan {
		get {
			return _pan;
		}
		set {
			if (_pan == value) {
				return;
			}
			_pan = value;
			isDirty = true;
		}
	}

	public float dopplerLevel {
		get {
			return _dopplerLevel;
		}
		set {
			if (_dopplerLevel == value) {
				return;
			}
			_dopplerLevel = value;
			isDirty = true;
		}
	}

	public AudioRolloffMode rollofMode {
		get {
			return _rollofMode;
		}
		set {
			if (_rollofMode == value) {
				return;
			}
			_rollofMode = value;
			isDirty = true;
		}
	}

	public float minDistance {
		get {
			return _minDistance;
		}
		set {
			if (_minDistance == value) {
				return;
			}
			_minDistance = value;
			isDirty = true;
		}
	}

	public float panLevel {
		get {
			return _panLevel;
		}
		set {
			if (_panLevel == value) {
				return;
			}
			_panLevel = value;
			isDirty = true;
		}
	}

	public float spread {
		get {
			return _spread;
		}
		set {
			if (_spread == value) {
				return;
			}
			_spread = value;
			isDirty = true;
		}
	}

	public float maxDistance {
		get {
			return _maxDistance;
		}
		set {
			if (_maxDistance == value) {
				return;
			}
			_maxDistance = value;
			isDirty = true;
		}
	}


	public AudioVelocityUpdateMode velocityUpdateMode {
		get {
			return _velocityUpdateMode;
		}
		set {
			if (_velocityUpdateMode == value) {
				return;
			}
			_velocityUpdateMode = value;
			isDirty = true;
		}
	}


	/// <summary>
	/// Raised by the setters; LoopCrossFader.GetDirty clears it after copying the settings to its
	/// sources.
	/// </summary>
	protected bool isDirty = false;
	
	/// <summary>
	/// The presets write the backing fields directly and bypass the setters, so isDirty keeps its
	/// current value. This one differs from InitDefault2D only in panLevel 1 and dopplerLevel 1
	/// instead of 0.
	/// </summary>
	public void InitDefault3D() {
		_mute				= false;
		_priority			= 128;
		_volume				= 1.0f;
		_pan				= 0.0f;
		_panLevel			= 1.0f;
		_pitch				= 1.0f;
		_loop				= false;
		_bypassEffects		= false;
		_spread				= 0.0f;
		_rollofMode			= AudioRolloffMode.Linear;
		_minDistance		= 1;
		_maxDistance		= 100;
		_dopplerLevel		= 1.0f;
		_velocityUpdateMode = AudioVelocityUpdateMode.Auto;
	}
	
	public void InitDefault2D() {
		_mute				= false;
		_priority			= 128;
		_volume				= 1.0f;
		_pan				= 0.0f;
		_panLevel			= 0.0f;
		_pitch				= 1.0f;
		_loop				= false;
		_bypassEffects		= false;
		_spread				= 0.0f;
		_rollofMode			= AudioRolloffMode.Linear;
		_minDistance		= 1;
		_maxDistance		= 100;
		_dopplerLevel		= 0.0f;
		_velocityUpdateMode = AudioVelocityUpdateMode.Auto;
	}
	
	/// <summary>
	/// A null source is ignored. _loop is not copied, so a loop flag set directly on the
	/// AudioSource, as LoopCrossFader does, survives this call.
	/// </summary>
	public virtual void UpdateAudioSourceParams(AudioSource audioSource) {
		if(audioSource != null) {
			audioSource.mute				= _mute;
			audioSource.priority			= _priority;
			audioSource.volume				= _volume;
			audioSource.pan					= _pan;
			audioSource.panLevel			= _panLevel;
			audioSource.pitch				= _pitch;
			audioSource.bypassEffects		= _bypassEffects;
			audioSource.spread				= _spread;
			audioSource.rolloffMode			= _rollofMode;
			audioSource.minDistance			= _minDistance;
			audioSource.maxDistance			= _maxDistance;
			audioSource.dopplerLevel		= _dopplerLevel;
			audioSource.velocityUpdateMode	= _velocityUpdateMode;
		}
	}
	
	/// <summary>
	/// The getter builds a fresh AudioParams on each read. Neither direction carries mute or loop,
	/// and the setter writes fields directly without raising isDirty.
	/// </summary>
	public AudioParams audioParams {
		get {
			AudioParams audioParams = new AudioParams();
			audioParams.priority			= _priority;
			audioParams.volume				= _volume;
			audioParams.pan					= _pan;
			audioParams.panLevel			= _panLevel;
			audioParams.pitch				= _pitch;
			audioParams.bypassEffects		= _bypassEffects;
			audioParams.spread				= _spread;
			audioParams.rollofMode			= _rollofMode;
			audioParams.minDistance			= _minDistance;
			audioParams.maxDistance			= _maxDistance;
			audioParams.dopplerLevel		= _dopplerLevel;
			audioParams.velocityUpdateMode	= _velocityUpdateMode;
			return audioParams;
		}
		set {
			_priority			= value.priority;
			_volume				= value.volume;
			_pan				= value.pan;
			_panLevel			= value.panLevel;
			_pitch				= value.pitch;
			_bypassEffects		= value.bypassEffects;
			_spread				= value.spread;
			_rollofMode			= value.rollofMode;
			_minDistance		= value.minDistance;
			_maxDistance		= value.maxDistance;
			_dopplerLevel		= value.dopplerLevel;
			_velocityUpdateMode = value.velocityUpdateMode;
		}
	}
	
	protected virtual void Awake() {

		// Looks up the camera only while the shared listener is unset, so later instances reuse
		// the cached one.
		if(audioListener == null) {
			Camera cam = CameraManager.GetCamera(CameraManager.CameraType.main);
			if(cam != null) {
				audioListener = cam.GetComponent<AudioListener>();
			}
		}
	}
	
	/// <summary>
	/// Linear falloff from the listener: full _volume up to _minDistance and zero beyond
	/// _maxDistance. Example with min 1, max 5 and volume 1: distance 3 gives 1 - (3 - 1) / (5 - 1)
	/// = 0.5. Without a cached listener the full _volume is returned.
	/// </summary>
	public float Get2DVolume() {
		float vol = _volume;
		if(audioListener != null) {
			float distance = Vector3.Distance(audioListener.transform.position, transform.position);
			if(distance <= _maxDistance) {
				if(distance >= _minDistance) {
					vol = _volume * Mathf.Clamp01(1-(distance - _minDistance) / (_maxDistance-_minDistance));
				}
			} else {
				vol = 0.0f;
			}
		}
		return vol;
	}
	
	/// <summary>
	/// Same falloff as Get2DVolume, but measured from CheckPointManager.MimpiPosition; the cached
	/// listener only decides whether any falloff is applied.
	/// </summary>
	public float Get2DVolumeFromMimpi() {
		float vol = _volume;
		if(audioListener != null) {
			float distance = Vector3.Distance(CheckPointManager.MimpiPosition, transform.position);
			if(distance <= _maxDistance) {
				if(distance >= _minDistance) {
					vol = _volume * Mathf.Clamp01(1-(distance - _minDistance) / (_maxDistance-_minDistance));
				} else {
					vol = _volume;
				}
			} else {
				vol = 0.0f;
			}
		}
		return vol;
	}
	
	/// <summary>
	/// Empty here, as are Play and Stop; they are virtual so derived classes can supply the
	/// behaviour.
	/// </summary>
	public virtual void Adjust2DVolume(float inVol) {
	}

	public virtual void Play() {
	}
	
	public virtual void Stop() {
	}
	
	/// <summary>
	/// Draws the min and max ranges of the given settings as wire spheres. Scaling the color by 0.2
	/// also scales its alpha, so both spheres are faint.
	/// </summary>
	public static void RenderSphereGizmo(AudioParams audioParams, Transform transform) {
		Vector3 pos = transform.position;
		Color GIZMO_COLOR = new Color (0.5f, 0.7f, 1.0f, 1.0f);
		
		Gizmos.color = GIZMO_COLOR * 0.2f;
		Gizmos.DrawWireSphere(pos,audioParams.minDistance);
		
		Gizmos.color = GIZMO_COLOR * 0.2f;
		Gizmos.DrawWireSphere(pos,audioParams.maxDistance);
	}
}
