/*
 * Builds the four story-mode scenes and supplies the mode texts that free play also uses. Every
 * scene first puts the episode list from Data on an EpisodeDB object, then creates its manager and
 * binds the manager's fields to objects on the canvas. Episode select and the album share the
 * Episodes builder and differ in one button only. ModeTexts returns five index-aligned arrays, so
 * position i describes the same mode in each.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    // Story mode: episode select, album, story reader and music select.
    public static partial class Scenes
    {
        /// <summary>
        /// All four scenes call this first, so the episode list is on its own root object before
        /// any manager is added. The list is assigned after AddComponent, so in Unity EpisodeDB_R's
        /// Awake runs before it is set.
        /// </summary>
        static void EpisodeDB() { Root("EpisodeDB").AddComponent<EpisodeDB_R>().EpisodeList = Data.Episodes(); }

        /// <summary>
        /// Returns the manager so each caller can wire the one button that differs between episode
        /// select and the album; UserTexts runs last, after every field has been set.
        /// </summary>
        static EpisodeSelectUIManager Episodes(GameObject canvas)
        {
            EpisodeSelectUIManager ui = Root("UIManager").AddComponent<EpisodeSelectUIManager>();
            ui.episodeName = Label("EpisodeName", canvas);
            ui.episodeNumber = Label("EpisodeNumber", canvas);
            ui.locked = Obj("Locked", canvas);
            ui.reqLevel = Label("RequiredLevel", ui.locked);
            ui.played = Picture("PlayIcon", canvas);
            ui.playSprite = Blank("play");
            ui.lockSprite = Blank("lock");
            ui.prevAlbum = Picture("PrevAlbum", canvas);
            ui.currentAlbum = Picture("Album", canvas);
            ui.nextAlbum = Picture("NextAlbum", canvas);
            // Each array pairs the pressable button object with a separate mark object. The -1 and
            // 1 arguments let one handler step in both directions.
            ui.prevBtn = new[] { Press("Prev", canvas, () => ui.OnChangeEpisode(-1)).gameObject, Obj("PrevMark", canvas) };
            ui.nextBtn = new[] { Press("Next", canvas, () => ui.OnChangeEpisode(1)).gameObject, Obj("NextMark", canvas) };
            Press("Back", canvas, ui.OnBack);
            UserTexts(canvas);
            return ui;
        }

        static void EpisodeSelectScene()
        {
            EpisodeDB();
            GameObject canvas = Root("Canvas");
            EpisodeSelectUIManager ui = Episodes(canvas);
            // Play is wired to OnPlayEpisode here, where AlbumScene wires a Story button to
            // OnPlayStory on the same manager type.
            Press("Play", canvas, ui.OnPlayEpisode);
        }

        static void AlbumScene()
        {
            EpisodeDB();
            GameObject canvas = Root("Canvas");
            EpisodeSelectUIManager ui = Episodes(canvas);
            Press("Story", canvas, ui.OnPlayStory);
        }

        static void StoryReaderScene()
        {
            EpisodeDB();
            GameObject canvas = Root("Canvas");
            StoryViewer_R viewer = Root("StoryViewer").AddComponent<StoryViewer_R>();
            viewer.bg = Picture("Background", canvas);
            viewer.bgSprite = Blanks("background", 3);
            // Index 0 is the left stand position and index 1 the right.
            viewer.standingPos = new[] { Picture("StandLeft", canvas), Picture("StandRight", canvas) };
            viewer.standSprite = Blanks("stand", 13);
            viewer.names = Label("Name", canvas);
            viewer.content = Label("Content", canvas);
            // A new Animator is added to the Fade object rather than an existing one being looked
            // up.
            viewer.ani = Obj("Fade", canvas).AddComponent<Animator>();
            // A press anywhere on the Screen object calls OnFastRead, while Next keeps its own
            // object in viewer.next and Skip leaves through OnBack.
            Press("Screen", canvas, viewer.OnFastRead);
            viewer.next = Press("Next", canvas, viewer.OnNext).gameObject;
            Press("Skip", canvas, viewer.OnBack);
        }

        /// <summary>
        /// Unlike free play, this screen shows the previous, current and next song and episode
        /// together, and its play-ready panel has a single mode toggle stepped by PrevMode and
        /// NextMode instead of five mode buttons.
        /// </summary>
        static void MusicSelectScene()
        {
            EpisodeDB();
            GameObject canvas = BarCanvas();
            MusicSelectUIManager_R ui = Root("UIManager").AddComponent<MusicSelectUIManager_R>();
            ui.episodeName = Label("EpisodeName", canvas);
            ui.episodeNumber = Label("EpisodeNumber", canvas);
            ui.prevAlbum = Picture("PrevEpisodeAlbum", canvas);
            ui.currentAlbum = Picture("EpisodeAlbum", canvas);
            ui.nextAlbum = Picture("NextEpisodeAlbum", canvas);
            ui.AlbumArt = Picture("AlbumArt", canvas);
            ui.backgroundAlbumArt = Picture("Background", canvas);
            ui.prevMusicName = Label("PrevSongName", canvas);
            ui.prevComposer = Label("PrevComposer", canvas);
            ui.currentMusicName = Label("SongName", canvas);
            ui.currentComposer = Label("Composer", canvas);
            ui.currentBpm = Label("Bpm", canvas);
            ui.nextMusicName = Label("NextSongName", canvas);
            ui.nextComposer = Label("NextComposer", canvas);
            // Each array holds only the button here, where the episode screens also include a mark
            // object.
            ui.prevBtn = new[] { Press("PrevSong", canvas, () => ui.OnChangeMusic(-1)).gameObject };
            ui.nextBtn = new[] { Press("NextSong", canvas, () => ui.OnChangeMusic(1)).gameObject };
            ui.levelBtnList = LevelButtons(canvas, ui.OnChangeLevel, out ui.levelTxtList, out ui.levelTxt2List);
            ui.levelSprite = Blanks("level", 4);
            ui.scoreText = Label("Score", canvas);
            ui.judgeText = Label("Judge", canvas);
            // This label gets the fixed text JUDGE, unlike the Judge label above it.
            ui.judgeText2 = Label("JudgeLabel", canvas, "JUDGE");
            ui.rank = Picture("Rank", canvas);
            ui.rankSprite = Ranks();
            ui.fullcombo = Picture("FullCombo", canvas);
            ui.fullComboSprite = Blank("fullCombo");
            Press("Setting", canvas, ui.OnSetting);
            Press("Back", canvas, ui.OnBack);

            GameObject ready = Obj("PlayReady", canvas, false);
            // The panel is switched on before OnOpenPlayReady runs; Close only hides it and calls
            // no manager method.
            Press("Ready", canvas, () => { ready.SetActive(true); ui.OnOpenPlayReady(); });
            ui.playReadyMusicName = Label("SongName", ready);
            ui.playReadyComposer = Label("Composer", ready);
            ui.playReadyBpm = Label("Bpm", ready);
            ui.speedText = Label("Speed", ready);
            ui.prevSpeed = Press("SpeedDown", ready, () => ui.OnChangeSpeed(-1)).gameObject;
            ui.nextSpeed = Press("SpeedUp", ready, () => ui.OnChangeSpeed(1)).gameObject;
            // Four manager fields are passed as out arguments and set by this one call.
            // modeFullNames and modeTitleNames end up as the same array object.
            ModeTexts(out ui.modeNames, out ui.modeFullNames, out ui.modeTitleNames, out ui.modeExplains);
            ui.modeName = Label("Mode", ready);
            ui.modeFullName = Label("ModeFullName", ready);
            ui.modeNameText = Label("ModeTitle", ready);
            ui.modeExplain = Label("ModeExplain", ready);
            ui.modeActiveText = Label("ModeState", ready);
            ui.modeActiveColors = new[] { new Color(1, 0.8f, 0), Color.white };
            ui.modeSprite = Blanks("mode", 2);
            // There is one Image background for the single toggle, where free play keeps one for
            // each of its five buttons.
            ui.modeBackground = Press("ToggleMode", ready, ui.OnMode).gameObject.AddComponent<Image>();
            Press("PrevMode", ready, () => ui.OnChangeMode(-1));
            Press("NextMode", ready, () => ui.OnChangeMode(1));
            Press("Play", ready, ui.OnPlayGame);
            Press("Close", ready, () => ready.SetActive(false));
        }

        /// <summary>
        /// All four arrays have five entries in the same order, so index 2 gives MIRROR, Mirror
        /// Mode and the line about swapped lines and sides. Each call makes new arrays, but titles
        /// is the fullNames array itself rather than a copy, so changing an element through one
        /// changes the other.
        /// </summary>
        static void ModeTexts(out string[] names, out string[] fullNames, out string[] titles, out string[] explains)
        {
            names = new[] { "HARD", "GHOST", "MIRROR", "UI", "BG" };
            fullNames = new[] { "Hard Mode", "Ghost Mode", "Mirror Mode", "Show UI", "Show Background" };
            titles = fullNames;
            explains = new[] { "Narrower judgement windows.", "Notes fade out near the line.", "Lines and sides are swapped.",
                "Shows the combo while playing.", "Shows the album art behind the play." };
        }
    }
}
