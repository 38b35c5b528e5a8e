/*
 * Tests the profile screens through the harness. A new profile is created, named, saved and listed
 * again after a restart; the active profile is deleted; a team offer is taken up depending on
 * reputation; difficulty is held within its range; and an unreadable profile file is passed over.
 * The tests read and write the JSON files in the Profiles folder and the Current Profile
 * preference directly, so they can check what the game saved and set up what it loads on the next
 * start.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProfileTests
{
	static string ProfileFile(string name) { return Path.Combine(TestGame.DataPath, "Profiles", name); }

	static void OpenProfileScreen()
	{
		TestGame.Do("press Jump");
		TestGame.Frames(2);
		TestGame.Do("click Profile");
		TestGame.Frames(2);
	}

	/// <summary>
	/// The driver name field is the one text field of the profile view.
	/// </summary>
	static void ClickNameField()
	{
		// GUI.LastPass holds the controls drawn in the last GUI pass; clicking the centre of its
		// first TextField gives that field focus for typing.
		Rect field = GUI.LastPass.First(c => c.Kind == "TextField").Rect;
		TestGame.Do("click " + field.center.x + " " + field.center.y);
	}

	[Fact]
	public void ANewProfileIsEditedSavedAndListedAfterARestart()
	{
		TestGame.Start();
		OpenProfileScreen();
		Assert.Contains("Label \"Profile 1.json\"", TestGame.Do("screen"));

		TestGame.Do("click Create New profile");
		TestGame.Frames(1);
		// Profile 1 already exists, so the new profile takes the next number, 2.
		Assert.Contains("Profile File : Profile 2.json", TestGame.Do("screen"));
		ClickNameField();
		TestGame.Do("type Alice Wonderland-Carroll");
		TestGame.Do("click >");
		TestGame.Do("click Back");
		TestGame.Frames(1);
		// Back saves the profile, shows the Saving Profile box and returns to the main menu.
		Assert.Contains("Box \"Saving Profile\"", TestGame.Do("screen"));
		Assert.EndsWith("Main Menu", SceneManager.GetActiveScene().name);

		TestGame.Restart();
		OpenProfileScreen();
		string screen = TestGame.Do("screen");
		// The 24-character name that was typed comes back cut to its first 20 characters.
		Assert.Contains("Label \"Alice Wonderland-Car\" Selected Table Row", screen);
		Assert.Contains("Label \"Hard\" Selected Table Row", screen);
		Assert.Contains("Label \"Profile 2.json\" Selected Table Row", screen);
	}

	[Fact]
	public void DeletingTheActiveProfileMakesAnotherCurrent()
	{
		TestGame.Start();
		OpenProfileScreen();
		TestGame.Do("click Create New profile");
		TestGame.Frames(1);
		TestGame.Do("click Change Profile");
		TestGame.Frames(1);
		TestGame.Do("click Delete Active Profile");
		TestGame.Frames(1);

		Assert.False(File.Exists(ProfileFile("Profile 2.json")));
		Assert.Contains("Profile File : Profile 1.json", TestGame.Do("screen"));
		// The preference that names the current profile moves to the remaining file as well.
		Assert.Equal("Profile 1.json", PlayerPrefs.GetString("Current Profile"));
	}

	[Fact]
	public void ATeamWithinReachMakesAnOfferAndOneOutOfReachDoesNot()
	{
		TestGame.Start();
		string file = ProfileFile("Profile 1.json");
		// The saved JSON is edited as text before a restart so the profile loads with reputation
		// 5. The Replace only works if the key is spaced exactly as the game writes it.
		File.WriteAllText(file, File.ReadAllText(file).Replace("\"Reputation\": 0", "\"Reputation\": 5"));
		TestGame.Restart();
		OpenProfileScreen();
		TestGame.Do("click View Profile");
		TestGame.Frames(1);
		Assert.Contains("You are currently racing for Privateer Racing", TestGame.Do("screen"));

		// The team arrows are the first ">" drawn; the difficulty's is the last.
		Rect next = GUI.LastPass.First(c => c.Text == ">").Rect;
		TestGame.Do("click " + next.center.x + " " + next.center.y);
		TestGame.Frames(1);
		Assert.Contains("Label \"Offer Available\"", TestGame.Do("screen"));
		TestGame.Do("click Accept Offer");
		TestGame.Frames(1);
		Assert.Contains("You are currently racing for Coastline Motorsport", TestGame.Do("screen"));
		Assert.Equal(1, GI_GameManager.instance.GetCurrentPlayerPrefabIndex());

		// The same arrow pressed again moves to a team that the reputation does not reach.
		TestGame.Do("click " + next.center.x + " " + next.center.y);
		TestGame.Frames(1);
		string screen = TestGame.Do("screen");
		Assert.Contains("Label \"No Offer\"", screen);
		Assert.DoesNotContain("Accept Offer", screen);
	}

	[Fact]
	public void DifficultyStopsAtItsEnds()
	{
		TestGame.Start();
		GI_GameManager gm = GI_GameManager.instance;
		// Four steps each way are more than enough to reach each end, and the extra presses must
		// not go past it.
		for (int i = 0; i < 4; i++)
		{
			gm.DecreaseDifficulty();
		}
		Assert.Equal("Auto", gm.GetDifficultyString());
		for (int i = 0; i < 4; i++)
		{
			gm.IncreaseDifficulty();
		}
		Assert.Equal("Hard", gm.GetDifficultyString());
	}

	[Fact]
	public void AProfileFileThatCannotBeReadIsPassedOver()
	{
		TestGame.Start();
		File.WriteAllText(ProfileFile("Profile 2.json"), "not a profile");
		GI_GameManager gm = GI_GameManager.instance;

		// A file that is not valid JSON is left out of the listing.
		Assert.Equal(new[] { "Profile 1.json" }, gm.GetProfileDirectoryInfo().Select(p => p.FileName));
		// Loading it keeps the profile in use.
		gm.LoadPlayerProfile("Profile 2.json");
		Assert.Equal("Profile 1.json", gm.GetPlayerProfileFileName());

		// A start whose current profile cannot be read makes a new one and leaves the file be.
		PlayerPrefs.SetString("Current Profile", "Profile 2.json");
		PlayerPrefs.Save();
		TestGame.Restart();
		// Profiles 1 and 2 are taken, so the new profile is Profile 3, and the unreadable file is
		// not overwritten.
		Assert.Equal("Profile 3.json", GI_GameManager.instance.GetPlayerProfileFileName());
		Assert.Equal("not a profile", File.ReadAllText(ProfileFile("Profile 2.json")));
	}
}
