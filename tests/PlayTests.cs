/*
 * Plays charts through typed commands and checks judging, scoring, the play modes, pausing, the
 * tutorial and the result screen. PlayFirstSong takes the title through story mode's first song
 * into the play scene. Due turns a chart position into song time, and Until steps frames up to
 * that time so that the next tap, hold or swipe lands there. As used here, tap takes one or more x
 * y pairs, hold takes x y and a length in seconds, and swipe takes a start point and an end point.
 * Every check reads the play manager through InGameManager_R.instance.
 */
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    static InGameManager_R Game { get { return InGameManager_R.instance; } }

    // From the title through story mode's first song to the play screen, past the tutorial.
    static void PlayFirstSong(string level)
    {
        Boot();
        Run("press Title");
        // Without this, the default of -1 routes the first story play through the tutorial, as the
        // first-launch test below shows.
        PlayerDBManager_R.Instance.playCount = 0;
        Run("press Story");
        Run("press Play");
        Run("press " + level);
        Run("press Ready");
        Run("press Play");
        Assert.Equal("InGame_R", Player.activeScene);
    }

    // The song time at which a note of the chart is due.
    static float Due(int joint, float beat) { return Game.BeatToTime(joint * 32 + beat - Game.syncBeat); }

    // Lets frames pass until the next frame's clock reaches the given song time.
    static void Until(float seconds)
    {
        // Frames are stepped while the current time plus one frame is still short of the target.
        // The 1e-4 s slack keeps float rounding from costing an extra frame.
        while (Game.time + Time.deltaTime < seconds - 1e-4f)
            Player.Step();
    }

    [Fact]
    public void TapsAreJudgedByTimingAndScored()
    {
        PlayFirstSong("Basic");
        Until(Due(1, 0));
        // A tap exactly on time scores 1000 and starts the combo at 1.
        Run("tap 467 30");
        Assert.Equal(1000, Game.score);
        Assert.Equal("1", Game.uiComboCount.text);

        Until(Due(1, 16) + 0.08f);
        Run("tap 494 1050");
        Until(Due(2, 0) + 0.12f);
        Run("tap 1453 1050");
        // The on-time tap, the tap 0.08 s late and the tap 0.12 s late each put one count in a
        // different one of the last three judgement slots, while slot 0 stays at zero. Together
        // the two late taps add 1000 to the score.
        Assert.Equal(new[] { 0, 1, 1, 1 }, Game.judgements);
        Assert.Equal(2000, Game.score);
        Assert.Equal("3", Game.uiComboCount.text);

        Until(Due(2, 16) + 0.2f);
        // A tap 0.2 s late is counted in judgements[0] and resets the combo to 0.
        Run("tap 1426 30");
        Assert.Equal(1, Game.judgements[0]);
        Assert.Equal(0, Game.combo);
        Assert.Equal("20.0%", Game.uiJudgePercent.text);
    }

    [Fact]
    public void EveryNoteKindPlayedByHandGivesAFullCombo()
    {
        PlayFirstSong("Hard");
        Until(Due(1, 0)); Run("tap 467 30");
        Until(Due(1, 16)); Run("tap 494 1050");
        Until(Due(2, 0)); Run("tap 1453 1050");
        Until(Due(2, 16)); Run("tap 1426 30");
        Until(Due(3, 0)); Run("hold 442 30 2.1");
        // Some holds and swipes start a few hundredths of a second early. The full combo asserted
        // below shows they are still judged within their windows.
        Until(Due(4, 16) - 0.05f); Run("hold 442 30 1.2");
        Until(Due(5, 16) - 0.04f); Run("swipe 700 540 1000 540");
        Until(Due(6, 0) - 0.04f); Run("swipe 1000 540 700 540");
        Until(Due(6, 16) - 0.04f); Run("swipe 700 400 900 600");
        Until(Due(7, 0)); Run("tap 482 1050");
        Until(Due(7, 16)); Run("hold 1428 1050 1.1");
        Until(Due(8, 16) - 0.05f); Run("hold 1426 30 1.2");
        // Two touches in one tap command meet the two notes due on the same beat.
        Until(Due(9, 16)); Run("tap 492 30 1428 1050");

        Assert.Equal(0, Game.judgements[0]);
        Assert.True(PlayerDBManager_R.Instance.fullCombo);
        Assert.True(Game.uiFullComboEffect.activeSelf);
    }

    [Fact]
    public void ModesChangeWindowsFadingSidesComboAndBackground()
    {
        PlayFirstSong("Basic");
        // judgeSquare is static, so it is read directly; it narrows from 0.0499 to 0.0166 once
        // hard mode is on.
        Assert.Equal(0.0499f, NoteJudgement.judgeSquare);
        Assert.True(Game.uiComboAnimator.gameObject.activeSelf);
        Assert.Equal(Game.musicData.AlbumArt, Game.uiSongBackground.sprite);

        PlayerDBManager_R db = PlayerDBManager_R.Instance;
        db.hardMod = db.ghostMod = db.mirrorMod = true;
        db.showUI = db.showBG = false;
        Run("press Pause");
        // The new mode flags only take effect once the scene restarts, which is why Pause and
        // Restart follow.
        Run("press Restart");

        Assert.Equal(0.0166f, NoteJudgement.judgeSquare);
        Assert.False(Game.uiComboAnimator.gameObject.activeSelf);
        Assert.Null(Game.uiSongBackground.sprite);
        Until(Due(1, 0) - 0.02f);
        INoteObject first = Game.noteObjectList[0];
        Assert.Equal(10f, first.line);
        Assert.Equal(2, first.side);
        // With ghost mode on, the note has almost faded out (tint alpha below 0.1) 0.02 s before
        // it is due.
        Assert.True(first.GetComponent<MeshRenderer>().material.GetColor("_TintColor").a < 0.1f);
    }

    [Fact]
    public void PauseResumeRestartAndLeave()
    {
        PlayFirstSong("Basic");
        Until(1f);
        Run("press Pause");
        float paused = Game.time;
        Assert.Contains("Paused: PAUSED", Screen());
        Assert.False(SoundManager_R.Instance.audioList[0].isPlaying);
        Run("wait 1");
        // While paused, the song clock and the music both stay stopped, even as a further second
        // passes.
        Assert.Equal(paused, Game.time);

        Run("press Resume");
        // Resume first runs a three-second countdown, and only then does the music start again.
        Assert.Contains("Countdown: 3", Screen());
        Run("wait 3");
        Assert.True(SoundManager_R.Instance.audioList[0].isPlaying);
        Assert.True(Game.time > paused);

        Run("press Pause");
        Run("press Restart");
        Assert.Equal("InGame_R", Player.activeScene);
        // A restart puts the clock back into the lead-in, where time is negative.
        Assert.True(Game.time < 0);

        Run("press Pause");
        Run("press Leave");
        Assert.Equal("MusicSelect_R", Player.activeScene);

        // A howJoinInGame of 1 marks a play entered from free play, so Leave returns there. The
        // story route goes back to MusicSelect_R instead.
        PlayerDBManager_R.Instance.howJoinInGame = 1;
        Run("scene InGame_R");
        Run("press Pause");
        Run("press Leave");
        Assert.Equal("FreePlay_R", Player.activeScene);
    }

    [Fact]
    public void FirstLaunchPlaysTheTutorialWhoseCardsPauseItAndSkipPlaysTheChosenSong()
    {
        Boot();
        Run("press Title");
        Run("press Story");
        Run("press Play");
        Run("press Ready");
        Run("press Play");
        // A music ID of -1 is the tutorial chart, which a first launch plays instead of the chosen
        // song.
        Assert.Equal(-1, Game.musicData.ID);
        Until(-1f);
        Run("wait 0.1");
        Assert.Contains("TutorialTitle: 어서오세요!", Screen());
        float shown = Game.time;
        Run("wait 1");
        // While a tutorial card is showing, the song clock does not move.
        Assert.Equal(shown, Game.time);

        Run("press OK");
        Until(1.4f);
        Run("wait 0.1");
        Assert.Contains("TutorialTitle: 일반 노트", Screen());

        Run("press Skip");
        // Skip replaces the tutorial with the song that was chosen, ID 1, and turns tutorial mode
        // off.
        Assert.Equal(1, Game.musicData.ID);
        Assert.False(Game.tutorialMode);
    }

    [Fact]
    public void ResultGrantsOncePerPlayStoresTheRecordUnlocksAndShares()
    {
        PlayFirstSong("Basic");
        PlayerDBManager_R.Instance.level = 2.5f;
        Game.autoMode = true;
        // Auto mode hits every note, and 30 seconds is enough to finish the chart and reach
        // Result_R.
        Run("wait 30");

        Assert.Equal("Result_R", Player.activeScene);
        string screen = Screen();
        Assert.Contains("Score: 0010000", screen);
        Assert.Contains("Judge: 100.0%", screen);
        Assert.Contains("Square: 10", screen);
        Assert.Contains("FullComboText: FULL COMBO", screen);
        Assert.Contains("HighScoreText: NEW RECORD", screen);
        Assert.Contains("Context: 에피소드 2의 잠금이 해제 되었습니다.", screen);
        PlayerDBManager_R db = PlayerDBManager_R.Instance;
        Assert.InRange(db.gold, 325, 330);
        // The 2.5 set above grows by at least one point here.
        Assert.InRange(db.level, 3.5f, 3.9f);
        Assert.Equal(2, db.lockEpisode);
        // The gold is already saved when the result screen shows.
        Assert.Equal(db.gold, PlayerPrefs.GetInt("PlayerData_Gold"));

        Run("press OK");
        Run("press Share");
        Assert.Contains(Debug.logs, l => l.StartsWith("share: First Light Basic") && l.Contains(".png"));
        byte[] png = System.IO.File.ReadAllBytes(System.IO.Directory.GetFiles(dataPath, "*.png")[0]);
        // The first four bytes are the PNG signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);

        int gold = db.gold;
        Run("scene Result_R");
        // Loading the result again without a new play grants nothing, because the grant is tied to
        // a finished play.
        Assert.Contains("AddGold: +0", Screen());
        Assert.Equal(gold, db.gold);

        Run("press Next");
        Assert.Equal("MusicSelect_R", Player.activeScene);
        Assert.Contains("Score: 0010000", Screen());
        // Music select shows the same record with two decimals, where the result screen showed
        // one.
        Assert.Contains("Judge: 100.00%", Screen());

        // A play that reaches the cap of 20 with less than a point of gain still unlocks.
        db.level = 19.5f;
        db.lockEpisode = 4;
        // Marking a play as finished by hand lets this visit to the result screen grant again.
        InGameManager_R.playFinished = true;
        Run("scene Result_R");
        Assert.Equal(20f, db.level);
        Assert.Equal(5, db.lockEpisode);
    }

    [Fact]
    public void ALongNoteMadeFromItsEndsIsAsLongAsTheBeatsBetweenThem()
    {
        Assert.Equal(40f, new LongNote(0, 1, 2, 0, 8).size);
    }
}
