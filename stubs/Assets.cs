// Stand-in for Unity's assets and devices: cameras, silent audio, sprites, textures with a real
// PNG encoder, text assets, and renderers and animators that only keep what the code sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>An orthographic camera: orthographicSize world units from the centre to the top edge.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        /// <summary>
        /// Only an orthographic projection is modelled here; a Unity camera set to perspective maps
        /// points differently.
        /// </summary>
        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            return new Vector3(p.x * PixelsPerUnit + Screen.width / 2f, p.y * PixelsPerUnit + Screen.height / 2f, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float ppu = PixelsPerUnit;
            return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) / ppu, (position.y - Screen.height / 2f) / ppu, position.z));
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Here dspTime follows the player's frame clock, not a separate audio clock as in Unity,
        /// so scheduled ends line up exactly with the stub's frames.
        /// </summary>
        public static double dspTime { get { return Player.time; } }
    }

    /// <summary>Makes no sound: time runs while it plays, up to the clip's length or the scheduled end.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float time;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        bool paused;
        double scheduledEnd = double.MaxValue;

        public void Play()
        {
            isPlaying = clip != null;
            paused = false;
            scheduledEnd = double.MaxValue;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
            time = 0;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }

        /// <summary>
        /// This only records the clip in oneShots; Unity plays it over the current clip and keeps
        /// no list.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }

        public void SetScheduledEndTime(double dspTime) { scheduledEnd = dspTime; }

        internal void Tick(float deltaTime)
        {
            if (!isPlaying)
                return;
            time += deltaTime;
            if (time >= clip.length || AudioSettings.dspTime >= scheduledEnd)
            {
                isPlaying = false;
                time = 0;
            }
        }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        readonly int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Nothing is rendered, so the screen read is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>
        /// Every row is all zero bytes because the stub stores no pixels; Unity encodes the pixels
        /// the texture actually holds.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                    z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] buffer, int offset, uint value)
        {
            for (int i = 0; i < 4; i++)
                buffer[offset + i] = (byte)(value >> (24 - 8 * i));
        }

        static void BigEndian(byte[] buffer, int offset, int value) { BigEndian(buffer, offset, (uint)value); }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            BigEndian(chunk, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            BigEndian(chunk, 8 + data.Length, ~crc);
            png.Write(chunk, 0, chunk.Length);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        Material shared = new Material();
        bool instanced;

        /// <summary>The first read makes this renderer's own copy of its material, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = new Material(shared);
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] newPositions) { positions = newPositions; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Keeps the state last played and the triggers set.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public readonly List<string> triggers = new List<string>();

        public void Play(string stateName) { state = stateName; }

        /// <summary>
        /// layer and normalizedTime are ignored here; Unity uses them to pick the layer and the
        /// point in the state to start from.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }

        public void SetTrigger(string name) { triggers.Add(name); }
    }
}
