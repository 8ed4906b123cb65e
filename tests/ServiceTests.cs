/*
 * Exercises the in-app store, the reward and interstitial ads, the Android expansion-file wait and
 * the file chooser. The tests either press buttons or call the store's ProcessPurchase directly,
 * and then read the screen text, the debug log and PlayerPrefs. OpenShop reaches the purchase
 * panel by way of free play.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceTests : GameTest
{
    static void OpenShop()
    {
        Boot();
        Run("press Title");
        Run("press FreePlay");
        Run("press Purchase");
    }

    [Fact]
    public void PurchasesAreAnsweredUnpaidUntilTheStoreCompletesThem()
    {
        OpenShop();
        Assert.Contains("RemoveAds", Screen());
        Run("press Coin100");
        // A purchase started from the button fails with the stub store, so gold stays at the
        // starting 300.
        Assert.Contains(Debug.logs, l => l.StartsWith("OnPurchaseFailed: FAIL. Product: '100coin'"));
        Assert.Contains("UserGold: 300", Screen());

        PurchaseDialogUIManager_R store = DialogUIManager.instance.adPurchase;
        // Calling ProcessPurchase directly acts as the store completing a sale: the 600-coin pack
        // raises gold to 900 and saves it.
        store.ProcessPurchase(new PurchaseEventArgs(new Product("600coin", ProductType.Consumable)));
        Assert.Contains("UserGold: 900", Screen());
        Assert.Equal(900, PlayerPrefs.GetInt("PlayerData_Gold"));

        // Removing ads saves the flag and swaps the RemoveAds offer for Coin2500.
        store.ProcessPurchase(new PurchaseEventArgs(new Product("adremove", ProductType.NonConsumable)));
        Assert.Equal("True", PlayerPrefs.GetString("PlayerData_IsAD"));
        Assert.DoesNotContain("RemoveAds", Screen());
        Assert.Contains("Coin2500", Screen());
    }

    [Fact]
    public void RestoreIsOnlyForApplePlatforms()
    {
        OpenShop();
        Run("press Restore");
        Assert.Contains(Debug.logs, l => l.StartsWith("RestorePurchases FAIL. Not supported on this platform"));

        // Only the platform changes here; on iPhone the same button gets past the platform check.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Run("press Restore");
        Assert.Contains(Debug.logs, l => l.StartsWith("RestorePurchases continuing"));
    }

    [Fact]
    public void EachRewardVideoPaysTenGoldOnce()
    {
        OpenShop();
        Run("press ViewAD");
        Assert.Contains("UserGold: 310", Screen());
        Assert.Equal(310, PlayerPrefs.GetInt("PlayerData_Gold"));
        // Each view pays again, 10 gold at a time.
        Run("press ViewAD");
        Assert.Contains("UserGold: 320", Screen());

        // The first scene loaded again brings a second ad manager, and a view still pays once.
        Run("press Close");
        Run("scene Boot");
        Run("press Title");
        Run("press FreePlay");
        Run("press Purchase");
        Run("press ViewAD");
        Assert.Contains("UserGold: 330", Screen());
    }

    [Fact]
    public void TheInterstitialShowsOnEveryThirdResultVisitUnlessAdsAreRemoved()
    {
        Boot();
        Run("press Title");
        PlayerDBManager_R.Instance.playingMusic = 1;
        // No play happened, so the result screen is given a song to show and the story route.
        PlayerDBManager_R.Instance.howJoinInGame = 0;
        int Shown() { return Debug.logs.Count(l => l == "HandleInterstitialOpened event received"); }

        // Each visit and each Next raise adCnt, so the visits land on 1, 3, 5, 7, 9, ...
        int[] shownAfterVisit = { 0, 1, 1, 1, 2 };
        // adCnt lands on 3 at the second visit and on 9 at the fifth, the only multiples of three
        // in the run, which gives 0, 1, 1, 1, 2.
        foreach (int shown in shownAfterVisit)
        {
            Run("scene Result_R");
            Assert.Equal(shown, Shown());
            Run("press Next");
        }

        // With ads removed, three more visits show no interstitial, and the count stays at 2.
        PlayerDBManager_R.Instance.isAD = true;
        for (int i = 0; i < 3; i++)
        {
            Run("scene Result_R");
            Run("press Next");
        }
        Assert.Equal(2, Shown());
    }

    [Fact]
    public void OnAndroidTheFirstSceneWaitsForTheExpansionFile()
    {
        Application.platform = RuntimePlatform.Android;
        Boot();
        Run("wait 2");
        // Two seconds pass without the expansion file, and the first scene still waits.
        Assert.Equal("Boot", Player.activeScene);

        File.WriteAllText(Path.Combine(dataPath, "main.obb"), "expansion");
        // With main.obb in the data folder, the next check moves on to Start_R within 0.6 s.
        Run("wait 0.6");
        Assert.Equal("Start_R", Player.activeScene);
    }

    [Fact]
    public void FileChooserBrowsesFoldersAndStoresTheChosenFile()
    {
        string top = Path.Combine(dataPath, "music");
        Directory.CreateDirectory(Path.Combine(top, "charts"));
        File.WriteAllText(Path.Combine(top, "song.ogg"), "");
        File.WriteAllText(Path.Combine(top, "charts", "chart.xml"), "");
        string here = Directory.GetCurrentDirectory();
        // The chooser starts in the current directory. That setting is process-wide, so the
        // finally block puts it back.
        Directory.SetCurrentDirectory(top);
        try
        {
            Boot();
            Run("scene FileChooser");
            // Folders are listed before files. Carriage returns are stripped so that the check
            // holds whatever the platform's line ending.
            Assert.Contains("File: charts\n  File: song.ogg", Screen().Replace("\r", ""), System.StringComparison.Ordinal);

            // The first File press enters the charts folder, which lists only its own file; the
            // second press picks chart.xml.
            Run("press File");
            Assert.Contains("File: chart.xml", Screen());
            Assert.DoesNotContain("song.ogg", Screen());
            Run("press File");
            Assert.Contains("FileLabel: chart.xml", Screen());
            Run("press Confirm");
            Assert.EndsWith("charts/chart.xml", FileChooser.dataPath);
            // Confirm stores the choice in FileChooser.dataPath and closes the chooser.
            Assert.DoesNotContain("Confirm", Screen());

            Run("scene FileChooser");
            // isMusic is static and outlives this scene, so it is set back at the end. While it is
            // on, a confirmed choice goes to musicPath instead.
            FileChooser.isMusic = true;
            Run("press File 2");
            Run("press Confirm");
            Assert.EndsWith("music/song.ogg", FileChooser.musicPath);
            FileChooser.isMusic = false;

            Run("scene FileChooser");
            Run("press Close");
            Assert.DoesNotContain("Close", Screen());
        }
        finally
        {
            Directory.SetCurrentDirectory(here);
        }
    }
}
