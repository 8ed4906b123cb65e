/*
 * Maps each scene name to a builder that recreates that scene's objects in code, and hands Build
 * to Player as its scene loader. Builders make their top-level objects through Root, which creates
 * them inactive and records them in a shared list. Build runs the builder, activates those roots
 * in creation order, and clears the list for the next load. The helpers do the editor's work: they
 * add children, labels, buttons with persistent listeners, and placeholder sprites and silent
 * clips. The Boot builder makes the database, sound, dialog and ad objects; each other builder
 * makes one screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The scene table: what the Unity player builds from each scene file. A scene's objects are
    /// built inactive with what the inspector would hold, then activated in the order they were made.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The keys have to match the names passed to SceneManager.LoadScene. An unknown name only
        /// logs an error and builds nothing.
        /// </summary>
        static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            { "Boot", Boot },
            { "Start_R", StartScene },
            { "Main_R", MainScene },
            { "EpisodeSelect_R", EpisodeSelectScene },
            { "Album_R", AlbumScene },
            { "StoryReader_R", StoryReaderScene },
            { "MusicSelect_R", MusicSelectScene },
            { "FreePlay_R", FreePlayScene },
            { "ReBuild_R", ReBuildScene },
            { "Setting_R", SettingScene },
            { "InGame_R", InGameScene },
            { "Result_R", ResultScene },
            { "FileChooser", FileChooserScene },
        };

        /// <summary>
        /// This list is shared by Root and Build and holds only the roots of the scene currently
        /// being built.
        /// </summary>
        static readonly List<GameObject> roots = new List<GameObject>();

        public static void Install() { Player.sceneBuilder = Build; }

        static void Build(string name)
        {
            if (!table.TryGetValue(name, out Action builder))
            {
                Debug.LogError("no scene named " + name);
                return;
            }
            builder();
            // Activation follows creation order. In Boot, for example, PlayerDB becomes active
            // before MusicDB, SkinItemDB, SoundManager, DialogUI, ADManager and ObbDownLoader.
            foreach (GameObject root in roots)
                root.SetActive(true);
            roots.Clear();
        }

        // ---- helpers: what the editor makes ----

        static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        /// <summary>
        /// Passing false keeps the local transform, so any localPosition set later is relative to
        /// the parent. Children are active by default, but they only run once their root is
        /// activated.
        /// </summary>
        static GameObject Obj(string name, GameObject parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        static T Add<T>(string name, GameObject parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

        /// <summary>
        /// The optional tag is how the level and gold texts are marked, for example in UserTexts.
        /// </summary>
        static Text Label(string name, GameObject parent, string text = "", string tag = null)
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            if (tag != null)
                t.tag = tag;
            return t;
        }

        /// <summary>
        /// Add leaves the button active, so active is applied afterwards. A null onClick gives a
        /// button with no listener, as with Purchase in BarCanvas.
        /// </summary>
        static Button Press(string name, GameObject parent, UnityAction onClick, bool active = true)
        {
            Button b = Add<Button>(name, parent);
            b.gameObject.SetActive(active);
            if (onClick != null)
                b.onClick.AddPersistentListener(onClick);
            return b;
        }

        static Image Picture(string name, GameObject parent) { return Add<Image>(name, parent); }

        static Sprite Blank(string name) { return new Sprite { name = name }; }

        /// <summary>
        /// Names carry the index, so Blanks("level", 3) makes level0, level1 and level2.
        /// </summary>
        static Sprite[] Blanks(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
                sprites[i] = Blank(name + i);
            return sprites;
        }

        /// <summary>
        /// make is called with 0 up to count - 1 in order, and each result lands at its own index.
        /// </summary>
        static T[] Many<T>(int count, Func<int, T> make)
        {
            T[] items = new T[count];
            for (int i = 0; i < count; i++)
                items[i] = make(i);
            return items;
        }

        /// <summary>
        /// Clips use the same mono 44100 rate as the songs in Data, so 0.2 seconds is 8820 samples.
        /// </summary>
        static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

        static void UserTexts(GameObject canvas)
        {
            Label("UserLevel", canvas, "", "UserLevel");
            Label("UserGold", canvas, "", "UserGold");
        }

        // A screen with the bar that shows the player's level and gold and the shop button.
        static GameObject BarCanvas()
        {
            // The shop button gets no listener here; it is marked only by its Purchase tag.
            GameObject canvas = Root("Canvas");
            UserTexts(canvas);
            Press("Purchase", canvas, null).tag = "Purchase";
            return canvas;
        }

        /// <summary>
        /// Index order Basic, Hard, Pro matches the three entries of each song's LevelList and
        /// charts.
        /// </summary>
        static readonly string[] levels = { "Basic", "Hard", "Pro" };

        // The three difficulty buttons, each with an Image, its level number and its label.
        static GameObject[] LevelButtons(GameObject parent, UnityAction<int> onChange, out GameObject[] numbers, out GameObject[] labels)
        {
            // Each lambda closes over its own i parameter from Many, so the Hard button calls
            // onChange(1). Each button then gets an Image of its own.
            GameObject[] buttons = Many(3, i => Press(levels[i], parent, () => onChange(i)).gameObject);
            foreach (GameObject button in buttons)
                button.AddComponent<Image>();
            numbers = Many(3, i => Label(levels[i] + "Level", buttons[i]).gameObject);
            // Each button holds a level-number label and a label with its name in upper case, for
            // example HARD.
            labels = Many(3, i => Label(levels[i] + "Label", buttons[i], levels[i].ToUpper()).gameObject);
            return buttons;
        }

        static Sprite[] Ranks()
        {
            // Index 0 is rank D, rising to SS at index 5.
            return new[] { Blank("rankD"), Blank("rankC"), Blank("rankB"), Blank("rankA"), Blank("rankS"), Blank("rankSS") };
        }

        // ---- the first scene and the objects that keep themselves across loads ----

        static void Boot()
        {
            GameObject playerDB = Root("PlayerDB");
            playerDB.AddComponent<PlayerDBManager_R>();

            GameObject musicDB = Root("MusicDB");
            musicDB.AddComponent<MusicDB_R>().MusicList = Data.Songs();

            // The icon is not made through Root, so Build never activates it. DontDestroyOnLoad
            // keeps it across loads because every skin entry points at it.
            GameObject icon = Player.Asset("SkinIcon");
            icon.AddComponent<Image>();
            UnityEngine.Object.DontDestroyOnLoad(icon);
            GameObject skinDB = Root("SkinItemDB");
            skinDB.AddComponent<SkinItemDB_R>().SkinList = Data.Skins(icon);

            GameObject sound = Root("SoundManager");
            // The two AudioSources go on before SoundManager_R, on the same object.
            sound.AddComponent<AudioSource>();
            sound.AddComponent<AudioSource>();
            SoundManager_R soundManager = sound.AddComponent<SoundManager_R>();
            soundManager.mainBGM = Clip("main", 120);
            soundManager.touchBGS = Clip("touch", 0.2f);
            soundManager.syncTestTic = Clip("tic", 0.1f);

            // Built here, the dialog root activates after SoundManager and before ADManager.
            DialogScene();

            GameObject ads = Root("ADManager");
            ADManager_R adManager = ads.AddComponent<ADManager_R>();
            adManager.fullAdID = "interstitial";
            adManager.videoAdID = "reward-video";

            Root("ObbDownLoader").AddComponent<ObbDownLoader>();
        }

        static void DialogScene()
        {
            // The canvas and every panel start inactive. The Yes, No and OK buttons here only hide
            // their own panel, and Program's Buttons treats the last active panel under
            // DialogCanvas as the open dialog.
            GameObject root = Root("DialogUI");
            DialogUIManager dialogs = root.AddComponent<DialogUIManager>();
            GameObject canvas = Obj("DialogCanvas", root, false);
            dialogs.canvas = canvas;

            GameObject yesNoPanel = Obj("YesNo", canvas, false);
            YesNoDialogUIManager_R yesNo = yesNoPanel.AddComponent<YesNoDialogUIManager_R>();
            yesNo.title = Label("Title", yesNoPanel);
            yesNo.context = Label("Context", yesNoPanel);
            yesNo.yesButton = Press("Yes", yesNoPanel, () => yesNoPanel.SetActive(false));
            yesNo.noButton = Press("No", yesNoPanel, () => yesNoPanel.SetActive(false));
            dialogs.yesNo = yesNo;

            GameObject errorPanel = Obj("Warning", canvas, false);
            ErrorDialogUIManager_R errors = errorPanel.AddComponent<ErrorDialogUIManager_R>();
            errors.title = Label("Title", errorPanel);
            errors.context = Label("Context", errorPanel);
            Press("OK", errorPanel, () => errorPanel.SetActive(false));
            dialogs.errors = errors;

            GameObject enterPanel = Obj("Notice", canvas, false);
            EnterDialogUIManager enter = enterPanel.AddComponent<EnterDialogUIManager>();
            enter.title = Label("Title", enterPanel);
            enter.context = Label("Context", enterPanel);
            Press("OK", enterPanel, () => enterPanel.SetActive(false));
            dialogs.enter = enter;

            dialogs.purchase = PurchasePanel("Purchase", canvas, false);
            dialogs.adPurchase = PurchasePanel("ADPurchase", canvas, true);
        }

        static PurchaseDialogUIManager_R PurchasePanel(string name, GameObject canvas, bool withAds)
        {
            GameObject panel = Obj(name, canvas, false);
            PurchaseDialogUIManager_R store = panel.AddComponent<PurchaseDialogUIManager_R>();
            Label("Title", panel, "Shop");
            if (withAds)
            {
                // Only the ad-enabled shop gets these two buttons; both panels share the coin,
                // restore and close buttons below.
                Press("RemoveAds", panel, () => store.BuyProductID(PurchaseDialogUIManager_R.productId1));
                Press("ViewAD", panel, store.OnViewAD);
            }
            // Each coin button is named Coin followed by its product ID with "coin" removed. Since
            // C# 5 the foreach variable is fresh for each pass, so each button buys its own
            // product.
            foreach (string coins in new[] { PurchaseDialogUIManager_R.productId2, PurchaseDialogUIManager_R.productId3,
                PurchaseDialogUIManager_R.productId4, PurchaseDialogUIManager_R.productId5 })
                Press("Coin" + coins.Replace("coin", ""), panel, () => store.BuyProductID(coins));
            Press("Restore", panel, store.RestorePurchase);
            Press("Close", panel, () => panel.SetActive(false));
            return store;
        }

        // ---- title and main menu ----

        static void StartScene()
        {
            GameObject canvas = Root("Canvas");
            StartUIManager start = canvas.AddComponent<StartUIManager>();
            Label("Title", canvas, "TOUCH TO START");
            // A label and a button are both named Title, so Print shows the text and also lists a
            // Title button, which runs OnChangeScene.
            Press("Title", canvas, start.OnChangeScene);
        }

        static void MainScene()
        {
            GameObject canvas = Root("Canvas");
            MainUIManager main = canvas.AddComponent<MainUIManager>();
            Press("Story", canvas, main.OnStoryMode);
            Press("FreePlay", canvas, main.OnFreePlay);
            Press("Setting", canvas, main.OnSetting);
            Press("ReBuild", canvas, main.OnReBuild);
            Press("Album", canvas, main.OnAlbum);
        }

        // The file chooser panel, which no scene of the game opens; its rows list the working folder.
        static void FileChooserScene()
        {
            GameObject panel = Obj("FileChooser", Root("Canvas"));
            FileChooser chooser = panel.AddComponent<FileChooser>();
            chooser.DirLabel = Label("Folder", panel);
            Label("FileLabel", panel);
            chooser.contentView = Obj("Content", panel);
            GameObject row = Player.Asset("File");
            // chooser.text and the FileManager sit on the row prefab, whose Button click calls
            // CurrentItemSelect.
            chooser.text = row.AddComponent<Text>();
            FileManager file = row.AddComponent<FileManager>();
            row.AddComponent<Button>().onClick.AddPersistentListener(file.CurrentItemSelect);
            Press("Up", panel, chooser.ChangeDirectoryParent);
            Press("Confirm", panel, chooser.Confirmfile);
            Press("Close", panel, chooser.CloseMenu);
        }
    }
}
