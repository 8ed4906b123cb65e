/*
 * Checks that player data and volumes written through PlayerPrefs come back on a simulated
 * restart, and that a first start gives the defaults. Each test gets its component from Fresh,
 * which resets the engine, builds the component on a new holder and runs one frame. The reloading
 * tests depend on saved values outliving Player.Reset, because the second Fresh call reads what
 * the first instance saved.
 */
using UnityEngine;
using Xunit;

public class PersistenceTests : GameTest
{
    // A new start of the game: the engine afresh, reading what was saved.
    static T Fresh<T>() where T : Component
    {
        Player.Reset();
        GameObject holder = new GameObject(typeof(T).Name);
        // The holder is built inactive so that the new component's Awake waits for the
        // SetActive(true) below, by which time both AudioSources are attached; SoundManager_R's
        // audioList entries 0 and 1 are read later.
        holder.SetActive(false);
        holder.AddComponent<AudioSource>();
        holder.AddComponent<AudioSource>();
        T component = holder.AddComponent<T>();
        holder.SetActive(true);
        // One frame runs so that any work the component defers to its first frame has happened
        // before the asserts.
        Player.Step();
        return component;
    }

    [Fact]
    public void FirstStartGivesTheDefaults()
    {
        PlayerDBManager_R db = Fresh<PlayerDBManager_R>();

        Assert.Equal(1f, db.level);
        Assert.Equal(300, db.gold);
        Assert.Equal(new[] { 24 }, db.purchaseMusicList);
        Assert.Equal(new[] { 0, 2 }, db.purchaseSkinItemList);
        Assert.Empty(db.receivedCouponList);
        Assert.False(db.hardMod || db.ghostMod || db.mirrorMod);
        Assert.True(db.showUI && db.showBG);
        // A playCount of -1 sends story mode's first play into the tutorial; PlayTests sets it to
        // 0 to get past that.
        Assert.Equal(-1, db.playCount);
    }

    [Fact]
    public void PlayerDataSurviveASaveAndAFreshLoad()
    {
        PlayerDBManager_R db = Fresh<PlayerDBManager_R>();
        db.gold = 1234;
        db.level = 3.5f;
        db.purchaseMusicList.Add(7);
        db.receivedCouponList.Add(2);
        db.purchaseSkinItemList.Add(5);
        db.hardMod = true;
        db.mirrorMod = true;
        db.showBG = false;
        db.sync = -1.5f;
        db.playCount = 4;
        db.SavePlayerData();

        PlayerDBManager_R loaded = Fresh<PlayerDBManager_R>();

        Assert.Equal(1234, loaded.gold);
        Assert.Equal(3.5f, loaded.level);
        // Additions are appended to the defaults, so the music list reads 24 then 7 and the skin
        // list 0, 2 then 5.
        Assert.Equal(new[] { 24, 7 }, loaded.purchaseMusicList);
        Assert.Equal(new[] { 2 }, loaded.receivedCouponList);
        Assert.Equal(new[] { 0, 2, 5 }, loaded.purchaseSkinItemList);
        Assert.True(loaded.hardMod && loaded.mirrorMod && loaded.showUI);
        Assert.False(loaded.ghostMod || loaded.showBG);
        Assert.Equal(-1.5f, loaded.sync);
        Assert.Equal(4, loaded.playCount);
    }

    [Fact]
    public void AnUnreadableListEntryKeepsTheEntriesBeforeIt()
    {
        // The saved format ends each entry with a bar. Reading stops at the unparsable "x", so 24
        // is kept and the 9 after it is lost.
        PlayerPrefs.SetString("PlayerData_PurchaseList", "24|x|9|");

        Assert.Equal(new[] { 24 }, Fresh<PlayerDBManager_R>().purchaseMusicList);
    }

    [Fact]
    public void VolumesSurviveASaveAndAFreshLoad()
    {
        SoundManager_R sound = Fresh<SoundManager_R>();
        Assert.Equal(0.5f, sound.bgm);

        sound.all = 0.8f;
        sound.play = 0.1f;
        sound.touch = 0.3f;
        sound.bgm = 0.9f;
        sound.SaveSoundSetting();
        sound = Fresh<SoundManager_R>();

        Assert.Equal(new[] { 0.8f, 0.1f, 0.3f, 0.9f }, new[] { sound.all, sound.play, sound.touch, sound.bgm });
        // Each channel's volume is the master value times its own, compared to four decimal
        // places: channel 0 is all × bgm = 0.8 × 0.9 = 0.72, and channel 1 is all × touch = 0.8 ×
        // 0.3 = 0.24.
        Assert.Equal(0.8f * 0.9f, sound.audioList[0].volume, 4);
        Assert.Equal(0.8f * 0.3f, sound.audioList[1].volume, 4);
    }
}
