/*
 * Builds the fixed database contents that the boot scene hands to its managers: episodes, songs,
 * skins, coupons and note skin sets. Chart and story text is read from disk while a list is being
 * built, so a missing file throws at that point. Art and audio are fresh placeholder sprites,
 * textures and silent clips. Each call builds new lists and new objects, so no two callers share
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What the inspector holds for the databases: episodes, songs, skins, coupons and note skins.
    /// Charts and story scripts are files under data/. Art and sound are blank placeholders.
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// The path is resolved against the program's base directory, not the working directory, so
        /// the data folder has to sit next to the executable. The whole file is read into the
        /// TextAsset in one go.
        /// </summary>
        static TextAsset Asset(string path)
        {
            return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", path)));
        }

        /// <summary>
        /// Only episodes above 0 read a story, for example number 3 reads stories/episode3.txt.
        /// Episode 0 gets a null StoryData, so anything that reads it has to cope with null.
        /// </summary>
        static Episode_R Episode(int number, int reqLevel, string name)
        {
            return new Episode_R
            {
                Number = number, reqLevel = reqLevel, Name = name, Album = new Sprite { name = "episode" + number },
                StoryData = number > 0 ? Asset("stories/episode" + number + ".txt") : null
            };
        }

        // Index 0 is never shown; the later episodes open at the levels the result screen announces.
        public static List<Episode_R> Episodes()
        {
            return new List<Episode_R>
            {
                Episode(0, 1, "Prologue"),
                Episode(1, 1, "Departure"),
                Episode(2, 3, "The Harbour"),
                Episode(3, 7, "Night Train"),
                Episode(4, 13, "Old Town"),
                Episode(5, 20, "Homecoming"),
            };
        }

        /// <summary>
        /// The clip is mono at 44100 samples a second, so 24 seconds gives 1,058,400 samples.
        /// Charts become NoteData in the order given, matching LevelList index by index. BPM is
        /// fixed at "120" and the preview bounds at 4 and 14 for every song.
        /// </summary>
        static Music_R Song(int id, int episode, string name, string composer, int[] levels, int gold, float seconds, params string[] charts)
        {
            return new Music_R
            {
                ID = id, EpisodeID = episode, Name = name, Composer = composer, Bpm = "120",
                AlbumArt = new Sprite { name = "album" + id }, LevelList = new List<int>(levels), reqGold = gold,
                Audio = AudioClip.Create("song" + id, (int)(seconds * 44100), 1, 44100, false), PrevAudioMin = 4, PrevAudioMax = 14,
                NoteData = Array.ConvertAll(charts, chart => Asset("charts/" + chart + ".xml"))
            };
        }

        // Song -1 is the tutorial; pro shares the hard chart; EpisodeID 0 marks free play, where song 24 is owned from the start.
        public static List<Music_R> Songs()
        {
            // The levels and the charts line up by index. Song 1's Basic (level 2) plays
            // song_basic, and its Hard (5) and Pro (8) both play song_hard. Only songs 25 and 26
            // have a gold cost (200 and 1000); every other song has 0.
            return new List<Music_R>
            {
                Song(-1, -1, "Tutorial", "Sound Team", new[] { 1, 1, 1 }, 0, 40, "tutorial", "tutorial", "tutorial"),
                Song(1, 1, "First Light", "Ana Vale", new[] { 2, 5, 8 }, 0, 24, "song_basic", "song_hard", "song_hard"),
                Song(2, 1, "Paper Boats", "Ken Ito", new[] { 3, 6, 9 }, 0, 24, "song_basic", "song_hard", "song_hard"),
                Song(3, 2, "Salt Wind", "Ana Vale", new[] { 3, 7, 10 }, 0, 24, "song_basic", "song_hard", "song_hard"),
                Song(4, 3, "Rail Lights", "Mo Reyes", new[] { 4, 8, 11 }, 0, 24, "song_basic", "song_hard", "song_hard"),
                Song(5, 4, "Stone Steps", "Ken Ito", new[] { 5, 9, 12 }, 0, 24, "song_basic", "song_hard", "song_hard"),
                Song(6, 5, "Home Again", "Mo Reyes", new[] { 6, 10, 13 }, 0, 24, "song_basic", "song_hard", "song_hard"),
                Song(24, 0, "Open Road", "Lia Park", new[] { 2, 6, 9 }, 0, 24, "song_basic", "song_hard", "song_hard"),
                Song(25, 0, "Blue Hour", "Lia Park", new[] { 3, 7, 10 }, 200, 24, "song_basic", "song_hard", "song_hard"),
                Song(26, 0, "Gold Rush", "Ana Vale", new[] { 5, 9, 12 }, 1000, 24, "song_basic", "song_hard", "song_hard"),
            };
        }

        // Skins 0 and 2 are owned and worn from the start; InGameID picks the note skin set or effect.
        public static List<SkinItem_R> Skins(GameObject icon)
        {
            // All four entries point at the one icon object passed in. InGameID numbers 1 and 2
            // again within each category, so the ID only means something together with the
            // category. The entries with no reqGold keep the numeric default of 0.
            return new List<SkinItem_R>
            {
                new SkinItem_R { ID = 0, Name = "Basic Note", category = SkinItem_R.Category.note, Icon = icon, InGameID = 1 },
                new SkinItem_R { ID = 1, Name = "Neon Note", category = SkinItem_R.Category.note, reqGold = 250, Icon = icon, InGameID = 2 },
                new SkinItem_R { ID = 2, Name = "Basic Effect", category = SkinItem_R.Category.effect, Icon = icon, InGameID = 1 },
                new SkinItem_R { ID = 3, Name = "Spark Effect", category = SkinItem_R.Category.effect, reqGold = 200, Icon = icon, InGameID = 2 },
            };
        }

        public static List<Coupon_R> Coupons()
        {
            // Each coupon sets only the field its kind uses. Gold sets goldValue, exp sets
            // expValue, and item and music set itemID, which here names skin 1 and song 25 from
            // the lists above.
            return new List<Coupon_R>
            {
                new Coupon_R { ID = 1, value = "GOLD100", getItem = Coupon_R.GetItem.gold, goldValue = 100 },
                new Coupon_R { ID = 2, value = "NEONNOTE", getItem = Coupon_R.GetItem.item, itemID = 1 },
                new Coupon_R { ID = 3, value = "BLUEHOUR", getItem = Coupon_R.GetItem.music, itemID = 25 },
                new Coupon_R { ID = 4, value = "LEVELUP", getItem = Coupon_R.GetItem.exp, expValue = 1.5f },
            };
        }

        // One set for each note skin's InGameID, 1 and 2.
        public static List<NoteSkins> NoteSkins()
        {
            List<NoteSkins> sets = new List<NoteSkins>();
            // Starting at 1 puts InGameID n's set at list index n - 1.
            for (int i = 1; i <= 2; i++)
                sets.Add(new NoteSkins
                {
                    dongsiNote = new Texture { name = "dongsi" + i }, longNoteHead = new Texture { name = "longHead" + i },
                    longNoteBody = new Texture { name = "longBody" + i }, normalNote = new Texture { name = "normal" + i },
                    slideNoteHead = new Texture { name = "slideHead" + i }, slideNoteLine = new Texture { name = "slideLine" + i },
                    swipeNote = new Sprite { name = "swipe" + i }, swipeNoteSingle = new Sprite { name = "swipeSingle" + i }
                });
            return sets;
        }
    }
}
