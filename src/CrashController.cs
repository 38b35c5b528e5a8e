/*
 * Turns this car's collisions with barriers and other cars into engine, brake and steering damage,
 * body mesh damage, stalls, loss of control, crash sounds, particles and replay events. Awake
 * caches the components, the layer indices and two PlayerPrefs switches. OnCollisionEnter measures
 * the angle between the reversed contact normal and the car's forward axis and sorts each new hit
 * into front (under 60°), rear (over 120°) or side. OnCollisionStay adds small, steady side damage
 * while the car scrapes along. Both handlers add to the same per-side damage totals and restart
 * the screech timer, and Update stops the screech once that timer has run past 0.4 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Car))]
public class CrashController : MonoBehaviour
{

#region properties

	/// <summary>
	/// Front or rear impact speed, in MPH, above which a big crash plays and the body is dented.
	/// Above twice this value the damage is heavier: with the default 20, a 45 MPH front hit
	/// applies front damage twice plus one left and one right dent.
	/// </summary>
	[Range(0f, 100f)]
	[SerializeField] private float _bodyCrumpleSpeedThreshold = 20f;

	//systems damage will only be applied 
	//if going above this speed.
	[Range(0f, 100f)]
	[SerializeField] private float _minSystemDamageSpeedThreshold = 10f;

	//ratio of speed added to body
	//that goes systems damage.
	[Range(0f, 1f)]
	[SerializeField] private float _systemDamageSpeedRatio = 0.3f;

	//accumulated damage necessary on a
	//side of the car to trigger the
	//body mesh morph update.
	private float _accumulatedLeftDamage;
	private float _accumulatedRightDamage;
	/// <summary>
	/// Each marker holds the side's total at its last body morph. The next morph needs the total to
	/// exceed the marker by more than _sideDamageStep. Example with step 30 and marker 0: totals of
	/// 10, 25 and then 35 morph at 35, because 35 - 30 = 5 &gt; 0. The marker becomes 35, so the
	/// next morph needs a total above 65.
	/// </summary>
	private float _leftDamageMarker;
	private float _rightDamageMarker;
	private float _sideDamageStep = 30f;

	//Sound for metal on track screeching.
	private float _screechTimer;

	//for cheching collider layer to play
	//sounds accordingly.
	private int _kerbLayer;
	/// <summary>
	/// Layer indices come from layer names in Awake, and collisions are sorted by comparing the
	/// other object's layer with them.
	/// </summary>
	private int _barrierLayer;
	private int _roadLayer;
	private int _carLayer;

	private Transform _transform;
	private Rigidbody _rigidBody;
	private Car _car;
	private SoundController _soundController;
	/// <summary>
	/// Taken from the singleton in Awake and checked for null before each use, so the car still
	/// works when no particle manager exists.
	/// </summary>
	private CrashParticleManager _crashParticleManager;

	/// <summary>
	/// A value above zero turns that kind of damage on. Both come from PlayerPrefs in Awake with a
	/// default of 1. With system damage off, stalls and loss of control still happen.
	/// </summary>
	private int _systemDamage = 1;
	private int _bodyDamage = 1;

#endregion
#region methods

	void Awake()
	{	
		_soundController = GetComponent<SoundController>();
		_car = GetComponent<Car>();
		_rigidBody = GetComponent<Rigidbody>();
		_transform = transform;
		_crashParticleManager = CrashParticleManager.Instance;

		_kerbLayer = LayerMask.NameToLayer("Kerb");
		_barrierLayer = LayerMask.NameToLayer("Track Barriers");
		_roadLayer = LayerMask.NameToLayer("Road");
		_carLayer = LayerMask.NameToLayer("Car");

		_systemDamage = PlayerPrefs.GetInt("System Damage", 1);
		_bodyDamage = PlayerPrefs.GetInt("Body Damage", 1);
	}

	/// <summary>
	/// The timer grows every frame and is set back to zero each time a side hit starts the screech.
	/// Once it passes 0.4 seconds, the screech is stopped on every frame until the next side hit.
	/// </summary>
	void Update()
	{
		if(_soundController != null)
		{ 
			_screechTimer += Time.deltaTime;
			if(_screechTimer > 0.4f)
			{
				_soundController.PlayMetalScreech(false, 0f);
			}
		}
	}

	void OnCollisionEnter(Collision collInfo)
	{	
		// Disabled components, collisions with no contacts and any contact with the road layer are
		// ignored, so driving on the road triggers nothing.
		if(enabled == true && collInfo.contacts.Length > 0 && collInfo.gameObject.layer != _roadLayer)
		{	
			// The kerb sound plays only for the car that has focus. Kerb hits never cause damage.
			if(collInfo.gameObject.layer == _kerbLayer && _car.HasFocus() == true && _soundController != null)
			{	
				StartCoroutine(_soundController.PlayKerbHit());
			}
			else if(collInfo.gameObject.layer == _barrierLayer ||
				collInfo.gameObject.layer == _carLayer)
			{
				//only live cars take damage; replayed cars get it from their events
				if(_car.GetCarMode() == GI_CarMode.Live){
					float speed = collInfo.relativeVelocity.magnitude;
					float speedMPH = speed * GI_Math.MPSTOMPH;
					// Impact point in the car's local space. The sign of its x value later decides
					// whether side damage counts toward the left or the right total.
					Vector3 impactPointLocal = _transform.InverseTransformPoint(collInfo.contacts[0].point);

					Vector3 impactNormal = collInfo.contacts[0].normal;
					impactNormal.Normalize();
					
					//impact speed in MPH
					//take dot product of velocity vector with transform normal//
					//to find out the magnitude of velocity towards the forward foward of the car//
					float frontImpactSpeed = Mathf.Abs(Vector3.Dot((impactNormal * collInfo.relativeVelocity.magnitude), transform.forward)) * GI_Math.MPSTOMPH;
					
					//MPH of vlocity that is in the sideways/
					float sideImpactSpeed = Mathf.Abs(Vector3.Dot((impactNormal * collInfo.relativeVelocity.magnitude), transform.right)) * GI_Math.MPSTOMPH;

					// Both gains fall between 0.1 and 1.1 because 0.1 is added after clamping. For
					// example, a 50 MPH front impact gives a screech gain of 0.6.
					float screechGain01 = Mathf.Clamp01(frontImpactSpeed / 100f) + 0.1f;
					float crashGain01 = Mathf.Clamp01(speedMPH / 100f) + 0.1f;

					// hitDot is 1 when the reversed normal lines up with forward, giving an angle
					// of 0, and -1 when it points backward, giving 180. Acos returns 0 to 180
					// degrees. The absolute value is then used to weight engine damage against
					// brake damage.
					float hitDot = Vector3.Dot(-impactNormal, _transform.forward);
					float hitAngle = Mathf.Acos(hitDot) * Mathf.Rad2Deg;
					hitDot = Mathf.Abs(hitDot);
					if(hitAngle < 60f)
					{	
						//hit the front of the car
						//apply systems damage
						//then maybe crumple the front of the body//
						if(frontImpactSpeed > _minSystemDamageSpeedThreshold)
						{
							// Example: 40 MPH front speed × 0.3 ratio × hitDot 0.9 (about 26°) =
							// 10.8 engine damage. Between 30° and 60° the ratio is applied a
							// second time, so glancing hits do far less damage.
							float engineDamage = frontImpactSpeed * _systemDamageSpeedRatio * hitDot;					
							if(hitAngle > 30f)
							{
								engineDamage *= _systemDamageSpeedRatio;
							}

							if(_systemDamage > 0)
							{
								// Brake damage grows as (1 - hitDot) grows, so a square hit
								// damages the engine but barely touches the brakes.
								float brakeDamage = frontImpactSpeed * _systemDamageSpeedRatio * (1f - hitDot);
								_car.ApplyEngineDamage(engineDamage);
								_car.ApplyBrakingDamage(brakeDamage);
							}

							_car.Stall(1.5f);
							_car.NoControl(Random.value * 1f);
						}
					
						if(frontImpactSpeed > _bodyCrumpleSpeedThreshold)
						{
							if(_soundController != null)
							{
								_soundController.PlayBigCrash(screechGain01);
							}

							if(_crashParticleManager != null)
							{
								_crashParticleManager.AddCollision(collInfo.contacts[0].point, 1000f);
							}

							if(GI_GameManager.instance != null)
							{
								// Crash sound and particle replay events are recorded only in Race
								// and QuickRace, and only when a track manager exists.
								if(GI_GameManager.instance.raceType == GI_GameManager_RaceType.Race ||
									GI_GameManager.instance.raceType == GI_GameManager_RaceType.QuickRace)
								{
									var crashSoundEvent = new GI_ReplayEvent_CrashSound(GI_Replay_EventType.BigCrashSound, _car.GetReplayStream(), screechGain01);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashSoundEvent);
									}

									var crashParticlesEvent = new GI_ReplayEvent_CrashParticles(GI_Replay_EventType.CrashParticles, _car.GetReplayStream(), collInfo.contacts[0].point, 1000f);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashParticlesEvent);
									}
								}
							}

							if(_bodyDamage > 0)
							{
								_car.ApplyFrontBodyDamage();

								// Past twice the threshold, front damage is applied a second time
								// and both sides are dented too.
								if(frontImpactSpeed > _bodyCrumpleSpeedThreshold * 2f)
								{
									_car.ApplyFrontBodyDamage();
									_car.ApplyLeftBodyDamage();
									_car.ApplyRightBodyDamage();
								}

								_car.Stall(1.5f);
							}
						}
						else
						{
							if(_crashParticleManager != null)
							{
								_crashParticleManager.AddCollision(collInfo.contacts[0].point, 150f);
							}

							if(_soundController != null)
							{
								_soundController.PlaySmallCrash(screechGain01);	
							}

							if(GI_GameManager.instance != null)
							{
								if(GI_GameManager.instance.raceType == GI_GameManager_RaceType.Race ||
									GI_GameManager.instance.raceType == GI_GameManager_RaceType.QuickRace)
								{
									var crashSoundEvent = new GI_ReplayEvent_CrashSound(GI_Replay_EventType.SmallCrashSound, _car.GetReplayStream(), screechGain01);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashSoundEvent);
									}

									var crashParticlesEvent = new GI_ReplayEvent_CrashParticles(GI_Replay_EventType.CrashParticles, _car.GetReplayStream(), collInfo.contacts[0].point, 200f);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashParticlesEvent);
									}
								}
							}
							// Small front bumps still take away control for up to 0.5 seconds and
							// stall the car briefly.
							_car.NoControl(Random.value * 0.5f);
							_car.Stall(0.5f);
						}
					}
					else if(hitAngle > 120f)
					{
						//hit the rear of the car
						//apply systems damage
						//then maybe crumple the rear of the body//
						if(frontImpactSpeed > _minSystemDamageSpeedThreshold)
						{
							// Rear hits apply the ratio twice and never damage the brakes.
							// Example: 40 × 0.3 × 0.3 × 0.9 = 3.24.
							float engineDamage = frontImpactSpeed * _systemDamageSpeedRatio * _systemDamageSpeedRatio * (hitDot);					

							if(_systemDamage > 0)
							{
								_car.ApplyEngineDamage(engineDamage);
							}

							_car.Stall(1.5f);
							_car.NoControl(Random.value * 1f);
						}
				
						if(frontImpactSpeed > _bodyCrumpleSpeedThreshold)
						{
							if(_soundController != null)
							{
								_soundController.PlayBigCrash(screechGain01);
							}

							if(_bodyDamage > 0)
							{
								_car.ApplyRearBodyDamage();
							}
					
							if(_crashParticleManager != null)
							{
								_crashParticleManager.AddCollision(collInfo.contacts[0].point, 1000f);
							}

							if(GI_GameManager.instance != null)
							{
								if(GI_GameManager.instance.raceType == GI_GameManager_RaceType.Race ||
									GI_GameManager.instance.raceType == GI_GameManager_RaceType.QuickRace)
								{
									var crashSoundEvent = new GI_ReplayEvent_CrashSound(GI_Replay_EventType.BigCrashSound, _car.GetReplayStream(), screechGain01);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashSoundEvent);
									}

									var crashParticlesEvent = new GI_ReplayEvent_CrashParticles(GI_Replay_EventType.CrashParticles, _car.GetReplayStream(), collInfo.contacts[0].point, 1000f);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashParticlesEvent);
									}
								}
							}
							
							// Heavy rear hits, above twice the threshold, apply a second rear
							// dent.
							if(_bodyDamage > 0 && frontImpactSpeed > _bodyCrumpleSpeedThreshold * 2f)
							{
								_car.ApplyRearBodyDamage();
							}

							_car.Stall(1.5f);
						}
						else
						{
							if(_soundController != null)
							{
								_soundController.PlaySmallCrash(screechGain01);
							}

							_car.NoControl(Random.value * 0.5f);

							if(GI_GameManager.instance != null)
							{
								if(GI_GameManager.instance.raceType == GI_GameManager_RaceType.Race ||
									GI_GameManager.instance.raceType == GI_GameManager_RaceType.QuickRace)
								{
									var crashSoundEvent = new GI_ReplayEvent_CrashSound(GI_Replay_EventType.SmallCrashSound, _car.GetReplayStream(), screechGain01);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashSoundEvent);
									}

									var crashParticlesEvent = new GI_ReplayEvent_CrashParticles(GI_Replay_EventType.CrashParticles, _car.GetReplayStream(), collInfo.contacts[0].point, 200f);
									if(GI_RaceTrackManager.instance != null)
									{
										GI_RaceTrackManager.instance.RegisterReplayEvent(crashParticlesEvent);
									}
								}
							}
						}
					}
					else
					{
						//hit a side
						//apply systems damage
						//then maybe crumple the side body//

						//amount of impact speed used for systems damage//
						float sideSystemsDamage = 0f;
						// When set, this forces a body morph on the hit side, whatever the
						// accumulated total is.
						bool frontHit = false;

						//track barrier and car are handled differently//
						if(collInfo.gameObject.layer == _barrierLayer)
						{
							// Barrier side hits take half the front component, times the ratio,
							// and always stall the car.
							sideSystemsDamage = (frontImpactSpeed / 2f) * _systemDamageSpeedRatio;
							_car.Stall(1.5f);
						}
						else if(collInfo.gameObject.layer == _carLayer)
						{
							//we damage the steering a bit depending on the 
							//angle of the contact/
							float sideAngle = Mathf.Abs(Vector3.Dot(_transform.forward, collInfo.transform.forward));
							sideSystemsDamage = sideImpactSpeed * (1f - sideAngle) * _systemDamageSpeedRatio;
							sideSystemsDamage += frontImpactSpeed * sideAngle * _systemDamageSpeedRatio;

							// A sideAngle below 0.34 means the two forward axes are close to
							// perpendicular.
							if(sideAngle < 0.34f)
							{
								frontHit = true;//head on crash - always damage the body
							}
						}

						if(_systemDamage > 0)
						{
							_car.ApplySteeringDamage(sideSystemsDamage);
							_car.ApplyBrakingDamage(sideSystemsDamage * 0.25f);//side impacts damage brakes slightly//
						}

						// Loss of control lasts a random 0 to 1 second.
						_car.NoControl(Random.value);
					
						if(_soundController != null)
						{
							_soundController.PlayMetalScreech(true, crashGain01);
							// Resetting the timer keeps Update from stopping the screech for the
							// next 0.4 seconds.
							_screechTimer = 0f;
						}
						
						//we add the left or right damage and 
						//apply morphs when they're bigger than
						//the damage step.
						//left damage/
						if(impactPointLocal.x < 0f)
						{
							// The side total grows by the same value given to steering damage,
							// whether or not system damage is switched on.
							_accumulatedLeftDamage += sideSystemsDamage;
							if(_accumulatedLeftDamage - _sideDamageStep > _leftDamageMarker || frontHit)
							{
								if(_bodyDamage > 0)
								{
									_car.ApplyLeftBodyDamage();
								}

								_leftDamageMarker = _accumulatedLeftDamage;

								if(_crashParticleManager != null)
								{
									_crashParticleManager.AddCollision(collInfo.contacts[0].point, 130f);
								}

								// Unlike the front and rear replay events, this side particle
								// event is recorded whatever the race type is.
								var crashParticlesEvent = new GI_ReplayEvent_CrashParticles(GI_Replay_EventType.CrashParticles, _car.GetReplayStream(), collInfo.contacts[0].point, 130f);
								if(GI_RaceTrackManager.instance != null)
								{
									GI_RaceTrackManager.instance.RegisterReplayEvent(crashParticlesEvent);
								}
							}
						}
						//right damage/
						else
						{
							// This mirrors the left branch for impacts with x at zero or above.
							_accumulatedRightDamage += sideSystemsDamage;
							if(_accumulatedRightDamage - _sideDamageStep > _rightDamageMarker || frontHit)
							{
								if(_bodyDamage > 0)
								{
									_car.ApplyRightBodyDamage();
								}

								_rightDamageMarker = _accumulatedRightDamage;

								if(_crashParticleManager != null)
								{
									_crashParticleManager.AddCollision(collInfo.contacts[0].point, 130f);
								}

								var crashParticlesEvent = new GI_ReplayEvent_CrashParticles(GI_Replay_EventType.CrashParticles, _car.GetReplayStream(), collInfo.contacts[0].point, 130f);
								if(GI_RaceTrackManager.instance != null)
								{
									GI_RaceTrackManager.instance.RegisterReplayEvent(crashParticlesEvent);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs on every physics step while contact lasts. It handles only side angles from 60 to 120
	/// degrees, and only while this car's own rigidbody moves faster than 10 units per second.
	/// </summary>
	void OnCollisionStay(Collision collInfo)
	{
		if(enabled == true && collInfo.contacts.Length > 0 && collInfo.gameObject.layer != _roadLayer)
		{	
			if(collInfo.gameObject.layer == _barrierLayer ||
				collInfo.gameObject.layer == _carLayer)
			{
				float speed = collInfo.relativeVelocity.magnitude;
				float speedMPH = speed * GI_Math.MPSTOMPH;
				Vector3 impactPointLocal = _transform.InverseTransformPoint(collInfo.contacts[0].point);
				Vector3 impactNormal = collInfo.contacts[0].normal;
				impactNormal.Normalize();

				// Here the 0.1 is added before clamping, so the gain stays within 0 to 1. Example:
				// 35 MPH gives 0.6.
				float crashGain01 = Mathf.Clamp01(speedMPH / 70f + 0.1f);
				
				float hitDot = Vector3.Dot(-impactNormal, _transform.forward);
				float hitAngle = Mathf.Acos(hitDot) * Mathf.Rad2Deg;

				if(hitAngle >= 60f && hitAngle <= 120f)
				{
					//hit a side
					//apply systems damage
					//then maybe crumple the side body//
					if(_rigidBody.velocity.magnitude > 10f)
					{
						if(_soundController != null)
						{
							_soundController.PlayMetalScreech(true, crashGain01);
							_screechTimer = 0f;
						}

						// With the default ratio, each step adds only 0.006. Filling a 30 step
						// takes 5000 contact steps, which is 100 seconds of scraping at 50 physics
						// steps a second.
						float totalDamage = 0.02f * _systemDamageSpeedRatio;
						if(_systemDamage > 0)
						{
							_car.ApplySteeringDamage(totalDamage);
							_car.ApplyBrakingDamage(totalDamage);//side impacts damage brakes slightly//
						}

						if(collInfo.gameObject.layer == _carLayer)
						{
							// Rubbing against another car costs control for a fixed 0.5 seconds on
							// every contact step.
							_car.NoControl(0.5f);
						}

						//we add the left or right damage and 
						//apply morphs when they're bigger than
						//the damage step.
						//left damage/
						if(impactPointLocal.x < 0f)
						{
							// Scraping feeds the same totals and markers as OnCollisionEnter, so
							// scrapes and impacts together work toward the next side morph.
							_accumulatedLeftDamage += totalDamage;
							if(_accumulatedLeftDamage - _sideDamageStep > _leftDamageMarker)
							{
								if(_bodyDamage > 0)
								{
									_car.ApplyLeftBodyDamage();
								}

								_leftDamageMarker = _accumulatedLeftDamage;
							}
						}
						//right damage/
						else
						{
							_accumulatedRightDamage += totalDamage;
							if(_accumulatedRightDamage - _sideDamageStep > _rightDamageMarker)
							{
								
								if(_bodyDamage > 0)
								{
									_car.ApplyRightBodyDamage();
								}

								_rightDamageMarker = _accumulatedRightDamage;
							}
						}
					}
				}
			}
		}	
	}	

#endregion

}
