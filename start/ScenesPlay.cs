/*
 * Builds the play scene: camera, four note sides, note and effect prefabs, judging, touch and skin
 * objects, the HUD with its pause menu, and the tutorial overlay. It then builds the result
 * screen's labels and images. Prefabs come from Player.Asset and get their components here, and
 * NoteSpawn and EffectManager only keep references to them. Every field is wired before Build
 * activates the roots. The tutorial reuses the game's pause button and paused background instead
 * of owning copies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    // The play screen and the result screen.
    public static partial class Scenes
    {
        // The camera sees 3 pixels a world unit. Each side lies flat facing it, 30.2 units in front,
        // so its notes (at z -30.2 on the side) sit in the touch window; the bottom sides' notes fall
        // down to their judgement line near the bottom edge, the top sides' rise to the top edge.
        static readonly Vector3[] sidePositions =
        {
            new Vector3(-160, -41.37f, 30.2f), new Vector3(-160, 41.37f, 30.2f),
            new Vector3(160, 41.37f, 30.2f), new Vector3(160, -41.37f, 30.2f)
        };

        /// <summary>
        /// The note component and its MeshRenderer sit on the prefab's own object, not on a child.
        /// </summary>
        static GameObject NotePrefab<T>(string name) where T : INoteObject
        {
            GameObject prefab = Player.Asset(name);
            prefab.AddComponent<T>();
            prefab.AddComponent<MeshRenderer>();
            return prefab;
        }

        static GameObject SwipePrefab(string name)
        {
            GameObject prefab = Player.Asset(name);
            prefab.AddComponent<SwipeNoteObject>();
            // The arrow's SpriteRenderer sits on a child named Arrow.
            Add<SpriteRenderer>("Arrow", prefab);
            return prefab;
        }

        static GameObject EffectPrefab(string name)
        {
            GameObject prefab = Player.Asset(name);
            prefab.AddComponent<Effect>();
            // The Animator sits on a child named Animation, not on the effect object.
            Add<Animator>("Animation", prefab);
            return prefab;
        }

        static void InGameScene()
        {
            GameObject cameraObject = Root("Main Camera");
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            // A half-height of 180 units makes the view 360 units tall, which at 3 pixels a unit
            // is 1080 pixels, matching the effect canvas height.
            camera.orthographicSize = 180;

            GameObject stage = Root("Stage");
            GameObject[] sides = Many(4, i =>
            {
                GameObject side = Obj("Side" + i, stage);
                side.transform.localPosition = sidePositions[i];
                // Sides 1 and 2 are the top pair at y 41.37. Only they turn 180 degrees about z,
                // which flips their note travel so it runs toward the top edge.
                side.transform.localRotation = Quaternion.Euler(0, 0, i == 1 || i == 2 ? 180 : 0);
                return side;
            });
            GameObject swipeLine = Obj("SwipeLine", stage);
            // The swipe line and the joint line are both tipped -90 degrees about x under the
            // stage.
            swipeLine.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            GameObject jointLine = Obj("JointLine", stage);
            jointLine.transform.localRotation = Quaternion.Euler(-90, 0, 0);

            NoteSpawn spawn = Root("NoteSpawn").AddComponent<NoteSpawn>();
            spawn.prefabNormalNoteObject = NotePrefab<NormalNoteObject>("NormalNote");
            spawn.prefabSlideNoteObject = NotePrefab<SlideNoteObject>("SlideNote");
            // Unlike the other note prefabs, the slide note gets a LineRenderer on top of its
            // mesh.
            spawn.prefabSlideNoteObject.AddComponent<LineRenderer>();
            spawn.prefabSlideBitObject = NotePrefab<SlideBitObject>("SlideBit");
            spawn.prefabSwipeNoteObject = SwipePrefab("SwipeNote");
            spawn.prefabSwipeNoteSingleObject = SwipePrefab("SwipeNoteSingle");
            spawn.prefabJointLineObject = Player.Asset("JointLine");
            spawn.prefabJointLineObject.AddComponent<JointLineObject>();
            GameObject longNote = NotePrefab<LongNoteObject>("LongNote");
            LongNoteObject longNoteObject = longNote.GetComponent<LongNoteObject>();
            longNoteObject.longNoteBody = Obj("Body", longNote);
            // The body's MeshRenderer sits on a child named Mesh, while the tail carries its
            // MeshRenderer directly.
            Add<MeshRenderer>("Mesh", longNoteObject.longNoteBody);
            longNoteObject.longNoteTail = Obj("Tail", longNote);
            longNoteObject.longNoteTail.AddComponent<MeshRenderer>();
            spawn.prefabLongNoteObject = longNote;

            Root("NoteJudgement").AddComponent<NoteJudgement>();
            TouchManager touch = Root("TouchManager").AddComponent<TouchManager>();
            // Touch positions are read through this same camera that draws the sides.
            touch.touchCamera = camera;
            // The list order is InGameID 1, then 2, as built in Data.NoteSkins.
            Root("NoteSkinDB").AddComponent<NoteSkinDB>().noteSkins = Data.NoteSkins();

            GameObject canvas = Root("Canvas");
            EffectManager effects = Root("EffectManager").AddComponent<EffectManager>();
            // The effect canvas is sized to 1920 by 1080, the same height as the camera's view.
            effects.effectCanvas = Obj("EffectCanvas", canvas);
            ((RectTransform)effects.effectCanvas.transform).sizeDelta = new Vector2(1920, 1080);
            effects.effectNormal = EffectPrefab("EffectNormal");
            effects.effectDongsi = EffectPrefab("EffectDongsi");
            effects.effectLong = EffectPrefab("EffectLong");
            effects.effectSlide = EffectPrefab("EffectSlide");
            effects.effectSwipe = EffectPrefab("EffectSwipe");

            InGameManager_R game = Root("InGameManager").AddComponent<InGameManager_R>();
            // All three modes start off.
            game.developerMode = false;
            game.debugMode = false;
            game.autoMode = false;
            game.side = sides;
            game.swipeLine = swipeLine;
            game.jointLine = jointLine;
            game.dongsiMaterial = new Material { name = "dongsi" };
            // Three colors and three difficulty backgrounds, the same count as the difficulties.
            game.difficultColor = new Color[] { new Color32(66, 165, 245, 255), new Color32(255, 145, 0, 255), new Color32(229, 115, 115, 255) };
            game.difficultBackground = Blanks("difficulty", 3);
            // Index order is miss, square, great, good.
            game.comboSprite = new[] { Blank("miss"), Blank("square"), Blank("great"), Blank("good") };
            game.uiSongName = Label("SongName", canvas);
            game.uiArtistName = Label("Composer", canvas);
            game.uiDifficultLevel = Label("Level", canvas);
            game.uiDifficultLabel = Label("Difficulty", canvas);
            game.uiDifficultBackground = Picture("DifficultyBackground", canvas);
            game.uiSongAlbum = Picture("Album", canvas);
            game.uiSongBackground = Picture("Background", canvas);
            game.uiScore = Label("Score", canvas);
            game.uiJudgePercent = Label("Judge", canvas);
            game.uiComboAnimator = Add<Animator>("Combo", canvas);
            game.uiComboCount = Label("ComboCount", game.uiComboAnimator.gameObject);
            game.uiComboLabel = Picture("ComboLabel", game.uiComboAnimator.gameObject);
            game.uiFullComboEffect = Obj("FullCombo", canvas, false);
            game.uiFullComboEffect.AddComponent<Animator>();
            Label("FullComboText", game.uiFullComboEffect, "FULL COMBO");
            // The Pause and Resume buttons share one handler.
            game.uiPauseButton = Press("Pause", canvas, game.OnPauseButtonReleased);
            game.uiPausedBackground = Obj("PausedBackground", canvas, false);
            game.uiPausedCanvas = Obj("PauseMenu", canvas, false);
            Label("Paused", game.uiPausedCanvas, "PAUSED");
            Press("Resume", game.uiPausedCanvas, game.OnPauseButtonReleased);
            Press("Restart", game.uiPausedCanvas, game.OnRestartReleased);
            Press("Leave", game.uiPausedCanvas, game.OnMusicSelectReleased);
            // The countdown and the pause menu both start hidden.
            game.uiPausedCountdown = Label("Countdown", canvas);
            game.uiPausedCountdown.gameObject.SetActive(false);

            TutorialManager tutorial = Root("TutorialManager").AddComponent<TutorialManager>();
            // The tutorial canvas starts inactive. OK sits inside the message box, while Skip sits
            // directly on the canvas.
            tutorial.uiTutorialCanvas = Obj("TutorialCanvas", canvas, false);
            tutorial.uiPauseButton = game.uiPauseButton.gameObject;
            tutorial.uiPausedBackground = game.uiPausedBackground;
            tutorial.uiTutorialHand = Obj("Hand", tutorial.uiTutorialCanvas);
            tutorial.uiTutorialHand.AddComponent<Animator>();
            tutorial.uiTutorialNote = Obj("Note", tutorial.uiTutorialCanvas);
            tutorial.uiTutorialNote.AddComponent<Animator>();
            tutorial.uiTutorialMessageBox = Obj("MessageBox", tutorial.uiTutorialCanvas);
            tutorial.uiTutorialMessageBox.AddComponent<Animator>();
            tutorial.uiTutorialTitle = Label("TutorialTitle", tutorial.uiTutorialMessageBox);
            tutorial.uiTutorialMessage = Label("TutorialMessage", tutorial.uiTutorialMessageBox);
            Press("OK", tutorial.uiTutorialMessageBox, tutorial.OnOKReleased);
            Press("Skip", tutorial.uiTutorialCanvas, tutorial.OnSkipReleased);
        }

        static void ResultScene()
        {
            GameObject canvas = Root("Canvas");
            UserTexts(canvas);
            // The result manager lives on its own root. It is created after Canvas, so the canvas,
            // with its tagged level and gold texts, activates first.
            ResultUIManager_R result = Root("UIManager").AddComponent<ResultUIManager_R>();
            result.albumArt = Picture("Album", canvas);
            result.backgroundAlbumArt = Picture("Background", canvas);
            result.musicName = Label("SongName", canvas);
            result.musicComposer = Label("Composer", canvas);
            result.musicBpm = Label("Bpm", canvas);
            result.score = Label("Score", canvas);
            result.judge = Label("Judge", canvas);
            result.rank = Picture("Rank", canvas);
            // Six rank sprites from D up to SS, next to the three level sprites named level0 to
            // level2.
            result.rankSprite = Ranks();
            result.fullcombo = Picture("FullCombo", canvas);
            Label("FullComboText", result.fullcombo.gameObject, "FULL COMBO");
            result.highscore = Picture("HighScore", canvas);
            Label("HighScoreText", result.highscore.gameObject, "NEW RECORD");
            result.levelImage = Picture("LevelImage", canvas);
            result.levelSprite = Blanks("level", 3);
            result.levelNum = Label("Level", canvas);
            result.levelText = Label("Difficulty", canvas);
            result.addGold = Label("AddGold", canvas);
            result.addExp = Label("AddExp", canvas);
            result.square = Label("Square", canvas);
            result.great = Label("Great", canvas);
            result.good = Label("Good", canvas);
            result.miss = Label("Miss", canvas);
            // Next and Share call the result manager; no other button is on this screen.
            Press("Next", canvas, result.OnNext);
            Press("Share", canvas, result.OnShare);
        }
    }
}
