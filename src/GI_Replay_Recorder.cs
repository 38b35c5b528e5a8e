/*
 * Plain data records for replays. GI_ReplayStreamKey holds one frame of a car's physical and
 * control state. GI_ReplayEventKey tags an event with a type and a stream index. Two subclasses
 * add payload: a collision point and strength for crash particles, and a volume for crash sounds.
 */
using UnityEngine;

public class GI_ReplayStreamKey
{
	public int Frame;
	public Vector3 Position;
	public Vector3 Velocity;
	public Vector3 AngularVelocity;
	public Quaternion Rotation;
	public float Steering;
	public float Throttle;
	public bool HandBrake;
	public float EngineRPM;
	public bool IsSlipping;
}

public class GI_ReplayEventKey
{
	/// <summary>
	/// The FrontBodyDamage default is replaced by the only constructor.
	/// </summary>
	public GI_Replay_EventType Type = GI_Replay_EventType.FrontBodyDamage;
	/// <summary>
	/// -1 marks an unset value; the constructor sets StreamIndex, but Frame stays -1 after
	/// construction.
	/// </summary>
	public int StreamIndex = -1;
	public int Frame = -1;

	public GI_ReplayEventKey( GI_Replay_EventType type, int streamIndex )
	{
		Type = type;
		StreamIndex = streamIndex;
	}
}

public class GI_ReplayEvent_CrashParticles : GI_ReplayEventKey
{
	public Vector3 CollisionPos;
	public float Strength;

	public GI_ReplayEvent_CrashParticles( GI_Replay_EventType type, int streamIndex, Vector3 colPos, float strength ) : base( type, streamIndex )
	{
		CollisionPos = colPos;
		Strength = strength;
	}
}

public class GI_ReplayEvent_CrashSound : GI_ReplayEventKey
{
	public float Volume;

	public GI_ReplayEvent_CrashSound( GI_Replay_EventType type, int streamIndex, float volume ) : base( type, streamIndex )
	{
		Volume = volume;
	}
}
