/*
 * Drives the career, quick race and controller warning screens through the TestGame harness with
 * clicks, key presses and frame steps. The tests then check the scenes reached, the text drawn,
 * the game manager's counters and the profile JSON the game saved. FinishRace stands in for the
 * track: it hands CompleteRace one result per competitor, looked up by ID, and RaceAndFinish
 * builds those results from a single place for the player. Continue, Restart and
 * QuickRaceAndContinue chain these steps. ProfileFile reads back the saved file so it can be
 * compared with the manager's in-memory state. The helpers take the player to be ID 0 in a field
 * of six.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CareerTests
{
	/// <summary>
	/// Reads the singleton anew on each use, so it picks up whichever manager instance is current,
	/// including after a restart.
	/// </summary>
	static GI_GameManager Gm { get { return GI_GameManager.instance; } }

	/// <summary>
	/// Goes from a fresh start to the career's first screen. Jump leaves the opening screen, and
	/// frames run between input steps so each step is handled before the next one arrives; the
	/// tests expect this to end on the Next Stage scene.
	/// </summary>
	static void StartCareer()
	{
		TestGame.Start();
		TestGame.Do("press Jump");
		TestGame.Frames(2);
		TestGame.Do("click Career");
		TestGame.Frames(1);
	}

	/// <summary>
	/// Hands results over as the track manager does: place[id] is the finishing position of the
	/// competitor with that ID, lap[id] its best lap, and the IDs in retired did not finish.
	/// </summary>
	static void FinishRace(int[] place, float[] lap, params int[] retired)
	{
		// Results are added in the order of the manager's own list, but each competitor's place,
		// lap and retirement are looked up by ID, so the arrays need an entry for every ID in the
		// field.
		List<GI_RaceTrackManager_Competitor> results = new List<GI_RaceTrackManager_Competitor>();
		for (int i = 0; i < Gm.raceCompetitors.Count; i++)
		{
			GI_RaceCompetitor c = Gm.raceCompetitors[i];
			GI_RaceTrackManager_Competitor r = new GI_RaceTrackManager_Competitor();
			r.GameManagerID = c.ID;
			r.FinalPosition = place[c.ID];
			r.BestLapTime = lap[c.ID];
			// Contains searches the params array with LINQ; when no retired IDs are passed the
			// array is empty and nobody retires.
			r.Retired = retired.Contains(c.ID);
			results.Add(r);
		}
		Gm.CompleteRace(results);
		// One frame lets the manager act on the results, such as the change to the results scene
		// that the tests check next.
		TestGame.Frames(1);
	}

	static void RaceAndFinish(int playerPlace)
	{
		// Entering the race session first sets the manager's race type to Race, which decides how
		// CompleteRace scores the results.
		TestGame.Do("click Enter Race Session");
		// The player takes the place given, the drivers fill the others in their order.
		int[] place = new int[6];
		place[0] = playerPlace;
		for (int id = 1, p = 1; id < 6; id++, p++)
		{
			// The counter skips the player's place when it reaches it. For playerPlace 2, ID 1
			// takes 1, ID 2 finds p equal to 2 and takes 3, and IDs 3 to 5 take 4, 5 and 6, giving
			// {2, 1, 3, 4, 5, 6}. For playerPlace 6 nothing is skipped and the drivers take 1 to
			// 5.
			place[id] = (p == playerPlace) ? ++p : p;
		}
		// Each lap time is 60 plus the place, so the winner also sets the fastest lap: places {2,
		// 1, 3, ...} give laps {62, 61, 63, ...}.
		FinishRace(place, place.Select(p => 60f + p).ToArray());
	}

	static void Continue(string nextScene)
	{
		TestGame.Do("click Continue");
		// Waits at most five frames for the named scene, then one more frame so the new scene
		// draws before its screen is read.
		Assert.True(TestGame.RunUntilScene(nextScene, 5));
		TestGame.Frames(1);
	}

	/// <summary>
	/// Starts the game again over the same data folder, as a second run would, to the main menu.
	/// </summary>
	static void Restart()
	{
		TestGame.Restart();
		TestGame.Do("press Jump");
		TestGame.Frames(2);
	}

	/// <summary>
	/// After a restart, a quick race picked on its screen and finished first: Continue on its
	/// results goes back to the quick race screen, and the career in the file stays as it was.
	/// </summary>
	static void QuickRaceAndContinue()
	{
		// The career is read from the file before the restart, as the baseline that the quick race
		// must leave unchanged.
		GI_PlayerProfile career = ProfileFile();
		Restart();
		Assert.True(TestGame.PickFirstQuickRace());
		// Each ID finishes one place above its number, with laps 61 to 66, so the player (ID 0)
		// wins with the fastest lap; the six entries match a field of six.
		FinishRace(new[] { 1, 2, 3, 4, 5, 6 }, new[] { 61f, 62f, 63f, 64f, 65f, 66f });
		Continue("Quick Race");
		GI_PlayerProfile after = ProfileFile();
		Assert.Equal(new[] { career.CurrentTournament, career.CurrentStage }, new[] { after.CurrentTournament, after.CurrentStage });
		Assert.Equal(career.CurrentTournamentPlacements, after.CurrentTournamentPlacements);
		Assert.Equal(career.CurrentSeasonalPlacements, after.CurrentSeasonalPlacements);
	}

	static GI_PlayerProfile ProfileFile()
	{
		// The file name comes from the manager, so this reads whichever profile is current, from
		// the Profiles folder under the harness data path.
		string json = File.ReadAllText(Path.Combine(TestGame.DataPath, "Profiles", Gm.GetPlayerProfileFileName()));
		// IncludeFields makes profile values held in public fields get read; System.Text.Json
		// skips fields by default.
		return JsonSerializer.Deserialize<GI_PlayerProfile>(json, new JsonSerializerOptions { IncludeFields = true });
	}

	[Fact]
	public void CareerShowsTheNextStageWhoseSessionsLoadTheTrack()
	{
		StartCareer();
		Assert.Equal("Next Stage", SceneManager.GetActiveScene().name);
		string screen = TestGame.Do("screen");
		Assert.Contains("Label \"Rookie Cup\" Page Header", screen);
		Assert.Contains("Label \"Stage 1/2 : Mount Panorama\" Page Header", screen);
		Assert.Contains("SelectionGrid \"Bathurst, New South Wales\" Handwriting", screen);
		Assert.Contains("SelectionGrid \"Tom Redding\" Table Row", screen);

		// Do returns the harness output for the click, and that output names the track scene it
		// loads.
		Assert.Contains("Bathurst", TestGame.Do("click Enter Qualifying Session"));
		Assert.Equal(GI_GameManager_RaceType.Qualify, Gm.raceType);

		// 83.5 seconds is 1 minute, 23 seconds and 50 hundredths, so the player's selected row
		// shows 01:23:50.
		Gm.CompleteQualifying(83.5f);
		TestGame.Frames(1);
		screen = TestGame.Do("screen");
		Assert.Contains("SelectionGrid \"01:23:50\" Selected Table Row", screen);
		// Once a qualifying time is set, the qualifying button is no longer offered.
		Assert.DoesNotContain("Enter Qualifying Session", screen);
		Assert.Contains("Bathurst", TestGame.Do("click Enter Race Session"));
		Assert.Equal(GI_GameManager_RaceType.Race, Gm.raceType);
	}

	[Fact]
	public void ARaceShowsItsResultsAndContinueLeadsToTheNextStage()
	{
		StartCareer();
		RaceAndFinish(2);
		Assert.Equal("Race Results", SceneManager.GetActiveScene().name);
		string screen = TestGame.Do("screen");
		Assert.Contains("Box \"Final Race Standings\"", screen);
		Assert.Contains("SelectionGrid \"2nd\" Selected Table Row", screen);
		Assert.Contains("SelectionGrid \"Jack Brabant\" Table Row", screen);

		// With RaceAndFinish(2), ID 1 wins with the fastest lap of 61 seconds, which the lap times
		// view shows as 01:01:00.
		TestGame.Do("click Lap Times");
		TestGame.Frames(1);
		Assert.Contains("SelectionGrid \"01:01:00\" Table Row", TestGame.Do("screen"));
		TestGame.Do("click Positions");
		TestGame.Frames(1);
		Assert.Contains("Box \"Final Race Standings\"", TestGame.Do("screen"));

		// Continue leads from the results to the tournament table and then to the second of the
		// tournament's two stages. That stage has not been raced yet, so qualifying is offered
		// again.
		Continue("Tournament Standings");
		Assert.Contains("Box \"Current Tournament Standings\"", TestGame.Do("screen"));
		Continue("Next Stage");
		screen = TestGame.Do("screen");
		Assert.Contains("Label \"Stage 2/2 : Long Beach Street Circuit\" Page Header", screen);
		Assert.Contains("Enter Qualifying Session", screen);
	}

	[Fact]
	public void ContinueRunsThroughTheTournamentsToTheTrophyRoom()
	{
		StartCareer();
		RaceAndFinish(1);
		Continue("Tournament Standings");
		Continue("Next Stage");
		RaceAndFinish(1);

		// The file has moved on to the next tournament; the game shows the race just run.
		Assert.Equal(1, ProfileFile().CurrentTournament);
		Assert.Equal(0, ProfileFile().CurrentStage);
		Assert.Equal(1, Gm.GetCurrentStage());
		Assert.Equal(1, Gm.GetCurrentSeasonalPlacement(0));

		// Winning both stages makes the player the tournament winner, and Jump leaves the winner
		// screen for the final standings.
		Continue("Tournament Winner");
		string screen = TestGame.Do("screen");
		Assert.Contains("Text \"Winner : Gold Cup\" @Footer Text", screen);
		Assert.Contains("Text \"Tournament Results: Stages 1-2\" @Cork Board Header 1", screen);
		TestGame.Do("press Jump");
		Assert.True(TestGame.RunUntilScene("Tournament Standings", 2));
		TestGame.Frames(1);
		Assert.Contains("Box \"Final Tournament Standings\"", TestGame.Do("screen"));
		Continue("Next Tournament");
		Assert.Contains("Text \"Coastal Series\" @Tournament Name Text", TestGame.Do("screen"));
		TestGame.Do("press Jump");
		Assert.True(TestGame.RunUntilScene("Next Stage", 2));
		TestGame.Frames(1);
		Assert.Contains("Label \"Stage 1/3 : Exhibition Place\" Page Header", TestGame.Do("screen"));

		// The second tournament has three stages and the player finishes 4th in each. After the
		// last stage, Continue stops at the standings, whose season table is opened next.
		for (int stage = 0; stage < 3; stage++)
		{
			RaceAndFinish(4);
			Continue("Tournament Standings");
			if (stage < 2)
			{
				Continue("Next Stage");
			}
		}
		TestGame.Do("click Season Table");
		TestGame.Frames(1);
		Assert.Contains("Box \"Final Season Standings\"", TestGame.Do("screen"));
		Continue("Trophy Room");
		screen = TestGame.Do("screen");
		Assert.Contains("Text \"Season Complete\" @Season Status", screen);
		// Points include the one-point fastest lap bonus. The player scores 7 + 7 and then 3 three
		// times, 23 in all. ID 2 scores 4 + 4 and then 5 three times, also 23. ID 1 scores 5 + 5
		// and then 7 three times, 31. The second tournament ends 4th, with the player's 9 behind
		// 21, 15 and 12.
		Assert.Contains("Text \"1st Place\" @Dynamic Text 2", screen);
		Assert.Contains("Text \"4th Place\" @Dynamic Text 2", screen);
		// Level on season points with the player, a driver of a later ID ranks behind.
		Assert.Contains("Text \"2nd Place\" @Dynamic Text" + System.Environment.NewLine, screen);

		// The placements by index hold each tournament's final place: 1st in the first and 4th in
		// the second.
		Assert.Equal(new[] { 1, 4 }, new[] { Gm.GetCurrentSeasonalPlacement(0), Gm.GetCurrentSeasonalPlacement(1) });
		// There were five career races, two of them wins, and the silver season is the 2nd place
		// traced above.
		Assert.Equal(5, Gm.GetPlayerRaceCount());
		Assert.Equal(2, Gm.GetPlayerGoldRaces());
		Assert.Equal(2, Gm.GetPlayerTournamentCount());
		Assert.Equal(1, Gm.GetPlayerGoldTournaments());
		Assert.Equal(new[] { 1, 1 }, new[] { Gm.GetPlayerSeasonCount(), Gm.GetPlayerSilverSeasons() });
		// With the season over, the file's tournament goes back to 0.
		Assert.Equal(0, ProfileFile().CurrentTournament);

		TestGame.Do("press Jump");
		Assert.EndsWith("Main Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void QuickRacePagesOnAndStartsAnUnlockedRace()
	{
		TestGame.Start();
		TestGame.Do("press Jump");
		TestGame.Frames(2);
		// Menu on the quick race screen goes back to the main menu, whose scene name is checked
		// only by its ending.
		TestGame.Do("click Quick Race");
		TestGame.Do("press Menu");
		Assert.EndsWith("Main Menu", SceneManager.GetActiveScene().name);
		TestGame.Frames(2);
		TestGame.Do("click Quick Race");
		// The screen lists six races, three to a page.
		Assert.Contains("Text \"Showing Races 1 - 3 / 6\"", TestGame.Do("screen"));

		// Pointing at anything but a photo or a button raises no photo and starts nothing.
		GameObject backdrop = new GameObject("Backdrop");
		// The backdrop gets a box collider so the pointer has something to hit that is neither a
		// photo nor a button.
		backdrop.transform.position = new Vector3(0f, 40f, -60f);
		backdrop.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 1f);
		TestGame.Do("point Backdrop");
		// Two presses of Selection, with frames between them, are the same steps that start race 3
		// below; here they must leave the scene unchanged.
		TestGame.Do("press Selection");
		TestGame.Frames(30);
		TestGame.Do("press Selection");
		TestGame.Frames(60);
		Assert.Equal("Quick Race", SceneManager.GetActiveScene().name);

		TestGame.Do("point Next Button");
		TestGame.Do("press Selection");
		TestGame.Frames(80);
		Assert.Contains("Text \"Showing Races 4 - 6 / 6\"", TestGame.Do("screen"));

		// Race 4 is locked: nothing starts.
		TestGame.Do("point 4");
		TestGame.Do("press Selection");
		TestGame.Frames(30);
		TestGame.Do("press Selection");
		TestGame.Frames(60);
		Assert.Equal("Quick Race", SceneManager.GetActiveScene().name);

		TestGame.Do("point 3");
		TestGame.Do("press Selection");
		TestGame.Frames(30);
		TestGame.Do("press Selection");
		// While the photo moves off, Next takes no more input: the camera stays.
		Vector3 cameraPosition = Camera.main.transform.position;
		TestGame.Do("point Next Button");
		string output = TestGame.Do("press Selection");
		// The output of every frame is collected, since the change to the track scene can come on
		// any of them.
		for (int i = 0; i < 60; i++)
		{
			if (i == 20) Assert.Equal(cameraPosition, Camera.main.transform.position);
			output += TestGame.Do("frames 1");
		}
		Assert.Contains("scene: Bathurst", output);
		Assert.Equal(GI_GameManager_RaceType.QuickRace, Gm.raceType);
		Assert.Equal(3, Gm.GetCurrentRaceIndex());

		// The player's car follows the ring and the field races its two laps to the results.
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		// Up to 6000 frames are allowed for the whole field to finish; then every driver's name
		// and each place from 1 to 6 must be in the results table.
		Assert.True(TestGame.RunUntilScene("Race Results", 6000));
		TestGame.Frames(1);
		string screen = TestGame.Do("screen");
		foreach (GI_RaceCompetitor driver in Gm.Drivers)
		{
			Assert.Contains("SelectionGrid \"" + driver.Name + "\" Table Row", screen);
		}
		for (int place = 1; place <= 6; place++)
		{
			Assert.Contains("SelectionGrid \"" + GI_StringUtility.FormatPosition(place) + "\"", screen);
		}
	}

	[Fact]
	public void TheControllerWarningFadesInAndOutAndAKeyCutsItsHoldShort()
	{
		TestGame.Start();
		TestGame.Do("load Controller Warning");
		Material fade = GameObject.Find("Controller Warning").GetComponent<GI_SceneManager_ControllerWarning>().FadeOutMaterial;
		TestGame.Frames(1);
		// The fade material's alpha is near 1 on the first frame and exactly 0 after 110 more, so
		// the covering fade has cleared.
		Assert.True(fade.GetColor("_Color").a > 0.9f);
		TestGame.Frames(110);
		Assert.Equal(0f, fade.GetColor("_Color").a);

		TestGame.Do("press Jump");
		// After Jump the alpha is about halfway back up 50 frames later, and the main menu is
		// loaded 60 frames after that: a key ends the hold and fades out early.
		TestGame.Frames(50);
		Assert.InRange(fade.GetColor("_Color").a, 0.4f, 0.6f);
		TestGame.Frames(60);
		Assert.EndsWith("Main Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PointsMedalsAndReputationForAPlace()
	{
		StartCareer();
		// Entering the race session makes this a scored career race.
		TestGame.Do("click Enter Race Session");
		// Driver 5 retires with the fastest lap: no points and no bonus; the player's lap is next.
		FinishRace(new[] { 3, 1, 2, 4, 5, 6 }, new[] { 61f, 62f, 63f, 64f, 65f, 59f }, 5);

		// By ID, places {3, 1, 2, 4, 5, 6} give 4, 6, 5, 3, 2, and 0 for the retired ID 5, so 1st
		// to 5th score 6 down to 2. The player's 61 is the best lap among finishers and earns the
		// bonus point: 4 + 1 = 5 tournament, season and reputation points, and a bronze for 3rd.
		Dictionary<int, GI_RaceCompetitor> byId = Gm.raceCompetitors.ToDictionary(c => c.ID);
		Assert.Equal(new[] { 4, 6, 5, 3, 2, 0 }, Enumerable.Range(0, 6).Select(id => byId[id].RacePoints));
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, Enumerable.Range(0, 6).Select(id => byId[id].RaceBonusPoints));
		Assert.Equal(5, byId[0].TournamentPoints);
		Assert.Equal(5, byId[0].SeasonPoints);
		Assert.Equal(5u, Gm.GetPlayerReputation());
		Assert.Equal(new[] { 0, 0, 1 }, new[] { Gm.GetPlayerGoldRaces(), Gm.GetPlayerSilverRaces(), Gm.GetPlayerBronzeRaces() });
		Assert.Equal(3, Gm.GetCurrentTournamentPlacement(0));
	}

	[Fact]
	public void AQuickRaceLeavesTheTournamentAndTheSeasonAlone()
	{
		StartCareer();
		// StartQuickRace changes the race type, so the same finish scores race points but adds
		// nothing to the tournament or season.
		Gm.StartQuickRace(2);
		FinishRace(new[] { 1, 2, 3, 4, 5, 6 }, new[] { 61f, 62f, 63f, 64f, 65f, 66f });

		GI_RaceCompetitor player = Gm.raceCompetitors.Single(c => c.IsPlayer);
		// A win with the fastest lap scores 6 + 1 = 7 in the race alone. Reputation stays 0, and
		// the tournament placement reads -1, meaning no place.
		Assert.Equal(7, player.RacePoints + player.RaceBonusPoints);
		Assert.Equal(0, player.TournamentPoints + player.SeasonPoints);
		Assert.Equal(new[] { 1, 1, 0 }, new[] { Gm.GetPlayerRaceCount(), Gm.GetPlayerGoldRaces(), (int)Gm.GetPlayerReputation() });
		Assert.Equal(0, ProfileFile().CurrentStage);
		Assert.Equal(-1, Gm.GetCurrentTournamentPlacement(0));
	}

	[Fact]
	public void AQuickRaceContinuesToItsOwnScreenMidSeasonAndAfterTheSeason()
	{
		StartCareer();
		RaceAndFinish(1);
		QuickRaceAndContinue();
		// Each later race runs after a restart, so the career resumes from the file. Races 2 to 5
		// finish the first tournament's second stage and all three stages of the second, and the
		// player wins each.
		for (int race = 2; race <= 5; race++)
		{
			Restart();
			TestGame.Do("click Career");
			TestGame.Frames(1);
			RaceAndFinish(1);
		}
		// {1, 1} means both tournaments were won, so the last quick race runs after the season is
		// over.
		Assert.Equal(new[] { 1, 1 }, ProfileFile().CurrentSeasonalPlacements);
		QuickRaceAndContinue();
	}

	[Fact]
	public void ACareerResumedAfterARestartKeepsTheFieldsPoints()
	{
		StartCareer();
		RaceAndFinish(1);
		// A restart between the two stages makes the second race start from the saved points, and
		// the totals must still match an unbroken run.
		Restart();
		TestGame.Do("click Career");
		TestGame.Frames(1);
		RaceAndFinish(4);
		Continue("Tournament Winner");
		TestGame.Do("press Jump");
		Assert.True(TestGame.RunUntilScene("Tournament Standings", 2));
		TestGame.Frames(1);

		// As raced in one go: 7 + 3 points, second to Jack Brabant's 5 + 7, and the silver medal.
		string screen = TestGame.Do("screen");
		Assert.Contains("Box \"Final Tournament Standings\"", screen);
		Assert.Contains("SelectionGrid \"2nd\" Selected Table Row", screen);
		// 10 is the player's total of 7 and 3, shown on the player's selected row.
		Assert.Contains("SelectionGrid \"10\" Selected Table Row", screen);
		Assert.Equal(1, Gm.GetPlayerSilverTournaments());
	}

	[Fact]
	public void EachSortKeepsTheFieldOrderForEqualKeys()
	{
		StartCareer();
		// field is the manager's own list, so each sort, done in place, shows through it.
		List<GI_RaceCompetitor> field = Gm.raceCompetitors;
		foreach (GI_RaceCompetitor c in field)
		{
			c.FinalPosition = 1;
		}
		field.Single(c => c.ID == 1).Retired = true;
		field.Single(c => c.ID == 4).FastestLap = 70f;
		field.Single(c => c.ID == 5).QualifyingTime = 70f;
		field.Single(c => c.ID == 2).TournamentPoints = 3;
		field.Single(c => c.ID == 3).SeasonPoints = 3;
		// Reversing makes the list run from ID 5 down to 0. Each result below lists tied IDs in
		// ascending order, not in that reversed order.
		field.Reverse();

		// Every competitor shares place 1, so only the retired ID 1 moves, to the end.
		Gm.SortCompetitorsByRacePosition();
		Assert.Equal(new[] { 0, 2, 3, 4, 5, 1 }, field.Select(c => c.ID));
		Gm.SortCompetitorsByRaceLapTimes();
		Assert.Equal(new[] { 4, 0, 1, 2, 3, 5 }, field.Select(c => c.ID));
		Gm.SortCompetitorsByQualifyingTimes();
		Assert.Equal(new[] { 5, 0, 1, 2, 3, 4 }, field.Select(c => c.ID));
		// Higher points go first: ID 2 leads on its 3 tournament points, then ID 3 on its 3 season
		// points, which leaves the player 2nd in the season.
		Gm.SortCompetitorsByTournamentPosition();
		Assert.Equal(new[] { 2, 0, 1, 3, 4, 5 }, field.Select(c => c.ID));
		Gm.SortCompetitorsBySeasonPosition();
		Assert.Equal(new[] { 3, 0, 1, 2, 4, 5 }, field.Select(c => c.ID));
		Assert.Equal(2, Gm.GetCurrentSeasonalPlacement());
	}
}
