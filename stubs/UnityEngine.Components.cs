// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the scripts touch --
// Camera, Canvas, CanvasGroup, Animator, Rigidbody, Collider, Collision, renderers, Material,
// Texture, Texture2D (real PNG encoding), Sprite, TextMesh, audio and Gizmos. They hold their state;
// nothing is drawn, simulated or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>A camera; nothing is rendered.</summary>
    public class Camera : Behaviour
    {
    }

    /// <summary>A UI canvas; nothing is drawn.</summary>
    public class Canvas : Behaviour
    {
    }

    /// <summary>Opacity and input switch for a UI subtree.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    /// <summary>Animation state machine; the parameters are remembered, nothing animates.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized]
        private Dictionary<string, bool> bools;

        public void SetBool(string name, bool value)
        {
            bools = bools ?? new Dictionary<string, bool>();
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools != null && bools.TryGetValue(name, out bool value) && value;
        }
    }

    /// <summary>A physics body; the host moves it and reports its contacts.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    /// <summary>A collision shape; the host reports its triggers and collisions.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    /// <summary>What OnCollisionEnter receives: the other collider and its body's object.</summary>
    public class Collision
    {
        private readonly Collider other;

        internal Collision(Collider other)
        {
            this.other = other;
        }

        public Collider collider
        {
            get { return other; }
        }

        public GameObject gameObject
        {
            get
            {
                Rigidbody body = other.GetComponentInParent<Rigidbody>();
                return body != null ? body.gameObject : other.gameObject;
            }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    /// <summary>
    /// Draws a mesh with a material. As in Unity, the first read of material gives this renderer its
    /// own copy of the assigned one.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        private Material assigned;

        [NonSerialized]
        private bool instanced;

        public Material material
        {
            get
            {
                if (!instanced && assigned != null)
                {
                    assigned = assigned.Instance();
                    instanced = true;
                }
                return assigned;
            }
            set
            {
                assigned = value;
                instanced = false;
            }
        }
    }

    /// <summary>Renderer of a static mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Renderer of a skinned (animated) mesh.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>A surface: a main texture and named shader colours.</summary>
    public class Material : Object
    {
        public Texture mainTexture;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : Color.black;
        }

        internal Material Instance()
        {
            Material copy = (Material)Copy();
            copy.colors = new Dictionary<string, Color>(colors);
            copy.name = name + " (Instance)";
            return copy;
        }
    }

    /// <summary>Base of textures: a size.</summary>
    public class Texture : Object
    {
        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }
    }

    /// <summary>A texture with pixels in memory (row 0 at the bottom); it encodes and reads PNG files.</summary>
    public class Texture2D : Texture
    {
        private int w;
        private int h;
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        public override int width
        {
            get { return w; }
        }

        public override int height
        {
            get { return h; }
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            }
            Array.Copy(colors, pixels, colors.Length);
        }

        public void Apply()
        {
        }

        /// <summary>An RGBA, 8 bit PNG of the pixels, top row first.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    raw.WriteByte(ToByte(c.r));
                    raw.WriteByte(ToByte(c.g));
                    raw.WriteByte(ToByte(c.b));
                    raw.WriteByte(ToByte(c.a));
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zlib);
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            WriteUInt32(header, 0, (uint)w);
            WriteUInt32(header, 4, (uint)h);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Takes the size from a PNG's header (the pixels start blank); false if it is not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47
                || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
            {
                return false;
            }
            w = (int)ReadUInt32(data, 16);
            h = (int)ReadUInt32(data, 20);
            pixels = new Color[w * h];
            return true;
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }

        private static void WriteUInt32(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint ReadUInt32(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteUInt32(length, 0, (uint)data.Length);
            stream.Write(length, 0, 4);
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            stream.Write(typeAndData, 0, typeAndData.Length);
            byte[] crc = new byte[4];
            WriteUInt32(crc, 0, Crc32(typeAndData));
            stream.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    /// <summary>A picture cut from a texture.</summary>
    public class Sprite : Object
    {
        private Texture2D source;

        public Texture2D texture
        {
            get { return source; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { source = texture };
        }
    }

    /// <summary>3D text in the world.</summary>
    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    /// <summary>A sound asset.</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>Plays clips; only the state is kept, nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;

        [NonSerialized]
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>Editor drawing aids; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Unity's newer scene API; the scripts load scenes through Application.LoadLevel.</summary>
    public static class SceneManager
    {
    }
}

namespace UnityEngine.AI
{
    /// <summary>Unity's navigation agent; the scripts that import UnityEngine.AI do not use it.</summary>
    public class NavMeshAgent : Behaviour
    {
    }
}
