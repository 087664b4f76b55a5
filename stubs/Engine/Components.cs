// Stand-in for Unity's built-in components. Cameras map screen points orthographically; Physics2D
// answers point and circle queries over the box colliders of active objects; visual and audio parts
// keep their state and time (nothing is drawn or heard); Texture2D holds pixels and writes real PNGs.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        Vector3 Scale => new Vector3(orthographicSize * 2 / Screen.height, orthographicSize * 2 / Screen.height, 1);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            // Always maps orthographically and returns the input z unchanged, while Unity adds z
            // as a distance in front of the camera. With the camera at (0, 0, -10), size 5 and a
            // 1080x1920 screen, (540, 960, 10) gives (0, 0, 10), where Unity gives z 0.
            return new Vector3(p.x + (position.x - Screen.width / 2f) * Scale.x, p.y + (position.y - Screen.height / 2f) * Scale.y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / Scale.x + Screen.width / 2f, (position.y - p.y) / Scale.y + Screen.height / 2f, 0);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual bool Overlaps(Vector2 point, float radius) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override bool Overlaps(Vector2 point, float radius)
        {
            // The box follows only position and offset; the transform's rotation and scale are
            // ignored, though Unity applies both.
            Vector2 c = (Vector2)transform.position + offset;
            float dx = System.Math.Max(System.Math.Abs(point.x - c.x) - size.x / 2, 0);
            float dy = System.Math.Max(System.Math.Abs(point.y - c.y) - size.y / 2, 0);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Hits(Vector2 point, float radius, int layerMask) =>
            EngineLoop.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>())
                .Where(c => c.enabled && c.Overlaps(point, radius));

        /// <summary>
        /// The default mask -1 also hits the Ignore Raycast layer, which Unity's default
        /// DefaultRaycastLayers leaves out.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) => Hits(point, 0, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1) => Hits(point, 0, layerMask).ToArray();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) => Hits(point, radius, layerMask).ToArray();
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    /// <summary>A pixel buffer; there is no renderer, so ReadPixels reads a blank (black) frame.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.black, width * height).ToArray();
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.black;
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte((byte)(Mathf.Clamp01(c.r) * 255));
                    raw.WriteByte((byte)(Mathf.Clamp01(c.g) * 255));
                    raw.WriteByte((byte)(Mathf.Clamp01(c.b) * 255));
                }
            }
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true)) raw.WriteTo(z);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            // Color type 2 is RGB without alpha, whatever format the texture was made with; Unity
            // keeps the alpha channel of an RGBA32 texture.
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Reads a PNG of 8-bit RGB rows without filters, as EncodeToPNG writes them.</summary>
        public bool LoadImage(byte[] data)
        {
            // Returns false for anything but this PNG layout, including JPG data, which Unity also
            // loads.
            if (data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            int w = ReadInt(data, 16), h = ReadInt(data, 20);
            var idat = new MemoryStream();
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int length = ReadInt(data, pos);
                if (System.Text.Encoding.ASCII.GetString(data, pos + 4, 4) == "IDAT") idat.Write(data, pos + 8, length);
                pos += length + 12;
            }
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] bytes = raw.ToArray();
            width = w;
            height = h;
            pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int i = y * (w * 3 + 1) + 1 + x * 3;
                    pixels[(h - 1 - y) * w + x] = new Color(bytes[i] / 255f, bytes[i + 1] / 255f, bytes[i + 2] / 255f);
                }
            }
            return true;
        }

        static int ReadInt(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];

        static void WriteInt(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24));
            s.WriteByte((byte)(v >> 16));
            s.WriteByte((byte)(v >> 8));
            s.WriteByte((byte)v);
        }

        static void WriteChunk(Stream png, string type, byte[] body)
        {
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            WriteInt(png, body.Length);
            png.Write(typeBytes);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typeBytes.Concat(body))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(png, (int)~crc);
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Plays its clip for clip.length of game time, as Unity only on an active object; nothing moves.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        float endTime = -1;

        public bool isPlaying => Time.time < endTime;
        public bool Play()
        {
            if (!gameObject.activeInHierarchy) return false;
            endTime = Time.time + (clip ? clip.length : 0);
            return true;
        }
        public void Stop() => endTime = -1;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Records triggers and floats; the state's normalizedTime runs with time (one loop a second).</summary>
    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetFloat(string name, float value) => floats[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = Time.time };
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Is playing for clip.length of game time after Play; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float endTime = -1;

        public bool isPlaying => Time.time < endTime;
        /// <summary>
        /// The pitch does not change the play time here; in Unity a pitch of 2 ends the clip in
        /// half its length.
        /// </summary>
        public void Play() => endTime = Time.time + (clip ? clip.length : 0);
        public void Stop() => endTime = -1;
    }

    /// <summary>Plays for its duration or until Stop.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public Color startColor = Color.white;
        public float time;
        float endTime = -1;

        public bool isPlaying => Time.time < endTime;
        /// <summary>
        /// Ends after one duration, ignoring looping and child systems, which Unity's Play includes
        /// by default.
        /// </summary>
        public void Play() => endTime = Time.time + duration;
        public void Stop() => endTime = -1;
    }
}
