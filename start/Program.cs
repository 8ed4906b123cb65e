/*
 * Runs the game from a console. Boot installs the scene table and loads the first scene. Main then
 * reads one line at a time: Run turns each line into a button click, a field or slider edit,
 * synthetic touches or a key press, advances frames through Player, and Print lists what is on
 * screen. Touches are written into Input.touches one frame at a time, so each gesture spans
 * several frames and ends with an empty touch array. Print numbers repeated button names in the
 * same Buttons order that Find counts in, so "press OK 2" reaches the entry listed as "OK 2".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Boots the first scene and runs frames; between frames it reads typed commands as a player's
    /// input and prints the screen after each.
    /// </summary>
    public static class Program
    {
        const string Help = "commands: press NAME [N] | type TEXT | slide NAME VALUE | tap X Y [X Y ...] | hold X Y SECONDS"
            + " | swipe X1 Y1 X2 Y2 | back | wait SECONDS | scene NAME | quit";

        public static void Main(string[] args)
        {
            Boot();
            Console.WriteLine(Help);
            Console.Write(Print());
            string line;
            while (!Player.quit && (line = Console.ReadLine()) != null)
            {
                // Any exception from one command is printed and the loop goes on, for example a
                // missing name, a missing argument or a bad number. Only quit, the end of input or
                // Player.quit stop the loop.
                try
                {
                    if (!Run(line))
                        break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("? " + e.Message);
                }
                // Once the game has quit, no final screen is printed.
                if (!Player.quit)
                    Console.Write(Print());
            }
        }

        /// <summary>Loads the first scene, as the player does on launch, and gives it a second to move on.</summary>
        public static void Boot()
        {
            // Install has to come before LoadScene so the loader has a builder for "Boot". After
            // three frames, up to 60 more steps run while the scene is still Boot, so a boot scene
            // that never moves on stops the wait instead of hanging.
            Scenes.Install();
            SceneManager.LoadScene("Boot");
            Player.Frames(3);
            for (int i = 0; i < 60 && Player.activeScene == "Boot"; i++)
                Player.Step();
        }

        /// <summary>Carries out one typed command; false ends the program.</summary>
        public static bool Run(string line)
        {
            // Arguments are taken by position. A missing one throws IndexOutOfRangeException,
            // which Main reports.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return true;
            switch (w[0])
            {
                case "press":
                    // The optional count is 1-based over same-named buttons in Buttons order. Two
                    // frames then run before the screen is printed.
                    Button button = Find(Buttons(), w[1], w.Length > 2 ? int.Parse(w[2]) : 1);
                    button.onClick.Invoke();
                    Player.Frames(2);
                    break;
                case "type":
                    // The text is whatever follows the four-letter command word, so spaces inside
                    // it are kept. It always goes to the first visible field, which puts scene
                    // fields ahead of dialog fields. No frame runs.
                    Visible<InputField>().First().text = line.Trim().Substring(4).Trim();
                    break;
                case "slide":
                    Find(Visible<Slider>(), w[1], 1).value = Number(w[2]);
                    Player.Frames(1);
                    break;
                case "tap":
                    // Each pair of numbers after "tap" becomes one finger. An odd last number is
                    // dropped by Touch's integer division.
                    Tap(w.Skip(1).Select(Number).ToArray());
                    break;
                case "hold":
                    // The start and end points are the same, so Finger holds the finger still for
                    // the given seconds.
                    Finger(Number(w[1]), Number(w[2]), Number(w[1]), Number(w[2]), Number(w[3]));
                    break;
                case "swipe":
                    // Seconds is 0, but a move always takes three frames. A swipe whose two points
                    // match becomes a Began frame followed straight by an Ended frame.
                    Finger(Number(w[1]), Number(w[2]), Number(w[3]), Number(w[4]), 0);
                    break;
                case "back":
                    // Escape stays in the key set for exactly one frame, and a second frame then
                    // runs with it removed.
                    Input.keys.Add(KeyCode.Escape);
                    Player.Frames(1);
                    Input.keys.Remove(KeyCode.Escape);
                    Player.Frames(1);
                    break;
                case "wait":
                    Player.Seconds(Number(w[1]));
                    break;
                case "scene":
                    SceneManager.LoadScene(w[1]);
                    Player.Frames(3);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine(Help);
                    break;
            }
            // A command that made the game quit also ends the loop.
            return !Player.quit;
        }

        /// <summary>
        /// Dropping "(Clone)" lets instantiated copies be found by the name the player types.
        /// </summary>
        static string Name(Component c) { return c.name.Replace("(Clone)", ""); }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same way on any system locale.
        /// </summary>
        static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        // One finger: down at the start, moved to the end over three frames (or held still for the
        // given seconds), then lifted.
        static void Finger(float x1, float y1, float x2, float y2, float seconds)
        {
            Touch(TouchPhase.Began, x1, y1);
            bool moves = x1 != x2 || y1 != y2;
            // A move is always three Moved frames. A hold uses seconds divided by the frame time:
            // if deltaTime were 1/60, 1.5 seconds would round to 90 Stationary frames.
            int frames = moves ? 3 : (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 1; i <= frames; i++)
                Touch(moves ? TouchPhase.Moved : TouchPhase.Stationary, x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames);
            Touch(TouchPhase.Ended, x2, y2);
            // Clearing the touches and running one more frame gives the game a frame with no
            // finger after Ended.
            Input.touches = new Touch[0];
            Player.Frames(1);
        }

        // A finger at each x y pair, all down at once, lifted the next frame.
        static void Tap(float[] xy)
        {
            // One frame with every finger in Began, then one frame with every finger in Ended at
            // the same spots.
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
                Touch(phase, xy);
            Input.touches = new Touch[0];
            Player.Frames(1);
        }

        static void Touch(TouchPhase phase, params float[] xy)
        {
            // A finger's id is its pair index, so the same position keeps the same id between the
            // Began and Ended frames. Each call runs exactly one frame.
            Input.touches = Enumerable.Range(0, xy.Length / 2)
                .Select(i => new Touch { fingerId = i, phase = phase, position = new Vector2(xy[2 * i], xy[2 * i + 1]) }).ToArray();
            Player.Frames(1);
        }

        // Scene objects first, the dialogs that keep themselves across loads last.
        static IEnumerable<T> Visible<T>() where T : Component
        {
            // OrderBy on a bool puts false first and is stable, so scene order is kept within both
            // groups.
            return Player.SceneObjects().Where(g => g.activeInHierarchy)
                .OrderBy(g => g.transform.root.name == "DialogUI")
                .Select(g => g.GetComponent<T>()).Where(c => c != null);
        }

        static List<Button> Buttons()
        {
            // The last active child of DialogCanvas is taken as the open dialog. With none open,
            // the panel is null and no button counts as covered by a dialog.
            GameObject panel = Player.SceneObjects().LastOrDefault(g => g.activeInHierarchy
                && g.transform.parent != null && g.transform.parent.name == "DialogCanvas");
            return Visible<Button>().Where(b => b.interactable && !Covered(b, panel)).ToList();
        }

        // What is drawn over a button takes its touch: a shown Lock over the rest of its slot, and the
        // open dialog panel, drawn over the scene, over every button but its own.
        static bool Covered(Button b, GameObject panel)
        {
            Transform slot = b.transform.parent;
            // A button named Lock is never covered by its own siblings. Any other button is
            // covered when an active sibling named Lock exists.
            for (int i = 0; slot != null && b.name != "Lock" && i < slot.childCount; i++)
                if (slot.GetChild(i).name == "Lock" && slot.GetChild(i).gameObject.activeSelf)
                    return true;
            if (panel == null)
                return false;
            // The walk goes up from the button. Reaching the panel means the button belongs to the
            // open dialog; otherwise the dialog covers it.
            for (Transform t = b.transform; t != null; t = t.parent)
                if (t.gameObject == panel)
                    return false;
            return true;
        }

        static T Find<T>(IEnumerable<T> items, string name, int number) where T : Component
        {
            // Skip with zero or a negative count skips nothing, so a number of 0 or less acts like
            // 1.
            T found = items.Where(i => Name(i) == name).Skip(number - 1).FirstOrDefault();
            if (found == null)
                throw new ArgumentException("nothing named " + name + " on the screen");
            return found;
        }

        /// <summary>The screen: its texts, buttons, sliders and input field, and in play each note.</summary>
        public static string Print()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("== " + Player.activeScene + " ==");
            // Empty texts are left out, and line breaks are shown as " / " so each text stays on
            // one printed line.
            foreach (Text t in Visible<Text>().Where(t => t.text != ""))
                s.AppendLine("  " + Name(t) + ": " + t.text.Replace("\n", " / "));
            foreach (Slider slider in Visible<Slider>())
                s.AppendLine("  " + Name(slider) + " = " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
            foreach (InputField field in Visible<InputField>())
                s.AppendLine("  " + Name(field) + " [" + field.text + "]");
            if (InGameManager_R.instance && InGameManager_R.instance.gameObject.activeInHierarchy)
            {
                s.AppendLine("  time " + InGameManager_R.instance.time.ToString("F2", CultureInfo.InvariantCulture));
                foreach (INoteObject note in InGameManager_R.instance.noteObjectList.Where(n => n && n.gameObject.activeInHierarchy))
                {
                    Vector3 p = Camera.main.WorldToScreenPoint(note.transform.position);
                    // Only notes whose projected point falls inside the screen rectangle are
                    // listed, with coordinates rounded to whole pixels.
                    if (p.x >= 0 && p.y >= 0 && p.x <= UnityEngine.Screen.width && p.y <= UnityEngine.Screen.height)
                        s.AppendLine(string.Format(CultureInfo.InvariantCulture, "  note {0} at {1:F0} {2:F0}", Kind(note), p.x, p.y));
                }
            }
            List<string> names = new List<string>();
            foreach (Button b in Buttons())
            {
                // This counts earlier entries that are either this exact name or this name
                // followed by a space, so the third OK prints as "OK 3".
                int n = names.Count(x => x == Name(b) || x.StartsWith(Name(b) + " "));
                names.Add(n == 0 ? Name(b) : Name(b) + " " + (n + 1));
            }
            s.AppendLine("  buttons: " + string.Join(", ", names));
            return s.ToString();
        }

        static string Kind(INoteObject note)
        {
            SwipeNoteObject swipe = note as SwipeNoteObject;
            if (swipe == null)
                return note.GetType().Name.Replace("Object", "");
            // Any note that is not a swipe shows its class name without "Object", for example
            // NormalNoteObject becomes NormalNote. Single swipes add their direction; the other
            // swipes print Right or Left.
            return swipe.isSingle ? "SwipeSingle" + swipe.direction : swipe.right ? "SwipeRight" : "SwipeLeft";
        }
    }
}
