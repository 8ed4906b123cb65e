/*
 * Walks the story side of the game: episode selection, reading a story opened from the album, and
 * the music select screen. The tests check scenes, sprite names, screen text and saved player
 * data. Components are reached with FindObjectOfType, and their fields are read or set directly.
 * The loaded databases are sometimes edited mid-test to reach edge cases. "wait" commands advance
 * play time in seconds.
 */
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    [Fact]
    public void EpisodeSelectBrowsesAndOnlyOpensUnlockedEpisodes()
    {
        Boot();
        Run("press Title");
        Run("press Story");
        EpisodeSelectUIManager ui = (EpisodeSelectUIManager)Object.FindObjectOfType(typeof(EpisodeSelectUIManager));
        Assert.Contains("EpisodeName: Departure", Screen());
        Assert.DoesNotContain("Prev", Screen());
        // On the first episode Prev is hidden, while the side preview already shows the second
        // episode's sprite.
        Assert.Equal("episode2", ui.nextAlbum.sprite.name);

        Run("press Next");
        Assert.Contains("RequiredLevel: 3", Screen());
        Assert.Equal("episode1", ui.prevAlbum.sprite.name);
        Assert.Equal("episode3", ui.nextAlbum.sprite.name);
        // Episode 2 lists a required level and Play leaves the selector open, so it is locked
        // here.
        Run("press Play");
        Assert.Equal("EpisodeSelect_R", Player.activeScene);

        for (int i = 0; i < 3; i++)
            Run("press Next");
        Assert.Contains("EpisodeName: Homecoming", Screen());
        Assert.DoesNotContain("Next", Screen());

        // Four Prevs return to episode 1, which opens MusicSelect_R and records episode 1 on the
        // player data.
        for (int i = 0; i < 4; i++)
            Run("press Prev");
        AudioSource music = SoundManager_R.Instance.audioList[0];
        // The main track's time is kept so the test can show it resumes rather than restarts after
        // coming back.
        float mainTime = music.time;
        Run("press Play");
        Assert.Equal("MusicSelect_R", Player.activeScene);
        Assert.Equal(1, PlayerDBManager_R.Instance.episode);
        Run("press Back");
        Assert.Equal("main", music.clip.name);
        Assert.True(music.time >= mainTime);
        Run("press Back");
        Assert.Equal("Main_R", Player.activeScene);

        // With three episodes each edge still offers the way back; with two, neither side shows.
        Run("press Story");
        // The list is edited while the selector stays open; the next Next or Prev press shows the
        // shortened list.
        EpisodeDB_R.instance.EpisodeList.RemoveRange(3, 3);
        Run("press Next");
        Assert.Contains("Prev", Screen());
        Run("press Prev");
        Assert.Contains("Next", Screen());
        EpisodeDB_R.instance.EpisodeList.RemoveAt(2);
        ((EpisodeSelectUIManager)Object.FindObjectOfType(typeof(EpisodeSelectUIManager))).LoadCurrentEpisode();
        Assert.DoesNotContain("Next", Screen());
        Assert.DoesNotContain("Prev", Screen());
    }

    [Fact]
    public void AlbumOpensTheStoryWhichReadsEachBlockAndReturns()
    {
        Boot();
        Run("press Title");
        Run("press Album");
        // From the second album entry Story does nothing; back on the first it opens
        // StoryReader_R.
        Run("press Next");
        Run("press Story");
        Assert.Equal("Album_R", Player.activeScene);
        Run("press Prev");
        Run("press Story");
        Assert.Equal("StoryReader_R", Player.activeScene);

        StoryViewer_R viewer = (StoryViewer_R)Object.FindObjectOfType(typeof(StoryViewer_R));
        Assert.Equal("background0", viewer.bg.sprite.name);
        Assert.Equal("stand0", viewer.standingPos[0].sprite.name);
        Assert.Contains("Name: 앨리스", Screen());
        // The line starts typed out only to "T" and Next stays hidden until Screen completes it.
        Assert.Contains("Content: T", Screen());
        Assert.DoesNotContain("Next", Screen());

        Run("press Screen");
        Assert.Contains("Content: The first train leaves at dawn.", Screen());
        Run("press Next");
        Run("press Screen");
        Run("press Next");
        // This line has no speaker, so the Name field is gone.
        Assert.DoesNotContain("Name:", Screen());
        Run("press Screen");
        Run("press Next");
        // Moving to the next block fires the fade trigger, and the new background and standing
        // sprites are checked after 2.1 seconds.
        Assert.Contains("fade", viewer.ani.triggers);
        Run("wait 2.1");
        Assert.Equal("background1", viewer.bg.sprite.name);
        Assert.Equal("stand3", viewer.standingPos[1].sprite.name);
        Assert.Contains("Name: 벨라", Screen());
        // Twelve seconds lets the line finish typing without a Screen press.
        Run("wait 12");
        Assert.Contains("Content: Then let us go together.", Screen());

        Run("press Next");
        Assert.Equal("Album_R", Player.activeScene);
        // Finishing the last block returns to the album and saves progress under
        // PlayerData_Episode.
        Assert.True(PlayerPrefs.HasKey("PlayerData_Episode"));

        // Two blank lines inside a block are both dropped, so the line after them is still read.
        Run("press Story");
        viewer = (StoryViewer_R)Object.FindObjectOfType(typeof(StoryViewer_R));
        // One block is set by hand: speaker, a line, two blank lines, a last line; totalCnt is
        // reset to -1 before reloading.
        viewer.sortStr = new[] { "앨리스\nOne.\n\n\nTwo." };
        viewer.totalCnt = -1;
        viewer.NextPersonContent();
        Run("press Screen");
        Run("press Next");
        Run("press Screen");
        Assert.Contains("Content: Two.", Screen());
    }

    [Fact]
    public void MusicSelectShowsSongsRecordsSpeedAndModes()
    {
        Boot();
        Run("press Title");
        // A saved result for song ID 2 gives Paper Boats something to show on Hard later.
        MusicDB_R.instance.FindMusicWithID(2).SaveResult(1, 912345, 92.5f, true);
        Run("press Story");
        Run("press Play");
        SoundManager_R sound = SoundManager_R.Instance;
        Assert.Contains("SongName: First Light", Screen());
        Assert.Equal("song1", sound.audioList[0].clip.name);
        // Preview playback starts 4 seconds in, compared to one decimal place.
        Assert.Equal(4f, sound.audioList[0].time, 1);
        Assert.DoesNotContain("Score:", Screen());

        // Two NextSongs come back to First Light, so the list cycles over two songs.
        Run("press NextSong");
        Run("press NextSong");
        Assert.Contains("SongName: First Light", Screen());
        Run("press PrevSong");
        Assert.Contains("SongName: Paper Boats", Screen());
        Assert.Equal("song2", sound.audioList[0].clip.name);
        Run("press Hard");
        MusicSelectUIManager_R ui = (MusicSelectUIManager_R)Object.FindObjectOfType(typeof(MusicSelectUIManager_R));
        // Score is zero-padded to seven digits and the judge rate has two decimals.
        Assert.Contains("Score: 0912345", Screen());
        Assert.Contains("Judge: 92.50%", Screen());
        Assert.Equal("rankS", ui.rank.sprite.name);
        Assert.True(ui.fullcombo.gameObject.activeSelf);
        Run("press Basic");
        // Basic has no saved record, so the rank image is disabled.
        Assert.False(ui.rank.enabled);

        Run("press Ready");
        // Twelve SpeedUps stop at 9.5, where the next-speed arrow hides; one SpeedDown steps back
        // by 0.5.
        for (int i = 0; i < 12; i++)
            Run("press SpeedUp");
        Assert.Contains("Speed: 9.5", Screen());
        Assert.False(ui.nextSpeed.activeSelf);
        Run("press SpeedDown");
        Assert.Contains("Speed: 9.0", Screen());
        Assert.True(ui.nextSpeed.activeSelf);

        // PrevMode from the starting mode reaches BG, which starts ON.
        Run("press PrevMode");
        Assert.Contains("Mode: BG", Screen());
        Assert.Contains("ModeState: ON", Screen());
        Run("press ToggleMode");
        Assert.Contains("ModeState: OFF", Screen());
        Run("press NextMode");
        Run("press ToggleMode");
        // The mode after BG is the one that sets hardMod when toggled.
        Assert.True(PlayerDBManager_R.Instance.hardMod);

        Run("press Play");
        Assert.Equal("InGame_R", Player.activeScene);
        Assert.Equal(0, PlayerDBManager_R.Instance.howJoinInGame);
        // The five mode flags are saved as True/False values joined by '|'.
        Assert.Equal("True|False|False|True|False", PlayerPrefs.GetString("PlayerData_ModSet"));
        // Going back to MusicSelect_R checks that its Setting button opens Setting_R.
        Run("scene MusicSelect_R");
        Run("press Setting");
        Assert.Equal("Setting_R", Player.activeScene);
    }
}
