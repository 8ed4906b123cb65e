/*
 * Builds three scenes in code: free play song selection, the skin shop and settings. Each method
 * adds a manager component to a root object, then fills its fields with labels, pictures and
 * buttons from the shared helpers, and wires each button to a manager method through a method
 * group or a lambda. Slot prefabs get their own component and fields first, and only then are
 * handed to their manager. Every field is assigned after AddComponent, so in Unity, where Awake
 * runs inside AddComponent, a new component's Awake sees none of them; they are in place by its
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    // Free play, the skin shop and settings.
    public static partial class Scenes
    {
        static void FreePlayScene()
        {
            GameObject canvas = BarCanvas();

            GameObject prefab = Player.Asset("MusicSlot");
            // The slot component is added to the prefab itself and its fields are filled here, so
            // the prefab already carries this wiring when it is given to the manager below.
            MusicSlot_R slot = prefab.AddComponent<MusicSlot_R>();
            slot.albumArt = Picture("AlbumArt", prefab);
            slot.musicName = Label("SongName", prefab);
            slot.musicComposer = Label("Composer", prefab);
            slot.basic = Label("Basic", prefab);
            slot.hard = Label("Hard", prefab);
            slot.pro = Label("Pro", prefab);
            slot.btn = Press("Slot", prefab, slot.LoadPlayReady);
            slot.lockImage = Press("Lock", prefab, slot.OnBuy, false).gameObject;
            // Price is taken from under lockImage rather than from the prefab root, so this line
            // must come after the one that sets lockImage.
            slot.reqGoldText = Label("Price", slot.lockImage);

            FreePlayUIManager ui = Root("UIManager").AddComponent<FreePlayUIManager>();
            ui.MusicSlotPrefab = prefab;
            ui.scollList = Obj("ScrollList", canvas);
            ui.slotSize = new Vector2(300, 250);
            ui.marginVector2 = new Vector2(20, 20);
            ui.basicVector2 = new Vector2(0, 150);
            Press("Back", canvas, ui.OnBack);

            GameObject ready = Obj("PlayReady", canvas, false);
            GameObject ready2 = Obj("PlayReady2", canvas, false);
            ui.PlayReady = ready;
            // Both panels get their own set of level buttons and texts, and all of them report to
            // the same OnChangeLevel.
            ui.levelBtnList = LevelButtons(ready, ui.OnChangeLevel, out ui.levelTxtList, out ui.levelTxt2List);
            ui.levelBtnList2 = LevelButtons(ready2, ui.OnChangeLevel, out ui.levelTxtList2, out ui.levelTxt2List2);
            ui.levelSprite = Blanks("level", 4);
            // The lambdas below index this array, and Many is given a count of 2 to match its
            // length.
            GameObject[] panels = { ready, ready2 };
            ui.playReadyMusicName = Many(2, i => Label("SongName", panels[i]));
            ui.playReadyComposer = Many(2, i => Label("Composer", panels[i]));
            ui.playReadyBpm = Many(2, i => Label("Bpm", panels[i]));
            ui.speedText = Many(2, i => Label("Speed", panels[i]));
            // The -1 and 1 arguments let one handler serve both speed buttons.
            ui.prevSpeed = Press("SpeedDown", ready, () => ui.OnChangeSpeed(-1)).gameObject;
            ui.nextSpeed = Press("SpeedUp", ready, () => ui.OnChangeSpeed(1)).gameObject;
            // The second panel is switched on before OnOpenPlayReady2 runs, so the handler finds
            // it already visible; Close reverses the order, hiding the first panel and then
            // calling OutPlayReady.
            Press("Next", ready, () => { ready2.SetActive(true); ui.OnOpenPlayReady2(); });
            Press("Close", ready, () => { ready.SetActive(false); ui.OutPlayReady(); });

            string[] fullNames;
            string[] titles;
            // Here fullNames, not the short names, becomes modeNames, while the short names name
            // and label the five mode buttons.
            ModeTexts(out string[] shortNames, out fullNames, out titles, out string[] explains);
            ui.modeNames = fullNames;
            ui.modeExplains = explains;
            ui.modeNameText = Label("ModeTitle", ready2);
            ui.modeExplain = Label("ModeExplain", ready2);
            // Because i is a parameter of the outer lambda, each button's handler captures its own
            // copy of i, so the button named GHOST calls OnMode(1). The count of five matches the
            // length of every ModeTexts array.
            ui.modeBackground = Many(5, i => Press(shortNames[i], ready2, () => ui.OnMode(i)).gameObject.AddComponent<Image>());
            // These read modeBackground[i], so modeBackground must be assigned first, as it is on
            // the line above.
            ui.modeShortNames = Many(5, i => Label("Mode", ui.modeBackground[i].gameObject, shortNames[i]));
            ui.modeActiveText = Many(5, i => Label("State", ui.modeBackground[i].gameObject));
            // Amber (1, 0.8, 0) comes first and white second, the same order MusicSelectScene
            // uses.
            ui.modeActiveColors = new[] { new Color(1, 0.8f, 0), Color.white };
            ui.modeSprite = Blanks("mode", 2);
            Press("Play", ready2, ui.OnPlayGame);
            Press("Close", ready2, () => ready2.SetActive(false));
        }

        /// <summary>
        /// Follows the free play pattern with a 200 by 200 slot: the ItemSlot prefab gets its
        /// ItemSlot_R component and fields before it is handed to the manager.
        /// </summary>
        static void ReBuildScene()
        {
            GameObject canvas = BarCanvas();

            GameObject prefab = Player.Asset("ItemSlot");
            ItemSlot_R slot = prefab.AddComponent<ItemSlot_R>();
            slot.title = Label("SkinName", prefab);
            slot.reqGoldText = Label("Price", prefab);
            // The cast throws InvalidCastException if the Icon object's transform is not a
            // RectTransform.
            slot.iconTransform = (RectTransform)Obj("Icon", prefab).transform;
            slot.actionButton = Press("Action", prefab, null);
            // This label is taken from under the action button, so actionButton must be set first.
            Label("Label", slot.actionButton.gameObject);
            slot.equiped = Obj("EquipedMark", prefab, false);

            ReBuildUIManager_R ui = Root("UIManager").AddComponent<ReBuildUIManager_R>();
            ui.skinItemSlotPrefab = prefab;
            ui.noteZip = Obj("Notes", canvas);
            ui.judgeLineZip = Obj("Effects", canvas);
            ui.slotSize = new Vector2(200, 200);
            ui.marginVector2 = new Vector2(20, 20);
            Press("Back", canvas, ui.OnBack);
        }

        static void SettingScene()
        {
            // The coupon list sits on its own CouponDB object, created before the settings
            // manager. Because CouponList is assigned after AddComponent, CouponDB_R's Awake runs
            // in Unity while the list is still unset.
            Root("CouponDB").AddComponent<CouponDB_R>().CouponList = Data.Coupons();
            GameObject canvas = Root("Canvas");
            UserTexts(canvas);
            SettingUIManager ui = Root("UIManager").AddComponent<SettingUIManager>();
            // The sync, coupon and about panels are made with false and the sound panel without
            // it; the tab buttons at the end call OnSync, OnSound, OnCoupon and OnAbout.
            ui.syncObj = Obj("SyncPanel", canvas, false);
            ui.soundObj = Obj("SoundPanel", canvas);
            ui.couponObj = Obj("CouponPanel", canvas, false);
            ui.aboutObj = Obj("AboutPanel", canvas, false);

            ui.syncText = Label("Sync", ui.syncObj);
            ui.syncPrevButton = Press("SyncDown", ui.syncObj, () => ui.OnChangeSync(-1)).gameObject;
            ui.syncNextButton = Press("SyncUp", ui.syncObj, () => ui.OnChangeSync(1)).gameObject;
            ui.syncNote = Obj("SyncNote", ui.syncObj);

            // This order fixes the index each slider reports: All is 0, Play 1, Touch 2 and BGM 3.
            string[] volumes = { "All", "Play", "Touch", "BGM" };
            ui.sliders = Many(4, i =>
            {
                Slider slider = Add<Slider>(volumes[i], ui.soundObj);
                // The slider's new value is dropped, and the handler receives only the captured
                // index, so moving the Touch slider calls OnChangeSoundVolume(2).
                slider.onValueChanged.AddPersistentListener(value => ui.OnChangeSoundVolume(i));
                return slider;
            });

            ui.couponInputField = Add<InputField>("CouponCode", ui.couponObj);
            Press("Check", ui.couponObj, ui.OnCheckCoupon);
            Label("About", ui.aboutObj, "A rhythm game of four sides. Version 1.0");

            Press("SyncTab", canvas, ui.OnSync);
            Press("SoundTab", canvas, ui.OnSound);
            Press("CouponTab", canvas, ui.OnCoupon);
            Press("AboutTab", canvas, ui.OnAbout);
            Press("ReBuild", canvas, ui.OnRebuild);
            Press("Back", canvas, ui.OnBack);
        }
    }
}
