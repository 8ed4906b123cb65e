/*
 * Drives the game from boot through the title to the main menu via the GameTest harness. Each test
 * calls Boot, then feeds text commands such as "press X", "scene Y" and "back" to Run. It checks
 * the active scene, the rendered Screen text and state on the singleton managers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void BootReachesTheTitleAndATapReachesTheMainMenu()
    {
        Boot();
        Assert.Equal("Start_R", Player.activeScene);

        Run("press Title");

        Assert.Equal("Main_R", Player.activeScene);
        // Slot 1 of audioList is the effects source, and the title tap must have queued the touch
        // sound there.
        Assert.Contains(SoundManager_R.Instance.touchBGS, SoundManager_R.Instance.audioList[1].oneShots);
        Assert.Contains("buttons: Story, FreePlay, Setting, ReBuild, Album", Screen());
    }

    [Fact]
    public void EachMainMenuButtonOpensItsScene()
    {
        Boot();
        Run("press Title");
        // Each pair is a button label and the scene it should load; the loop reloads Main_R first
        // so every press starts from the menu.
        foreach (string[] pair in new[] { new[] { "Story", "EpisodeSelect_R" }, new[] { "FreePlay", "FreePlay_R" },
            new[] { "Setting", "Setting_R" }, new[] { "ReBuild", "ReBuild_R" }, new[] { "Album", "Album_R" } })
        {
            Run("scene Main_R");
            Run("press " + pair[0]);
            Assert.Equal(pair[1], Player.activeScene);
        }
    }

    [Fact]
    public void BackKeyOnAndroidAsksToQuitAndYesEndsTheGame()
    {
        Boot();
        Run("press Title");
        Run("back");
        // On the default platform back raises no quit prompt; switching to Android below is what
        // makes the second back show it.
        Assert.DoesNotContain("종료하시겠습니까?", Screen());

        Application.platform = RuntimePlatform.Android;
        Run("back");
        Assert.Contains("Context: 종료하시겠습니까?", Screen());
        Assert.False(Player.quit);

        Run("press Yes");
        Assert.True(Player.quit);
    }

    [Fact]
    public void DialogsShowTheirTextsYesRunsTheActionNoAndOkClose()
    {
        Boot();
        int yes = 0;
        DialogUIManager.instance.SetYesNo("Buy", "Sure?", () => yes++);
        Assert.Contains("Title: Buy", Screen());
        Assert.Contains("Context: Sure?", Screen());
        Assert.Contains("buttons: Yes, No", Screen());
        // While a dialog is open, pressing a button it does not list makes Run throw
        // ArgumentException.
        Assert.Throws<System.ArgumentException>(() => Run("press Title"));
        Run("press No");
        Assert.Equal(0, yes);
        Assert.DoesNotContain("Sure?", Screen());
        Assert.Contains("buttons: Title", Screen());

        DialogUIManager.instance.SetYesNo("Buy", "Again?", () => yes++);
        // The second SetYesNo replaces the first, so Yes runs only its action and the count is 10,
        // not 11.
        DialogUIManager.instance.SetYesNo("Buy", "Once?", () => yes += 10);
        Run("press Yes");
        Assert.Equal(10, yes);
        Assert.DoesNotContain("Once?", Screen());

        DialogUIManager.instance.SetError("Error", "Broken");
        DialogUIManager.instance.SetEnter("Notice", "Done");
        Assert.Contains("Context: Broken", Screen());
        Assert.Contains("Context: Done", Screen());
        // Error and Enter dialogs stack, and each OK closes one, so two presses clear both.
        Run("press OK");
        Run("press OK");
        Assert.DoesNotContain("Context:", Screen());
    }

    [Fact]
    public void SoundManagerMadeOnDemandFindsItsTwoSources()
    {
        // Instance is read before Boot, so the manager is made on demand; one Step lets it find
        // both sources without logging an exception.
        SoundManager_R sound = SoundManager_R.Instance;
        Player.Step();

        Assert.Equal(2, sound.audioList.Length);
        Assert.DoesNotContain(Debug.logs, l => l.StartsWith("exception"));
    }
}
