/*
 * Tests of the boot sequence: the intro scene comes first and gives way to a main menu when its
 * clip ends or when a key is pressed. The menu's buttons are checked in the "screen" listing, and
 * the two store buttons must print the same store link. RunUntilMainMenu steps frames until the
 * active scene's name ends with "Main Menu", whichever city that menu is named for.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
	[Fact]
	public void IntroEndsInAMainMenuWithItsButtons()
	{
		var output = TestGame.Start();
		// The first printed line announces the Boot scene.
		Assert.StartsWith("scene: Boot", output.ToString());

		TestGame.Frames(10);
		Assert.Equal("Boot", SceneManager.GetActiveScene().name);
		// With no fade offset the intro music plays at its own volume.
		Assert.Equal(1f, GameObject.Find("Intro").GetComponent<AudioSource>().volume);

		// Without a key the menu comes when the intro clip has played.
		Assert.True(RunUntilMainMenu(400));
		TestGame.Frames(1);
		string screen = TestGame.Do("screen");
		foreach (string button in new[] { "Career", "Quick Race", "Shar Us", "Profile", "Rate US", "Replays", "Quit" })
		{
			// The "screen" command lists each button as Button "<label>", so the labels must match
			// exactly, spelling included.
			Assert.Contains("Button \"" + button + "\"", screen);
		}
	}

	[Fact]
	public void AKeyCutsTheIntroShortAndTheStoreButtonsOpenTheStore()
	{
		TestGame.Start();
		TestGame.Frames(5);
		TestGame.Do("press Jump");
		Assert.True(RunUntilMainMenu(5));

		TestGame.Frames(2);
		Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.racinggame", TestGame.Do("click Shar Us"));
		Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.racinggame", TestGame.Do("click Rate US"));
	}

	/// <summary>
	/// Checks before each step, and once more after the loop so a menu reached on the last allowed
	/// frame still counts: with 5, the checks come after 0 to 5 frames.
	/// </summary>
	static bool RunUntilMainMenu(int maxFrames)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (SceneManager.GetActiveScene().name.EndsWith("Main Menu"))
			{
				return true;
			}
			TestGame.Frames(1);
		}
		return SceneManager.GetActiveScene().name.EndsWith("Main Menu");
	}
}
