/*
 * Drives a car's engine, skid, surface and crash audio through the shared audio manager, and does
 * nothing unless Track1 is enabled. Start creates and plays the F, L and skid sources. The D, E,
 * gravel and metal screech sources exist only while the car has focus: SetFocus creates or
 * destroys them, and Update calls SetFocus whenever the car's focus changes. Each Update derives a
 * pitch factor from RPM, or from a ramp toward throttle in neutral, and passes it to SetPitch and
 * SetVolume. Skid, PlayOffRoad and PlayMetalScreech only change the volume of running sources,
 * while the crash, kerb and warning methods play one-shot clips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Car))]
public class SoundController : MonoBehaviour
{
	private Car _car;
	private GI_AudioManager _audioManager;

	/// <summary>
	/// The gear seen last frame; a change skips that frame's pitch update.
	/// </summary>
	private int _gear;
	/// <summary>
	/// Base volumes read from sound data in Start. A layer whose data is missing keeps 0, which
	/// silences it in SetVolume.
	/// </summary>
	private float _dVolume;
	private float _eVolume;
	private float _fVolume;
	private float _lVolume;

	/// <summary>
	/// Pitch factor carried between frames so the neutral ramp can move toward throttle gradually.
	/// </summary>
	private float _previousPitchFactor;

	/// <summary>
	/// Focus state last applied through SetFocus; Update compares it with the car's focus to detect
	/// changes.
	/// </summary>
	private bool _hasFocus;
	private bool _kerbSoundPlaying;

	/// <summary>
	/// -1 until created. D, E, gravel and metal screech get ids only once focus is gained, but the
	/// enable, disable and destroy handlers pass all seven ids either way.
	/// </summary>
	private int _dAudioID = -1;
	private int _eAudioID = -1;
	private int _fAudioID = -1;
	private int _lAudioID = -1;
	private int _skidAudioID = -1;
	private int _grassAndGravelAudioID = -1;
	private int _metalScreechAudioID = -1;

	private int _warningLightSoundID;

	/// <summary>
	/// Pitch range: gear 0 starts at 0.7, other gears at 0.85, and every gear reaches 2.76 at a
	/// pitch factor of 1.
	/// </summary>
	private float _idlePitch = 0.7f;
	private float _startPitch = 0.85f;
	private float _highPitchSecond = 2.76f;

	private List<int> _bigCrashIDs = new List<int>();
	private List<int> _smallCrashIDs = new List<int>();
	private List<int> _kerbHitIDs = new List<int>();

	void Start()
	{
		_audioManager = GI_AudioManager.instance;
		_car = transform.GetComponent<Car>();

		// Without an audio manager or with Track1 off, no sources are created and every id stays
		// -1.
		if (_audioManager != null && _audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			_bigCrashIDs.Add(_audioManager.GetSoundDataID("Big Crash 1"));
			_bigCrashIDs.Add(_audioManager.GetSoundDataID("Big Crash 2"));
			_bigCrashIDs.Add(_audioManager.GetSoundDataID("Big Crash 3"));

			_smallCrashIDs.Add(_audioManager.GetSoundDataID("Small Crash 1"));
			_smallCrashIDs.Add(_audioManager.GetSoundDataID("Small Crash 2"));
			_smallCrashIDs.Add(_audioManager.GetSoundDataID("Small Crash 3"));

			_kerbHitIDs.Add(_audioManager.GetSoundDataID("Kerb Hit 1"));
			_kerbHitIDs.Add(_audioManager.GetSoundDataID("Kerb Hit 2"));
			_kerbHitIDs.Add(_audioManager.GetSoundDataID("Kerb Hit 3"));
			_kerbHitIDs.Add(_audioManager.GetSoundDataID("Kerb Hit 4"));

			_warningLightSoundID = _audioManager.GetSoundDataID("Warning Lights");

			GameObject go = gameObject;
			_fAudioID = _audioManager.CreateAudioSource(go, "Car Engine F", GI_AudioTrack.Track1, 0);
			_lAudioID = _audioManager.CreateAudioSource(go, "Car Engine L", GI_AudioTrack.Track1, 1);
			_skidAudioID = _audioManager.CreateAudioSource(go, "Skid Sound", GI_AudioTrack.Track1, 0);
			// Volumes for D and E are read here, although their sources are only created later by
			// SetFocus.
			GI_SoundData data = _audioManager.GetSoundData("Car Engine E");
			if (data != null)
			{
				_eVolume = data.Volume;
			}
			data = _audioManager.GetSoundData("Car Engine D");
			if (data != null)
			{
				_dVolume = data.Volume;
			}
			data = _audioManager.GetSoundData("Car Engine F");
			if (data != null)
			{
				_fVolume = data.Volume;
			}
			data = _audioManager.GetSoundData("Car Engine L");
			if (data != null)
			{
				_lVolume = data.Volume;
			}

			_audioManager.PlayAudioSource(_fAudioID);
			_audioManager.PlayAudioSource(_lAudioID);
			_audioManager.PlayAudioSource(_skidAudioID);
		}
	}

	/// <summary>
	/// On the first enable OnEnable runs before Start, while _audioManager is still unset, so the
	/// first play comes from Start.
	/// </summary>
	void OnEnable()
	{
		if (_audioManager && _audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			_audioManager.PlayAudioSource(_fAudioID);
			_audioManager.PlayAudioSource(_lAudioID);
			_audioManager.PlayAudioSource(_skidAudioID);
			_audioManager.PlayAudioSource(_dAudioID);
			_audioManager.PlayAudioSource(_eAudioID);
			_audioManager.PlayAudioSource(_grassAndGravelAudioID);
			_audioManager.PlayAudioSource(_metalScreechAudioID);
		}
	}

	void OnDisable()
	{
		if (_audioManager && _audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			_audioManager.StopAudioSource(_fAudioID);
			_audioManager.StopAudioSource(_lAudioID);
			_audioManager.StopAudioSource(_skidAudioID);
			_audioManager.StopAudioSource(_dAudioID);
			_audioManager.StopAudioSource(_eAudioID);
			_audioManager.StopAudioSource(_grassAndGravelAudioID);
			_audioManager.StopAudioSource(_metalScreechAudioID);
		}
	}

	void OnDestroy()
	{
		if (_audioManager && _audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			_audioManager.DestroyAudioSource(_dAudioID);
			_audioManager.DestroyAudioSource(_eAudioID);
			_audioManager.DestroyAudioSource(_fAudioID);
			_audioManager.DestroyAudioSource(_lAudioID);
			_audioManager.DestroyAudioSource(_skidAudioID);
			_audioManager.DestroyAudioSource(_grassAndGravelAudioID);
			_audioManager.DestroyAudioSource(_metalScreechAudioID);
		}
	}

	/// <summary>
	/// Losing focus stops and destroys the four focus-only sources, and gaining focus creates and
	/// plays new ones with fresh ids. F, L and skid are untouched. When the early returns fire,
	/// _hasFocus stays unchanged.
	/// </summary>
	public void SetFocus(bool focus)
	{
		if (!enabled)
		{
			return;
		}

		if (_audioManager == null)
		{
			return;
		}

		if (!_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			return;
		}

		_hasFocus = focus;

		if (!focus)
		{
			_audioManager.StopAudioSource(_dAudioID);
			_audioManager.StopAudioSource(_eAudioID);
			_audioManager.StopAudioSource(_grassAndGravelAudioID);
			_audioManager.StopAudioSource(_metalScreechAudioID);

			_audioManager.DestroyAudioSource(_dAudioID);
			_audioManager.DestroyAudioSource(_eAudioID);
			_audioManager.DestroyAudioSource(_grassAndGravelAudioID);
			_audioManager.DestroyAudioSource(_metalScreechAudioID);
		}
		else
		{
			GameObject go = gameObject;
			_dAudioID = _audioManager.CreateAudioSource(go, "Car Engine D", GI_AudioTrack.Track1, 0);
			_eAudioID = _audioManager.CreateAudioSource(go, "Car Engine E", GI_AudioTrack.Track1, 0);
			_grassAndGravelAudioID = _audioManager.CreateAudioSource(go, "Gravel and Grass", GI_AudioTrack.Track1, 0);
			_metalScreechAudioID = _audioManager.CreateAudioSource(go, "Screech Metal", GI_AudioTrack.Track1, 0);

			_audioManager.PlayAudioSource(_dAudioID);
			_audioManager.PlayAudioSource(_eAudioID);
			_audioManager.PlayAudioSource(_grassAndGravelAudioID);
			_audioManager.PlayAudioSource(_metalScreechAudioID);
		}
	}

	void Update()
	{
		if (!enabled)
		{
			return;
		}

		if (_audioManager == null)
		{
			return;
		}

		if (!_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			return;
		}

		// SetFocus is called only on a transition, so focus-only sources are created or destroyed
		// once per change.
		if (_car.HasFocus() != _hasFocus)
		{
			SetFocus(_car.HasFocus());
		}

		float targetThrottle = _car.GetCurrentThrottle();
		float pitchFactor = 0;
		int gear = 0;
		// In neutral with focus, the factor ramps toward throttle at 0.8 per second: from 0.2
		// toward throttle 1 with deltaTime 0.02, it becomes 0.216.
		if (_car.GetGearStatus() == GI_RaceDriverController_GearStatus.Neutral && _car.HasFocus())
		{
			if (targetThrottle > _previousPitchFactor)
			{
				pitchFactor = _previousPitchFactor + 0.8f * Time.deltaTime;
			}
			else if (targetThrottle < _previousPitchFactor)
			{
				pitchFactor = _previousPitchFactor - 0.8f * Time.deltaTime;
			}

			// values set below to get idle noises to be rendered
			gear = 0;
			_previousPitchFactor = pitchFactor;
			SetVolume(1f);
		}
		else
		{
			// At 5500 RPM the factor is 1. Higher RPM gives more than 1, but Mathf.Lerp clamps its
			// t, so pitch caps at 2.76.
			pitchFactor = Mathf.Abs(_car.GetCurrentRPM()) / 5500f;
		}

		// This overwrites the 0 set in the neutral branch with the car's real gear.
		gear = _car.GetCurrentGear();

		// This is to allow the gearing down effect
		if (gear != _gear)
		{
			_gear = gear;
		}
		else
		{
			float pitch = 0;
			// Only gear 0 uses the idle pitch; every other branch maps the same way. For example,
			// gear 3 with a factor of 0.5 gives 0.85 + 0.5 × 1.91 = 1.805.
			if (_gear == 0)   // Neutral/ignition/idle
			{
				pitch = Mathf.Lerp(_idlePitch, _highPitchSecond, pitchFactor);
			}
			else if (_gear == 1) // first gear
			{
				pitch = Mathf.Lerp(_startPitch, _highPitchSecond, pitchFactor);
			}
			else if (_gear == 2 || _gear == 3) //  - 2 and 3 gear
			{
				pitch = Mathf.Lerp(_startPitch, _highPitchSecond, pitchFactor);
			}
			else if (_gear == 4) // 4 gear
			{
				pitch = Mathf.Lerp(_startPitch, _highPitchSecond, pitchFactor);
			}
			else
			{
				// 5 gear
				pitch = Mathf.Lerp(_startPitch, _highPitchSecond, pitchFactor);
			}

			SetPitch(pitch);
			// The pitch is passed as SetVolume's argument, which converts it back into a 0 to 1
			// gear factor.
			SetVolume(pitch);
		}
	}

	/// <summary>
	/// One pitch is applied to all four engine layers, including D and E, which have ids only while
	/// focused.
	/// </summary>
	public void SetPitch(float pitch)
	{
		if (_audioManager != null)
		{
			if (_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
			{
				_audioManager.SetAudioSourcePitch(_dAudioID, pitch);
				_audioManager.SetAudioSourcePitch(_eAudioID, pitch);
				_audioManager.SetAudioSourcePitch(_fAudioID, pitch);
				_audioManager.SetAudioSourcePitch(_lAudioID, pitch);
			}
		}
	}

	public void SetVolume(float pitch)
	{
		if (_audioManager == null)
		{
			return;
		}

		if (!_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			return;
		}

		// Without focus the factor stays 1. With focus it is 0.1 + min(distance / 20, 0.9), so a
		// camera 10 m away gives 0.6, and 18 m or more gives 1.
		float distanceClampedFactor = 1;
		if (_hasFocus)
		{
			distanceClampedFactor = 0.1f + Mathf.Min(Vector3.Distance(GI_RaceCameraManager.instance.GetCurrentCameraPosition(), transform.position) / 20f, 0.9f);
		}

		float highC = 0.5f;
		float highF = 0.2f;
		// In neutral the distance factor is forced to 0.1, and the E layer's throttle floor rises
		// from 0.2 to 0.5.
		if (_car.GetGearStatus() == GI_RaceDriverController_GearStatus.Neutral)
		{
			highC = 0.5f;
			highF = 0.5f;
			distanceClampedFactor = 0.1f;
		}

		// Maps pitch onto 0 to 1 between start and high pitch, clamped by Lerp: 1.805 gives 0.5,
		// and the neutral call with 1 gives about 0.079.
		float lerpedGear = Mathf.Lerp(0, 1, (pitch - _startPitch) / (_highPitchSecond - _startPitch));
		// D reaches at most half its base volume, scaled by throttle floored at 0.2.
		_audioManager.SetAudioSourceVolume(_dAudioID, Mathf.Lerp(0, _dVolume / 2, lerpedGear) * Mathf.Clamp(_car.GetCurrentThrottle(), 0.2f, 1f) * distanceClampedFactor, false);
		// The clamp keeps L between half and all of its base volume, whatever the distance or
		// throttle.
		_audioManager.SetAudioSourceVolume(_lAudioID, Mathf.Clamp(distanceClampedFactor * _car.GetCurrentThrottle(), 0.5f, 1f) * _lVolume, false);
		// F runs from a quarter to all of its base volume, and E below from a sixth to all of it.
		float fVolume = Mathf.Lerp(_fVolume / 4, _fVolume, lerpedGear);
		_audioManager.SetAudioSourceVolume(_fAudioID, fVolume * Mathf.Clamp(_car.GetCurrentThrottle(), highC, 1f) * distanceClampedFactor, false);
		float eVolume = Mathf.Lerp(_eVolume / 6, _eVolume, lerpedGear);
		_audioManager.SetAudioSourceVolume(_eAudioID, eVolume * Mathf.Clamp(_car.GetCurrentThrottle(), highF, 1f) * distanceClampedFactor, false);
	}

	public void Skid(bool play, float volumeFactor)
	{
		if (!enabled)
		{
			return;
		}

		if (_audioManager == null)
		{
			return;
		}

		if (!_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			return;
		}

		// Skid volume is set directly from volumeFactor; stopping sets it to 0 and leaves the
		// source running.
		if (play)
		{
			_audioManager.SetAudioSourceVolume(_skidAudioID, volumeFactor, true);
		}
		else
		{
			_audioManager.SetAudioSourceVolume(_skidAudioID, 0, true);
		}
	}

	public void PlayOffRoad(bool play, float volume = 0)
	{
		if (!enabled)
		{
			return;
		}

		if (_audioManager == null)
		{
			return;
		}

		if (!_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			return;
		}

		if (play)
		{
			_audioManager.SetAudioSourceVolume(_grassAndGravelAudioID, volume, true);
		}
		else
		{
			_audioManager.SetAudioSourceVolume(_grassAndGravelAudioID, 0, true);
		}
	}

	public void PlayMetalScreech(bool play, float volume = 0)
	{
		if (!enabled)
		{
			return;
		}

		if (_audioManager == null)
		{
			return;
		}

		if (!_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
		{
			return;
		}

		if (play)
		{
			_audioManager.SetAudioSourceVolume(_metalScreechAudioID, volume, true);
		}
		else
		{
			// When not playing, metal screech fades by 0.02 per call, floored at 0, so a volume of
			// 0.1 reaches silence after five calls.
			_audioManager.SetAudioSourceVolume(_metalScreechAudioID, Mathf.Max(0, _audioManager.GetAudioSourceVolume(_metalScreechAudioID) - 0.02f), true);
		}
	}

	/// <summary>
	/// Coroutine that plays a random kerb hit, only for the focused car. The _kerbSoundPlaying flag
	/// blocks overlapping kerb hits until the clip's length has passed.
	/// </summary>
	public IEnumerator PlayKerbHit()
	{
		if (_audioManager != null)
		{
			if (enabled)
			{
				if (_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
				{
					if (!_kerbSoundPlaying && _car.HasFocus() && _kerbHitIDs.Count > 0)
					{
						// Random.Range with int bounds excludes the max, so any of the four ids
						// can be chosen.
						AudioSource aSource = _audioManager.Play(_kerbHitIDs[Random.Range(0, _kerbHitIDs.Count)], transform, 1, GI_AudioTrack.Track1);

						if (aSource)
						{
							_kerbSoundPlaying = true;
							// The flag is cleared only after the wait finishes.
							yield return new WaitForSeconds(aSource.clip.length);
							_kerbSoundPlaying = false;
						}
					}
				}
			}
		}
	}

	public void PlayBigCrash(float volumeFactor)
	{
		if (_audioManager != null)
		{
			if (enabled)
			{
				if (_audioManager.IsTrackEnabled(GI_AudioTrack.Track1) && _bigCrashIDs.Count > 0)
				{
					// Volume is 0.5 + 0.5 × factor, clamped to [0, 1]: a factor of 0 gives 0.5, 1
					// gives 1, and -1 gives 0.
					_audioManager.Play(_bigCrashIDs[Random.Range(0, _bigCrashIDs.Count)], transform, Mathf.Clamp01(0.5f + volumeFactor * 0.5f), GI_AudioTrack.Track1);
				}
			}
		}
	}

	public void PlaySmallCrash(float volumeFactor)
	{
		if (_audioManager != null)
		{
			if (enabled)
			{
				if (_audioManager.IsTrackEnabled(GI_AudioTrack.Track1) && _smallCrashIDs.Count > 0)
				{
					// Unlike the big crash, the small crash passes volumeFactor through unscaled
					// and unclamped.
					_audioManager.Play(_smallCrashIDs[Random.Range(0, _smallCrashIDs.Count)], transform, volumeFactor, GI_AudioTrack.Track1);
				}
			}
		}
	}

	public void PlayWarningLights()
	{
		if (_audioManager != null)
		{
			if (enabled)
			{
				if (_audioManager.IsTrackEnabled(GI_AudioTrack.Track1))
				{
					_audioManager.Play(_warningLightSoundID, transform, 1, GI_AudioTrack.Track1);
				}
			}
		}
	}
}
