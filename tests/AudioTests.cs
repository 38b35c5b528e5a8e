/*
 * Tests of GI_AudioManager, run against the game through TestGame's console commands and frame
 * steps, or through TrackSession for a race. They cover music announced once per scene, the Music
 * volume scale set in Options and kept across a restart, and source volume as the product of its
 * own, track, scale and master volumes. They also cover a disabled track reset by the next scene
 * load, crossfades that remove the old track, one-shots destroyed after their clip, and engine
 * pitch following RPM. The fade timings assume the test clock runs 50 frames per second.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AudioTests
{
	/// <summary>
	/// Counts occurrences of a literal line in printed text; Regex.Escape keeps characters such as
	/// '.' or '(' in a clip name from acting as pattern syntax, so two "music: Game Music 1" lines
	/// give 2.
	/// </summary>
	static int Count(string text, string line)
	{
		return Regex.Matches(text, Regex.Escape(line)).Count;
	}

	// The music of a scene, once its fade has ended.
	static AudioSource Music(string name)
	{
		Transform music = GI_AudioManager.instance.transform.Find(name);
		// A missing child gives null rather than throwing, which the crossfade test uses to see
		// that a faded-out track has been removed.
		return (music != null) ? music.GetComponent<AudioSource>() : null;
	}

	[Fact]
	public void MenusPlayTheirMusicOnceEach()
	{
		// The returned writer collects everything the game prints, including the "music: <clip>"
		// line each time a track is started.
		System.IO.StringWriter output = TestGame.Start();
		TestGame.Do("press Jump");
		// The main menu may open with either track, so the test accepts either announcement.
		Assert.Matches("music: (Game Music 1|Trophy Music)", output.ToString());

		// The Options scene's menu asks for the music already playing: not started again.
		TestGame.Do("load Toronto Main Menu");
		// Only the text printed by these two commands is counted, so the menu's own earlier start
		// of Game Music 1 does not count against Options.
		string printed = TestGame.Do("load Options") + TestGame.Do("frames 5");
		Assert.Equal(0, Count(printed, "music: Game Music 1"));
		Assert.True(Music("Game Music 1").isPlaying);

		TestGame.Do("load Profile");
		// Counted over the whole run's output, so exactly one start of Game Music 2 is allowed.
		Assert.Equal(1, Count(output.ToString(), "music: Game Music 2"));
	}

	[Fact]
	public void TheAudioTabSetsTheMusicScaleAndItIsKept()
	{
		TestGame.Start();
		TestGame.Do("load Options");
		TestGame.Frames(2);
		TestGame.Do("click Audio");
		// The Music slider runs from x 600 to 1300: its middle is half.
		TestGame.Do("click 950 550");
		// Compared to 2 decimal places, since the click lands only near the slider's exact middle.
		Assert.Equal(0.5f, GI_AudioManager.instance.GetTrackVolumeScale(GI_AudioTrack.Music), 2);
		// The pref holds a whole percent: a scale of 0.5 is stored as 50.
		Assert.Equal(50, PlayerPrefs.GetInt("Music Volume"));
		TestGame.Do("click Save & Exit");

		TestGame.Restart();
		// Read back after a restart, so the scale must come from the saved prefs; the Scene track
		// was never touched and stays at its default of 1.
		Assert.Equal(0.5f, GI_AudioManager.instance.GetTrackVolumeScale(GI_AudioTrack.Music), 2);
		Assert.Equal(1.0f, GI_AudioManager.instance.GetTrackVolumeScale(GI_AudioTrack.Scene), 2);
	}

	[Fact]
	public void ASourceIsItsVolumeTimesTrackVolumeTimesScale()
	{
		TestGame.Start();
		GI_AudioManager am = GI_AudioManager.instance;
		GameObject go = new GameObject("Speaker");
		// The returned id addresses this source in later calls; 0.5 is the source's own volume.
		int id = am.CreateAudioSource(go, "Skid Sound", GI_AudioTrack.Scene, 0.5f);
		AudioSource source = go.GetComponent<AudioSource>();

		am.SetTrackVolume(GI_AudioTrack.Scene, 0.8f);
		am.SetTrackVolumeScale(GI_AudioTrack.Scene, 0.5f);
		// 0.5 source × 0.8 track × 0.5 scale = 0.2.
		Assert.Equal(0.2f, source.volume, 3);
		am.SetAudioSourceVolume(id, 0.25f, false);
		// The new source volume replaces 0.5: 0.25 × 0.8 × 0.5 = 0.1.
		Assert.Equal(0.1f, source.volume, 3);

		// Master volume (the replay's pause) multiplies every track.
		am.SetMasterVolume(0f);
		Assert.Equal(0f, source.volume, 3);
		am.SetMasterVolume(1f);
		// Restoring master to 1 gives 0.1 again, so muting did not overwrite the source or track
		// values.
		Assert.Equal(0.1f, source.volume, 3);
	}

	[Fact]
	public void ADisabledTrackIsSilentUntilTheNextScene()
	{
		TestGame.Start();
		GI_AudioManager am = GI_AudioManager.instance;
		GameObject go = new GameObject("Speaker");
		// No volume argument: the 1 asserted below shows the source's own volume then defaults to
		// 1.
		am.CreateAudioSource(go, "Skid Sound", GI_AudioTrack.Track1);
		AudioSource source = go.GetComponent<AudioSource>();

		am.SetTrackEnabled(GI_AudioTrack.Track1, false);
		// Disabling silences the source at once; re-enabling restores 1, so the volume was kept
		// while silent.
		Assert.Equal(0f, source.volume);
		am.SetTrackEnabled(GI_AudioTrack.Track1, true);
		Assert.Equal(1f, source.volume);

		am.SetTrackEnabled(GI_AudioTrack.Track1, false);
		am.SetTrackVolume(GI_AudioTrack.Scene, 0.1f);
		TestGame.Do("load Options");
		// After a scene load the disabled track is enabled again and the Scene track's 0.1 is back
		// to 1.
		Assert.True(am.IsTrackEnabled(GI_AudioTrack.Track1));
		Assert.Equal(1f, am.GetTrackVolume(GI_AudioTrack.Scene));
	}

	[Fact]
	public void MusicFadesInWhileTheOldFadesOutAndStops()
	{
		TestGame.Start();
		GI_AudioManager am = GI_AudioManager.instance;
		// A fade of 0 starts Game Music 1 at full volume.
		am.PlayMusic("Game Music 1", 0f, true);
		TestGame.Frames(1);
		am.PlayMusic("Game Music 2", 1f, true);
		TestGame.Frames(25);
		// At 50 frames per second, 25 frames is half of the 1 s fade, so the old track is near 0.5
		// on its way down and the new one near 0.5 on its way up, checked to one decimal.
		Assert.Equal(0.5f, Music("Game Music 1").volume, 1);
		Assert.Equal(0.5f, Music("Game Music 2").volume, 1);

		TestGame.Frames(30);
		// 55 frames in all is past the 1 s fade, by which time the old track's object is gone.
		Assert.Null(Music("Game Music 1"));
		Assert.Equal(1f, Music("Game Music 2").volume, 3);

		am.StopMusic(1f);
		TestGame.Frames(55);
		// StopMusic fades over 1 s and then removes the track, so 55 frames later it is not found.
		Assert.Null(Music("Game Music 2"));
	}

	[Fact]
	public void OneShotsGoWhenTheirClipEndsAndMissingSoundsAreIgnored()
	{
		TestGame.Start();
		GI_AudioManager am = GI_AudioManager.instance;
		AudioSource stamp = am.Play("Stamp", Vector3.zero, 1f, GI_AudioTrack.Scene);
		Assert.True(stamp.isPlaying);
		// A spatial blend of 1 makes the sound fully 3D at the given position.
		Assert.Equal(1f, stamp.spatialBlend);
		TestGame.Frames(30);
		// Unity's equality operator, not Assert.Null: the C# reference stays non-null after the
		// object is destroyed, and only Object's == reports a destroyed object as null.
		Assert.True(stamp == null);

		GameObject go = new GameObject("Speaker");
		Assert.Null(am.Play("No Such Sound", Vector3.zero, 1f, GI_AudioTrack.Scene));
		// A sound index of -1 gives null instead of a source.
		Assert.Null(am.Play(-1, go.transform, 1f, GI_AudioTrack.Track1));
		// An unknown name gives id -1 and adds no AudioSource to the object.
		Assert.Equal(-1, am.CreateAudioSource(go, "No Such Sound", GI_AudioTrack.Scene));
		Assert.Null(go.GetComponent<AudioSource>());
	}

	[Fact]
	public void TheFocusedCarGetsItsEngineLayersWhosePitchFollowsTheRevs()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 1);
		Car player = track.GetCompetitor(track.GetPlayerID()).CarScript;
		// 1 - GetPlayerID() picks the other car, which holds only when the two competitors have
		// ids 0 and 1.
		Car other = track.GetCompetitor(1 - track.GetPlayerID()).CarScript;
		TestGame.Frames(2);
		Assert.True(player.HasFocus());
		// Only the focused car carries the D and E engine layers; the other car has F without D.
		Assert.Contains("Car Engine D", Clips(player));
		Assert.Contains("Car Engine E", Clips(player));
		Assert.DoesNotContain("Car Engine D", Clips(other));
		Assert.Contains("Car Engine F", Clips(other));

		TrackSession.RunUntilRacing(track);
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		for (int i = 0; i < 300; i++)
		{
			int gear = player.GetCurrentGear();
			TestGame.Frames(1);
			// The gear is read before and after the frame, so the pitch check skips neutral,
			// reverse and any frame in which a shift happened.
			if (gear >= 1 && gear == player.GetCurrentGear())
			{
				// In gear, 5500 RPM is the top of the pitch range, from 0.85 to 2.76.
				float pitch = Mathf.Lerp(0.85f, 2.76f, Mathf.Abs(player.GetCurrentRPM()) / 5500f);
				// For example, at 2750 RPM the pitch is 0.85 + 0.5 × (2.76 - 0.85) = 1.805; Abs
				// lets negative revs count the same.
				foreach (AudioSource source in player.GetComponentsInChildren<AudioSource>())
				{
					// Only the engine layers follow the revs; other sources such as the skid are
					// skipped.
					if (source.clip.name.StartsWith("Car Engine"))
					{
						Assert.Equal(pitch, source.pitch, 3);
					}
				}
			}
		}
		// Ensures the loop checked pitch beyond first gear.
		Assert.True(player.GetCurrentGear() >= 2);
	}

	static string[] Clips(Car car)
	{
		return System.Array.ConvertAll(car.GetComponentsInChildren<AudioSource>(), source => source.clip.name);
	}
}
