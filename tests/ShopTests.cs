/*
 * Runs the free-play song shop, the skin shop and the settings screen through typed commands,
 * starting from the default 300 gold. The screen text lists buttons by name, and "press Name N"
 * picks the Nth button with that name. The tests follow gold, the lists saved in PlayerPrefs and
 * what the UI shows after each purchase, equip, slider move or coupon.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void FreePlayBuysSongsAndOpensThePlayReadyPanels()
    {
        Boot();
        Run("press Title");
        Run("press FreePlay");
        // At the start one song slot is owned and two are locked.
        Assert.Contains("buttons: Purchase, Back, Slot, Lock, Lock 2", Screen());
        FreePlayUIManager ui = FreePlayUIManager.instance;
        // Three songs fill two columns of the two-row list.
        Assert.Equal((ui.slotSize.x + ui.marginVector2.x) * 2 + ui.marginVector2.x, ui.scollList.GetComponent<RectTransform>().sizeDelta.x);

        Run("press Lock");
        Assert.Contains("Context: Blue Hour의 잠금을 해제 하시겠습니까?", Screen());
        // Unlocking Blue Hour costs 200, which leaves 100, and appends 25 to the saved list.
        Run("press Yes");
        Assert.Contains("UserGold: 100", Screen());
        Assert.Contains("Context: Blue Hour의 잠금이 해제 되었습니다.", Screen());
        Assert.Equal("24|25|", PlayerPrefs.GetString("PlayerData_PurchaseList"));
        Run("press OK");
        Assert.Contains("buttons: Purchase, Back, Slot, Slot 2, Lock", Screen());
        Run("press Lock");
        Run("press Yes");
        // The second locked song costs more than the 100 left, so gold and the lock both stay.
        Assert.Contains("Context: 골드가 부족합니다.", Screen());
        Assert.Contains("UserGold: 100", Screen());
        Run("press OK");
        Assert.Contains("Lock", Screen());

        Run("press Slot 2");
        // Choosing a slot previews its song on channel 0; closing the panels puts "main" back.
        Assert.Equal("song25", SoundManager_R.Instance.audioList[0].clip.name);
        Assert.Contains("HardLevel: 7", Screen());
        Run("press SpeedDown");
        Assert.Contains("Speed: 3.0", Screen());
        Run("press Next");
        Run("press GHOST");
        Assert.Contains("ModeTitle: Ghost Mode", Screen());
        Assert.True(PlayerDBManager_R.Instance.ghostMod);
        // Ghost's toggle at index 1 shows ON while index 0 stays OFF.
        Assert.Equal("ON", ui.modeActiveText[1].text);
        Assert.Equal("OFF", ui.modeActiveText[0].text);
        Run("press HARD");
        Assert.Contains("ModeTitle: Hard Mode", Screen());
        // The mode panel is the second Close on screen, and it is shut before the song panel.
        Run("press Close 2");
        Run("press Close");
        Assert.Equal("main", SoundManager_R.Instance.audioList[0].clip.name);

        Run("press Slot");
        Run("press Next");
        Run("press Play");
        Assert.Equal("InGame_R", Player.activeScene);
        // Entering from free play sets the route to 1 and the song to the chosen slot's 24.
        Assert.Equal(1, PlayerDBManager_R.Instance.howJoinInGame);
        Assert.Equal(24, PlayerDBManager_R.Instance.playingMusic);
        Run("scene FreePlay_R");
        Run("press Back");
        Assert.Equal("Main_R", Player.activeScene);
    }

    [Fact]
    public void SkinShopBuysAndEquipsSkins()
    {
        Boot();
        Run("press Title");
        Run("press ReBuild");
        string[] labels = { "EQUIPED", "Buy", "EQUIPED", "Buy" };
        // The default skins 0 and 2 are owned, so the first and third slots show EQUIPED.
        Assert.Equal(labels, Labels());

        // Buying the fourth skin costs 200, which leaves 100, and its label turns to EQUIP.
        Run("press Action 4");
        Run("press Yes");
        Assert.Equal(new[] { "EQUIPED", "Buy", "EQUIPED", "EQUIP" }, Labels());
        Assert.Contains("UserGold: 100", Screen());
        Run("press OK");
        Run("press Action 2");
        Run("press Yes");
        // The second skin costs more than the 100 left, so it stays Buy.
        Assert.Contains("Context: 골드가 부족합니다.", Screen());
        Assert.Equal("Buy", Labels()[1]);
        Run("press OK");

        Run("press Action 4");
        Assert.Equal(new[] { "EQUIPED", "Buy", "EQUIP", "EQUIPED" }, Labels());
        // Equipping the fourth skin unequips the third. The saved value is 3, the slot counted
        // from zero.
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerData_WearEffect"));
        Run("press Back");
        Run("press ReBuild");
        // Leaving and coming back shows the same labels, since they are rebuilt from the saved
        // data.
        Assert.Equal(new[] { "EQUIPED", "Buy", "EQUIP", "EQUIPED" }, Labels());
    }

    // The slots' action labels, in the order the screen shows them.
    static string[] Labels()
    {
        // Substring(9) drops the nine characters of the "  Label: " prefix.
        return Screen().Split('\n').Where(l => l.StartsWith("  Label: ")).Select(l => l.Substring(9)).ToArray();
    }
}

public class SettingTests : GameTest
{
    [Fact]
    public void SyncStepsWithinItsBoundsAndItsPanelRunsTheTestBeat()
    {
        Boot();
        Run("press Title");
        Run("press Setting");
        SoundManager_R sound = SoundManager_R.Instance;
        Run("press SyncTab");
        Run("press SyncUp");
        // Sync moves in steps of 0.1, down as well as up.
        Assert.Contains("Sync: 0.1", Screen());
        Run("press SyncDown");
        Run("press SyncDown");
        Assert.Contains("Sync: -0.1", Screen());
        PlayerDBManager_R.Instance.sync = 9.95f;
        Run("press SyncUp");
        // From 9.95 one step is capped at 10.0, and at that bound the SyncUp button is hidden.
        Assert.Contains("Sync: 10.0", Screen());
        Assert.DoesNotContain("SyncUp", Screen());

        SettingUIManager ui = (SettingUIManager)Object.FindObjectOfType(typeof(SettingUIManager));
        float y = ui.syncNote.transform.localPosition.y;
        int clicks = AudioCenter.played.Count;
        Run("wait 4");
        Assert.NotEqual(y, ui.syncNote.transform.localPosition.y);
        Assert.Equal(2, AudioCenter.played.Count - clicks);
        // Over 4 seconds on the sync tab, the test note moves and two clicks play while the music
        // channel sits at 0.
        Assert.Equal(0f, sound.audioList[0].volume);

        Run("press SoundTab");
        Run("wait 1");
        // Back on the sound tab, after a second the music returns to all × bgm = 0.5 × 0.5 = 0.25.
        Assert.Equal(0.25f, sound.audioList[0].volume, 3);
    }

    [Fact]
    public void SlidersSetTheVolumesSavedOnLeaving()
    {
        Boot();
        Run("press Title");
        Run("press Setting");
        Run("slide BGM 0.2");
        Run("slide All 1");
        // The slider changes the volume at once: all × bgm = 1 × 0.2.
        Assert.Equal(0.2f, SoundManager_R.Instance.audioList[0].volume, 3);
        Assert.Equal("0.5|0.5|0.5|0.5", PlayerPrefs.GetString("PlayerData_SoundVol"));
        Run("press Back");
        // Volumes are saved only on leaving, in the order all, play, touch, bgm.
        Assert.Equal("1|0.5|0.5|0.2", PlayerPrefs.GetString("PlayerData_SoundVol"));
        Run("press Setting");
        Run("press ReBuild");
        Assert.Equal("ReBuild_R", Player.activeScene);
    }

    [Fact]
    public void EachCouponPaysOnceAndUnknownCodesAreRefused()
    {
        Boot();
        Run("press Title");
        Run("press Setting");
        Run("press CouponTab");
        PlayerDBManager_R db = PlayerDBManager_R.Instance;
        foreach (string code in new[] { "GOLD100", "NEONNOTE", "BLUEHOUR", "LEVELUP" })
        {
            Run("type " + code);
            Run("press Check");
            Run("press OK");
        }
        // The four coupons leave 400 gold, level 2.50, skin 1 and song 25, and their numbers 1 to
        // 4 are saved as used.
        Assert.Contains("UserGold: 400", Screen());
        Assert.Contains("UserLevel: 2.50", Screen());
        Assert.True(db.FindPurchaseSkin(1) && db.FindPurchaseMusic(25));
        Assert.Equal("1|2|3|4|", PlayerPrefs.GetString("PlayerData_CouponList"));

        // The field still holds the last code, so checking again reports it as already used.
        Run("press Check");
        Assert.Contains("Context: 이미 사용한 쿠폰 입니다.", Screen());
        Run("press OK");
        Run("type NOPE");
        Run("press Check");
        Assert.Contains("Context: 유효하지 않는 쿠폰입니다.", Screen());
        // A refused code changes nothing, and the level stays at 2.50.
        Assert.Contains("UserLevel: 2.50", Screen());
        Run("press OK");

        Run("press AboutTab");
        Assert.Contains("About: A rhythm game", Screen());
    }
}
