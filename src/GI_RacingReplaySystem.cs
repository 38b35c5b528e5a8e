/*
 * Records each competitor's car state and race events, saves them as a plain header followed by a
 * BZip2-compressed body, and plays them back. Setup order is SetSampleFrequency, Initialize,
 * RegisterCompetitor for each car, then InitializeStreams. While recording, each Advance counts a
 * frame, appends a key per competitor every few frames and stamps queued events with that frame.
 * For playback, LoadCompressed fills the key lists and events, Advance interpolates cars between
 * adjacent keys and fires events as their frames pass, and SeekToFrame jumps the playhead while
 * applying or undoing damage. Stop and Play pause through the global time scale and master volume.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ICSharpCode.SharpZipLib.BZip2;

public class GI_RacingReplaySystem 
{
    /// <summary>
    /// Always false while recording; only playback reports the paused flag.
    /// </summary>
    public bool isPaused => _mode == GI_ReplaySystem_Mode.Playback ? _isPaused : false;
    public int playerPrefabIndex => _playerPrefabIndex;
    /// <summary>
    /// Fetched once in Initialize; crash particle events are skipped while it is null.
    /// </summary>
    CrashParticleManager MyCrashParticleManager;

    /// <summary>
    /// One key list per competitor, indexed by GameManagerID rather than by position in
    /// _competitors.
    /// </summary>
    List<List<GI_ReplayStreamKey>> _replayStreams = new();
    /// <summary>
    /// Events kept in the order Advance or the file supplied them, which playback and seeking rely
    /// on when they stop at the first event past the current frame.
    /// </summary>
    List<GI_ReplayEventKey> _eventStream = new();
    /// <summary>
    /// Events registered since the last recording call; Advance stamps them with the current frame
    /// before moving them to _eventStream.
    /// </summary>
    List<GI_ReplayEventKey> _pendingEvents = new();
    List<GI_RaceTrackManager_Competitor> _competitors = new();

    /// <summary>
    /// Counts Advance calls; key and event Frame values are in these units.
    /// </summary>
    int _frameNumber;
    /// <summary>
    /// Advance calls since the last sample; in playback it is also the step used to interpolate
    /// between two keys.
    /// </summary>
    int _frameCounter;
    /// <summary>
    /// Index of the key being interpolated towards during playback.
    /// </summary>
    int _playHead;
    /// <summary>
    /// Index of the next event to fire; a backward seek can leave it at -1, which the forward paths
    /// raise to 0.
    /// </summary>
    int _eventHead;
    /// <summary>
    /// Number of keys: samples taken while recording, or the longest stream after loading; playback
    /// stops when the playhead reaches it.
    /// </summary>
    int _totalFrameCount;
    /// <summary>
    /// Playhead value up to which each playback Advance forces a resync after a car reset event.
    /// </summary>
    int _carResetHackTimer;

    bool _isPaused;
    bool _initialized;
    /// <summary>
    /// Passed to SetStateFromKey; cleared at the end of every Advance, so a true set by SeekToFrame
    /// or by the reset window lasts for one call.
    /// </summary>
    bool _reSyncAfterPause;

    [SerializeField] GI_ReplaySystem_Mode _mode = GI_ReplaySystem_Mode.Record;
    /// <summary>
    /// Samples are taken every _sampleFrequency - 1 Advance calls, with 1 and 2 both meaning every
    /// call; loading a replay overwrites it from the file header.
    /// </summary>
    [SerializeField] int _sampleFrequency = 5;
    int _playerPrefabIndex;

    /// <summary>
    /// Returns false and changes nothing when already initialized; otherwise sets the mode and
    /// resets the counters and heads to 0.
    /// </summary>
    public bool Initialize(GI_ReplaySystem_Mode m)
    {
        if(_initialized) return false;

        _mode = m;
        _totalFrameCount = 0;
        _playHead = 0;
        _eventHead = 0;
        _frameCounter = 0;
        _frameNumber = 0;
        _initialized = true;

        // The manager is cached only here, so it has to exist before Initialize for playback to
        // show crash particles.
        MyCrashParticleManager = CrashParticleManager.Instance;

        return true;
    }

    /// <summary>
    /// Setting the time scale to 0 affects all scaled game time, not only the replay; master audio
    /// is muted when an audio manager exists.
    /// </summary>
    public void Stop() 
    {
        _isPaused = true;
        Time.timeScale = 0;
        if(GI_AudioManager.instance != null)
        {
            GI_AudioManager.instance.SetMasterVolume(0f);
        }
    }

    /// <summary>
    /// Resumes at time scale 1 and master volume 1, whatever the values were before Stop.
    /// </summary>
    public void Play()
    {
        _isPaused = false;
        Time.timeScale = 1;
        if(GI_AudioManager.instance != null)
        {
            GI_AudioManager.instance.SetMasterVolume(1f);
        }
    }

    public void SetSampleFrequency(int rate)
    {
        // Only takes effect before Initialize and outside playback; a loaded replay's frequency
        // comes from its file instead.
        if(_initialized || _mode == GI_ReplaySystem_Mode.Playback) return;
        // Values outside 1 to 10 are ignored, leaving the previous rate.
        if(rate < 1 || rate > 10) return;

        _sampleFrequency = rate;
    }

    public int GetSampleFrequency()
    {
        return _sampleFrequency;
    }

    /// <summary>
    /// Recording adds an empty key list per registered competitor, and keys go to the list at the
    /// competitor's GameManagerID, which must be below the number registered; playback only lists
    /// the competitor, because its streams come from the loaded file.
    /// </summary>
    public void RegisterCompetitor(GI_RaceTrackManager_Competitor competitor)
    {
        if(_mode == GI_ReplaySystem_Mode.Record)
        {
            _competitors.Add(competitor);
            _replayStreams.Add(new List<GI_ReplayStreamKey>());
        }
        else if(_mode == GI_ReplaySystem_Mode.Playback)
        {
            _competitors.Add(competitor);
        }
    }

    public void InitializeStreams()
    {
        // Sorting by GameManagerID makes list positions match the IDs when they run from 0 without
        // gaps; event handling indexes _competitors by StreamIndex directly.
        _competitors.Sort((GI_RaceTrackManager_Competitor c1, GI_RaceTrackManager_Competitor c2) => c1.GameManagerID.CompareTo(c2.GameManagerID));

        if(_mode == GI_ReplaySystem_Mode.Playback)
        {
            // SeekToFrame(0) alone would return early because the playhead is already 0, so
            // seeking to 1 first forces a real backward seek that places every car on key 0 and
            // undoes any damage the forward step applied.
            SeekToFrame(1);
            SeekToFrame(0);
        }
    }

    /// <summary>
    /// Queued until the next recording Advance gives it a frame; only the record branch of Advance
    /// moves queued events.
    /// </summary>
    public void RegisterEvent(GI_ReplayEventKey key)
    {
        _pendingEvents.Add(key);
    }

    public void Advance()
    {
        // Does nothing outside play mode or without both managers; from here on each call counts
        // toward _frameNumber.
        if(!Application.isPlaying || GI_GameManager.instance == null || GI_RaceTrackManager.instance == null) return;

        GI_GameManager gm = GI_GameManager.instance;
        _frameNumber++;

        List<GI_ReplayStreamKey> stream = null;

        // Keys and events are recorded only in Race and QuickRace; other race types still count
        // frames but take no keys and leave pending events queued.
        if(_mode == GI_ReplaySystem_Mode.Record && (gm.raceType == GI_GameManager_RaceType.Race || gm.raceType == GI_GameManager_RaceType.QuickRace))
        {
            _frameCounter++;

            // With frequency 5 the counter reaches 4 on every fourth call, so keys are 4 frames
            // apart; at frequency 1 the test is 1 >= 0 and a key is taken each call.
            if(_frameCounter >= _sampleFrequency - 1)
            {
                _frameCounter = 0;
                _totalFrameCount++;

                for(int i = 0; i < _competitors.Count; i++)
                {
                    GI_RaceTrackManager_Competitor competitor = _competitors[i];
                    // Competitors without a car or controller, or with an ID at or beyond the
                    // stream count, are skipped for this sample.
                    if(competitor != null && competitor.GameManagerID < _replayStreams.Count && competitor.CarScript != null && competitor.Controller != null)
                    {
                        stream = _replayStreams[competitor.GameManagerID];

                        // Each key snapshots physical state and controller inputs, which
                        // SetStateFromKey later receives as interpolated values.
                        GI_ReplayStreamKey newKey = new();
                        newKey.Frame = _frameNumber;
                        newKey.Position = competitor.CarScript.GetPosition();
                        newKey.Rotation = competitor.CarScript.GetRotation();
                        newKey.Velocity = competitor.CarScript.GetVelocity();
                        newKey.AngularVelocity = competitor.CarScript.GetAngularVelocity();
                        newKey.Steering = competitor.Controller.GetSteering();
                        newKey.Throttle = competitor.Controller.GetThrottle();
                        newKey.HandBrake = competitor.Controller.IsBraking();
                        newKey.EngineRPM = competitor.CarScript.GetCurrentRPM();
                        newKey.IsSlipping = competitor.CarScript.isSlipping;

                        stream.Add(newKey);
                    }
                }
            }

            // Every queued event gets this call's frame, including on calls that take no key.
            foreach(var e in _pendingEvents)
            {
                e.Frame = _frameNumber;
                _eventStream.Add(e);
            }

            _pendingEvents.Clear();
        }
        else if(_mode == GI_ReplaySystem_Mode.Playback)
        {
            // Paused playback skips all work, so neither the playhead nor events move until Play.
            if(!isPaused && (gm.raceType == GI_GameManager_RaceType.Replay))
            {
                _frameCounter++;

                // Steps the playhead on the same spacing recording used, so one key is consumed
                // per sample interval.
                if(_frameCounter >= _sampleFrequency - 1)
                {
                    _playHead++;
                    _frameCounter = 0;
                }

                if(_eventHead < 0)
                {
                    _eventHead = 0;
                }

                // Fires every event whose frame has been reached, in stream order; _eventHead
                // keeps the position so each event fires once per forward pass.
                for(int i = _eventHead; i < _eventStream.Count; i++)
                {
                    GI_ReplayEventKey evt = _eventStream[i];

                    if(evt.Frame > _frameNumber) break;

                    _eventHead++;

                    switch(evt.Type)
                    {
                    case GI_Replay_EventType.CarReset:
                        // Opens a resync window of about one second of keys: at a fixed step of
                        // 0.02 s and frequency 5, (1 / 0.02) / 5 = 10, so the next ten keys
                        // resync.
                        _carResetHackTimer = _playHead + (int)((1.0f / Time.fixedDeltaTime) / _sampleFrequency);
                        break;

                    case GI_Replay_EventType.FrontBodyDamage:
                        if(IsCompetitorIndex(evt.StreamIndex)) _competitors[evt.StreamIndex].CarScript.ApplyFrontBodyDamage();
                        break;

                    case GI_Replay_EventType.RearBodyDamage:
                        if(IsCompetitorIndex(evt.StreamIndex)) _competitors[evt.StreamIndex].CarScript.ApplyRearBodyDamage();
                        break;

                    case GI_Replay_EventType.LeftBodyDamage:
                        if(IsCompetitorIndex(evt.StreamIndex)) _competitors[evt.StreamIndex].CarScript.ApplyLeftBodyDamage();
                        break;

                    case GI_Replay_EventType.RightBodyDamage:
                        if(IsCompetitorIndex(evt.StreamIndex)) _competitors[evt.StreamIndex].CarScript.ApplyRightBodyDamage();
                        break;

                    case GI_Replay_EventType.CrashParticles:

                        // The cast matches LoadCompressed, which builds CrashParticles events as
                        // GI_ReplayEvent_CrashParticles; particles go to a world position, not to
                        // a competitor.
                        GI_ReplayEvent_CrashParticles crash = (GI_ReplayEvent_CrashParticles)evt;
                        
                        if(MyCrashParticleManager != null)
                        {
                            MyCrashParticleManager.AddCollision(crash.CollisionPos, crash.Strength);
                        }
                        break;

                    case GI_Replay_EventType.SmallCrashSound:
                    case GI_Replay_EventType.BigCrashSound:

                        GI_ReplayEvent_CrashSound sndCrash = (GI_ReplayEvent_CrashSound)evt;

                        // Sound events find their car by GameManagerID rather than list position,
                        // and stop at the first match that has a sound controller.
                        if(sndCrash.StreamIndex >= 0 && evt.StreamIndex < _competitors.Count)
                        {
                            for (int c = 0; c < _competitors.Count; c++)
                            {
                                GI_RaceTrackManager_Competitor competitor = _competitors[c];
                                if (competitor != null && competitor.GameManagerID == sndCrash.StreamIndex)
                                {
                                    SoundController sc = competitor.CarScript.GetSoundController();
                                    if (sc != null)
                                    {
                                        if (sndCrash.Type == GI_Replay_EventType.BigCrashSound)
                                        {
                                            sc.PlayBigCrash(sndCrash.Volume);

                                        }
                                        else
                                        {
                                            sc.PlaySmallCrash(sndCrash.Volume);
                                        }

                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    }                    
                }

                // While the playhead is inside the window opened by a CarReset event, each call
                // forces a resync of every car.
                if(_carResetHackTimer > _playHead)
                {
                    _reSyncAfterPause = true;
                }

                for(int i = 0; i < _competitors.Count; i++)
                {
                    GI_RaceTrackManager_Competitor competitor = _competitors[i];
                    if(competitor != null && competitor.GameManagerID < _replayStreams.Count && competitor.CarScript != null)
                    {
                        stream = _replayStreams[competitor.GameManagerID];

                        // Interpolates from the previous key to the current one; both indices are
                        // clamped, so at playhead 0 or past the end both keys are the same and the
                        // car holds that state.
                        GI_ReplayStreamKey k1 = stream.Count > 0 ? stream[Mathf.Clamp(_playHead - 1, 0, stream.Count - 1)] : null;
                        GI_ReplayStreamKey k2 = stream.Count > 0 ? stream[Mathf.Clamp(_playHead, 0, stream.Count - 1)] : null;

                        // t is the share of the interval used so far: with frequency 5 it takes
                        // 0.2, 0.4, 0.6 and then 0 as the playhead steps.
                        float t = (float)_frameCounter / _sampleFrequency;

                        if(k1 != null && k2 != null)
                        {
                            // Position and velocity blend linearly and rotations spherically;
                            // steering, throttle and RPM are packed into one vector, while slip
                            // and handbrake come from the earlier key without blending.
                            competitor.CarScript.SetStateFromKey(Vector3.Lerp(k1.Position, k2.Position, t),
                                                                 Vector3.Lerp(k1.Velocity, k2.Velocity, t),
                                                                 Vector3.Slerp(k1.AngularVelocity, k2.AngularVelocity, t),
                                                                 Quaternion.Slerp(k1.Rotation, k2.Rotation, t),
                                                                 new Vector3(Mathf.Lerp(k1.Steering, k2.Steering, t), Mathf.Lerp(k1.Throttle, k2.Throttle, t), Mathf.Lerp(k1.EngineRPM, k2.EngineRPM, t)),
                                                                 k1.IsSlipping,
                                                                 k1.HandBrake,
                                                                 false,
                                                                 _reSyncAfterPause);
                        }
                    }
                }
            }
        }

        _reSyncAfterPause = false;

        // Checked on every call, paused or not, so Play at the end of a replay is undone by the
        // next Advance.
        if(_playHead >= _totalFrameCount && _mode == GI_ReplaySystem_Mode.Playback)
        {
            Stop();
        }
    }

    /// <summary>
    /// Jumps playback to a key index: places every car on that key, tells each car how much time
    /// was skipped, and applies or undoes damage events between the old and new positions; crash
    /// particles, sounds and resets are not replayed on a seek.
    /// </summary>
    public void SeekToFrame(int frame)
    {
        // Seeking to the current key does nothing, not even a state reset.
        if(frame == _playHead) return;

        // Forces the next playback Advance to resync and closes any window opened by a CarReset
        // event.
        _reSyncAfterPause = true;
        _carResetHackTimer = 0;

        int playHeadOld = _playHead;
        _playHead = frame;
        // Playhead p maps back to frame number p * (_sampleFrequency - 1), the step used when
        // recording, which at frequency 1 takes a key every frame. For example, key 10 at
        // frequency 5 is frame 40, so events compare against the right frame.
        _frameNumber = frame * Mathf.Max(_sampleFrequency - 1, 1);
        // Starts the new key at t = 0, so interpolation begins exactly on it.
        _frameCounter = 0;

        if(playHeadOld != _playHead)
        {
            int start = playHeadOld;
            while(start != _playHead)
            {
                if(start < _playHead) start++;
                else if(start > _playHead) start--;
            }

            for(int i = 0; i < _competitors.Count; i++)
            {
                GI_RaceTrackManager_Competitor competitor = _competitors[i];
                if(competitor != null && competitor.GameManagerID < _replayStreams.Count && competitor.CarScript != null)
                {
                    List<GI_ReplayStreamKey> stream = _replayStreams[competitor.GameManagerID];

                    // Cars are placed on the target key, clamped into the stream, with no
                    // interpolation.
                    GI_ReplayStreamKey k1 = stream.Count > 0 ? stream[Mathf.Clamp(start, 0, stream.Count - 1)] : null;

                    if(k1 != null)
                    {
                        competitor.CarScript.SetStateFromKey(k1.Position,
                                                             k1.Velocity,
                                                             k1.AngularVelocity,
                                                             k1.Rotation,
                                                             new Vector3(k1.Steering, k1.Throttle, k1.EngineRPM),
                                                             k1.IsSlipping,
                                                             k1.HandBrake,
                                                             true,
                                                             false);

                         // Gives each car the skipped time: jumping 10 keys at frequency 5 with a
                         // 0.02 s step is 10 * 5 * 0.02 = 1 second.
                         competitor.CarScript.SetPausedDeltaTime(Mathf.Abs(_playHead - playHeadOld) * _sampleFrequency * Time.fixedDeltaTime);
                    }
                }
            }            
        }

        // Forward seeks apply damage from every event up to the new frame; events with no matching
        // competitor are passed over but still consumed.
        if(_playHead > playHeadOld)
        {
            if(_eventHead < 0)
            {
                _eventHead = 0;
            }

            while(_eventHead < _eventStream.Count)
            {
                GI_ReplayEventKey evt = _eventStream[_eventHead];

                if(evt.Frame > _frameNumber) break;

                if(IsCompetitorIndex(evt.StreamIndex))
                {
                    switch(evt.Type)
                    {
                    case GI_Replay_EventType.FrontBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.ApplyFrontBodyDamage();
                        break;

                    case GI_Replay_EventType.RearBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.ApplyRearBodyDamage();
                        break;

                    case GI_Replay_EventType.LeftBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.ApplyLeftBodyDamage();
                        break;

                    case GI_Replay_EventType.RightBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.ApplyRightBodyDamage();
                        break;
                    }
                }

                _eventHead++;
            }
        }
        else if(_playHead < playHeadOld)
        {
            // Backward seeks undo damage from the last event applied (the one before the head) back
            // to the first event older than the target, then leave the head just after it. With
            // every event undone, or none, the head becomes -1, which the forward paths reset to 0.
            _eventHead = Mathf.Min(_eventHead, _eventStream.Count) - 1;

            while(_eventHead >= 0)
            {
                GI_ReplayEventKey evt = _eventStream[_eventHead];

                // Events exactly at the target frame are undone as well, since only a strictly
                // earlier frame stops the walk.
                if(evt.Frame < _frameNumber)
                {
                    _eventHead++;
                    break;
                }

                if(IsCompetitorIndex(evt.StreamIndex))
                {
                    switch(evt.Type)
                    {
                    case GI_Replay_EventType.FrontBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.UndoFrontBodyDamage();
                        break;

                    case GI_Replay_EventType.RearBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.UndoRearBodyDamage();
                        break;

                    case GI_Replay_EventType.LeftBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.UndoLeftBodyDamage();
                        break;

                    case GI_Replay_EventType.RightBodyDamage:
                        _competitors[evt.StreamIndex].CarScript.UndoRightBodyDamage();
                        break;
                    }
                }

                _eventHead--;
            }            
        }
    }

    /// <summary>
    /// True only when the index addresses a non-null competitor with a car, so event handlers can
    /// call the car directly.
    /// </summary>
    private bool IsCompetitorIndex(int index)
    {
        return index >= 0 && index < _competitors.Count && _competitors[index] != null && _competitors[index].CarScript != null;
    }

    /// <summary>
    /// Reads until count bytes are gathered or the stream reports no more data, in chunks of at
    /// most 81920 bytes; a short stream yields a shorter array and a count of 0 yields an empty
    /// one.
    /// </summary>
    private static byte[] ReadUpTo(Stream s, int count)
    {
        using(MemoryStream ms = new MemoryStream())
        {
            byte[] chunk = new byte[81920];
            int remaining = count;
            while(remaining > 0)
            {
                int read = s.Read(chunk, 0, Mathf.Min(chunk.Length, remaining));
                if(read <= 0) break;
                ms.Write(chunk, 0, read);
                remaining -= read;
            }
            return ms.ToArray();
        }
    }

    /// <summary>
    /// Returns the playhead, a key index, not the _frameNumber that events use.
    /// </summary>
    public int GetCurrentFrame()
    {
        return _playHead;
    }

    /// <summary>
    /// Returns the key count, the value at which playback stops the playhead.
    /// </summary>
    public int GetFrameCount()
    {
        return _totalFrameCount;
    }

    /// <summary>
    /// Returns null instead of throwing for any out-of-range stream or key index.
    /// </summary>
    public GI_ReplayStreamKey GetKey(int streamNo, int keyIndex)
    {
        if(streamNo < 0 || streamNo >= _replayStreams.Count) return null;

        List<GI_ReplayStreamKey> stream = _replayStreams[streamNo];
        if(stream == null) return null;

        if(keyIndex < 0 || keyIndex >= stream.Count) return null;

        return stream[keyIndex];
    }

    /// <summary>
    /// Replaces the key streams with the file's, adds its events to _eventStream and sets the
    /// track's weather, visibility and time of day from the header. Returns before clearing
    /// anything when the managers or the file are missing; a failed check later leaves whatever was
    /// read so far.
    /// </summary>
    public void LoadCompressed()
    {
        if(GI_GameManager.instance == null || GI_RaceTrackManager.instance == null) return;

        // The file is found under tmpReplayPath by the name replayFile, joined with a forward
        // slash.
        string replayPath = GI_GameManager.instance.tmpReplayPath + "/" + GI_GameManager.instance.replayFile;

        if(!File.Exists(replayPath)) return;

        if(_replayStreams != null)
        {
            for(int i = 0; i < _replayStreams.Count; i++)
            {
                List<GI_ReplayStreamKey> stream = _replayStreams[i];
                if(stream != null)
                {
                    stream.Clear();
                }
            }

            _replayStreams.Clear();
        }

        _totalFrameCount = 0;
        
        using(FileStream fs = new FileStream(replayPath, FileMode.Open))
        {
            using(BinaryReader br = new BinaryReader(fs))
            {
                string magicNumber = br.ReadString();

                // A header string that differs stops the load with the streams already cleared and
                // a frame count of 0.
                if(!magicNumber.Equals("GI Racing 2 Replay File v1.0")) return;

                // The file's rate replaces the current one, so playback steps through keys at the
                // spacing they were recorded with.
                _sampleFrequency = br.ReadInt32();
                string scene = br.ReadString();
                string weather = br.ReadString();
                string visibility = br.ReadString();
                string timeOfDay = br.ReadString();

                // SaveCompressed stores each setting as its enum name; a name not listed here
                // leaves the track's current value.
                switch(weather)
                {
                case "Dry":  GI_RaceTrackManager.instance.weather = GI_RaceTrackManager_Weather.Dry;  break;
                case "Wet":  GI_RaceTrackManager.instance.weather = GI_RaceTrackManager_Weather.Wet;  break;
                }

                switch(visibility)
                {
                case "Clear":     GI_RaceTrackManager.instance.visibility = GI_RaceTrackManager_Visibility.Clear;     break;
                case "LightFog":  GI_RaceTrackManager.instance.visibility = GI_RaceTrackManager_Visibility.LightFog;  break;
                case "HeavyFog":  GI_RaceTrackManager.instance.visibility = GI_RaceTrackManager_Visibility.HeavyFog;  break;
                }

                switch(timeOfDay)
                {
                case "Day":    GI_RaceTrackManager.instance.timeOfDay = GI_RaceTrackManager_TimeOfDay.Day;    break;
                case "Night":  GI_RaceTrackManager.instance.timeOfDay = GI_RaceTrackManager_TimeOfDay.Night;  break;
                }

                // Read in SaveCompressed's order so the reader reaches the size field and the
                // compressed body after it.
                string playerName = br.ReadString();
                string playerPrefab = br.ReadString();
                _playerPrefabIndex = br.ReadInt32();
                int raceIndex = br.ReadInt32();
                int uncompressedSize = br.ReadInt32();
                // A negative size cannot be valid and stops the load.
                if(uncompressedSize < 0) return;
                byte[] buf;

                // The compressed body begins right after the header, so the decompressor reads
                // from the file at its current position.
                // A cut-off file ends the compressed stream early, which the decompressor throws
                // at: nothing is loaded.
                try
                {
                    using(BZip2InputStream s = new BZip2InputStream(fs))
                    {
                        buf = ReadUpTo(s, uncompressedSize);
                    }
                }
                catch(EndOfStreamException) { return; }

                using(MemoryStream ms = new MemoryStream(buf))
                {
                    using(BinaryReader sbr = new BinaryReader(ms))
                    {
                        int streamCount = sbr.ReadInt32();
                        // A count can't exceed the bytes left, since each entry takes at least
                        // that many, so a corrupt count is rejected before it drives a long loop.
                        if(streamCount < 0 || streamCount > ms.Length - ms.Position) return;

                        for(int c = 0; c < streamCount; c++)
                        {
                            List<GI_ReplayStreamKey> stream = new List<GI_ReplayStreamKey>();

                            int keyCount = sbr.ReadInt32();
                            if(keyCount < 0 || keyCount > ms.Length - ms.Position) return;
                            // The frame count is the longest stream; shorter streams hold their
                            // last key once the playhead passes their end.
                            if(keyCount > _totalFrameCount) _totalFrameCount = keyCount;

                            for(int i = 0; i < keyCount; i++)
                            {
                                // Each key is 70 bytes: a 4-byte frame, sixteen 4-byte floats and
                                // two 1-byte flags, in the order SaveCompressed writes them.
                                GI_ReplayStreamKey newKey = new();
                                newKey.Frame = sbr.ReadInt32();
                                newKey.Position = new Vector3(sbr.ReadSingle(), sbr.ReadSingle(), sbr.ReadSingle());
                                newKey.Velocity = new Vector3(sbr.ReadSingle(), sbr.ReadSingle(), sbr.ReadSingle());
                                newKey.AngularVelocity = new Vector3(sbr.ReadSingle(), sbr.ReadSingle(), sbr.ReadSingle());
                                newKey.Rotation = new Quaternion(sbr.ReadSingle(), sbr.ReadSingle(), sbr.ReadSingle(), sbr.ReadSingle());
                                newKey.Steering = sbr.ReadSingle();
                                newKey.Throttle = sbr.ReadSingle();
                                newKey.HandBrake = sbr.ReadBoolean();
                                newKey.EngineRPM = sbr.ReadSingle();
                                newKey.IsSlipping = sbr.ReadBoolean();

                                stream.Add(newKey);
                            }

                            _replayStreams.Add(stream);
                        }

                        int eventCount = sbr.ReadInt32();
                        if(eventCount < 0 || eventCount > ms.Length - ms.Position) return;

                        for(int i = 0; i < eventCount; i++)
                        {
                            // Each event starts with 12 bytes of type, stream index and frame;
                            // crash particles add four floats, crash sounds one volume float, and
                            // any other type reads nothing more and is not added.
                            GI_Replay_EventType type = (GI_Replay_EventType)sbr.ReadInt32();
                            int streamIndex = sbr.ReadInt32();
                            int frame = sbr.ReadInt32();

                            switch(type)
                            {
                            case GI_Replay_EventType.RearBodyDamage:
                            case GI_Replay_EventType.FrontBodyDamage:
                            case GI_Replay_EventType.LeftBodyDamage:
                            case GI_Replay_EventType.RightBodyDamage:
                            case GI_Replay_EventType.CarReset:
                            
                                GI_ReplayEventKey newKey = new GI_ReplayEventKey(type, streamIndex);
                                newKey.Frame = frame;
                                _eventStream.Add(newKey);

                                break;

                            case GI_Replay_EventType.CrashParticles:

                                Vector3 collisionPos = new Vector3();
                                collisionPos.x = sbr.ReadSingle();
                                collisionPos.y = sbr.ReadSingle();
                                collisionPos.z = sbr.ReadSingle();
                                float strength = sbr.ReadSingle();

                                GI_ReplayEvent_CrashParticles k = new GI_ReplayEvent_CrashParticles(type, streamIndex, collisionPos, strength);
                                k.Frame = frame;
                                _eventStream.Add(k);

                                break;

                            case GI_Replay_EventType.BigCrashSound:
                            case GI_Replay_EventType.SmallCrashSound:
                                float volume = sbr.ReadSingle();

                                GI_ReplayEvent_CrashSound crash = new GI_ReplayEvent_CrashSound(type, streamIndex, volume);
                                crash.Frame = frame;
                                _eventStream.Add(crash);

                                break;
                            }
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Writes the recorded streams and events as an uncompressed header followed by a body built in
    /// memory and BZip2-compressed; does nothing without both managers and creates the replay
    /// directory when it is missing.
    /// </summary>
    public void SaveCompressed()
    {
        if(GI_RaceTrackManager.instance == null || GI_GameManager.instance == null) return;

        GI_GameManager gm = GI_GameManager.instance;

        string replayPath = gm.tmpReplayPath;
        bool exists = Directory.Exists(replayPath);
        if(!exists) Directory.CreateDirectory(replayPath);

        // The output path is gm.tmpReplayFile itself; only the directory check uses tmpReplayPath.
        string replayFile = gm.tmpReplayFile;

        using(MemoryStream ms = new MemoryStream())
        {
            using(BinaryWriter mbw = new BinaryWriter(ms))
            {
                // Body layout: stream count, then each stream's key count and keys, then the event
                // count and events, which LoadCompressed reads back in the same order.
                mbw.Write(_replayStreams.Count);

                for(int i = 0; i < _replayStreams.Count; i++)
                {
                    List<GI_ReplayStreamKey> stream = _replayStreams[i];
                    if(stream != null)
                    {
                        mbw.Write(_replayStreams[i].Count);
                        foreach(var k in stream)
                        {
                            mbw.Write(k.Frame);
                            mbw.Write(k.Position.x);
                            mbw.Write(k.Position.y);
                            mbw.Write(k.Position.z);
                            mbw.Write(k.Velocity.x);
                            mbw.Write(k.Velocity.y);
                            mbw.Write(k.Velocity.z);
                            mbw.Write(k.AngularVelocity.x);
                            mbw.Write(k.AngularVelocity.y);
                            mbw.Write(k.AngularVelocity.z);
                            mbw.Write(k.Rotation.x);
                            mbw.Write(k.Rotation.y);
                            mbw.Write(k.Rotation.z);
                            mbw.Write(k.Rotation.w);
                            mbw.Write(k.Steering);
                            mbw.Write(k.Throttle);
                            mbw.Write(k.HandBrake);
                            mbw.Write(k.EngineRPM);
                            mbw.Write(k.IsSlipping);
                        }
                    }
                }

                mbw.Write(_eventStream.Count);

                foreach(var evt in _eventStream)
                {
                    mbw.Write((int)evt.Type);
                    mbw.Write(evt.StreamIndex);
                    mbw.Write(evt.Frame);

                    // Only crash particle and crash sound events carry extra data; the casts rely
                    // on those types being created as the matching subclasses.
                    switch(evt.Type)
                    {
                    case GI_Replay_EventType.CrashParticles:

                        GI_ReplayEvent_CrashParticles crash = (GI_ReplayEvent_CrashParticles)evt;

                        mbw.Write(crash.CollisionPos.x);
                        mbw.Write(crash.CollisionPos.y);
                        mbw.Write(crash.CollisionPos.z);
                        mbw.Write(crash.Strength);

                        break;

                    case GI_Replay_EventType.SmallCrashSound:
                    case GI_Replay_EventType.BigCrashSound:

                        GI_ReplayEvent_CrashSound sndCrash = (GI_ReplayEvent_CrashSound)evt;

                        mbw.Write(sndCrash.Volume);

                        break;
                    }
                }

                // FileMode.Create replaces any existing file with that name.
                using(FileStream fs = new FileStream(replayFile, FileMode.Create))
                {
                    using(BinaryWriter bw = new BinaryWriter(fs))
                    {
                        // The header goes out before the compressor wraps the file, so it stays
                        // uncompressed and LoadCompressed can read it with a plain BinaryReader
                        // before decompressing.
                        bw.Write("GI Racing 2 Replay File v1.0");
                        bw.Write(_sampleFrequency);
                        bw.Write(SceneManager.GetActiveScene().name);
                        bw.Write(GI_RaceTrackManager.instance.weather.ToString());
                        bw.Write(GI_RaceTrackManager.instance.visibility.ToString());
                        bw.Write(GI_RaceTrackManager.instance.timeOfDay.ToString());
                        bw.Write(gm.GetPlayerName());
                        bw.Write(gm.GetPlayerPrefabName(gm.GetCurrentPlayerPrefabIndex()));
                        bw.Write(gm.GetCurrentPlayerPrefabIndex());
                        bw.Write(gm.GetCurrentRaceIndex());
                        // LoadCompressed uses this value as the most bytes to take from the
                        // decompressed body.
                        bw.Write(ms.GetBuffer().Length);

                        // Disposing the compressor writes the end of the BZip2 stream, so the
                        // whole body must be written inside this block.
                        using(BZip2OutputStream s = new BZip2OutputStream(fs))
                        {
                            s.Write(ms.GetBuffer(), 0, ms.GetBuffer().Length);
                        }
                    }
                }

            }
        }

    }
}
