// Stand-in for the Unity engine: assets (TextAsset, Texture2D, Sprite, AudioClip) and AudioSource, Animator.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Utf8(data);

        // UTF-8 text without a byte order mark (shared with WWW.text).
        internal static string Utf8(byte[] b)
        {
            if (b == null) return "";
            using var r = new StreamReader(new MemoryStream(b), System.Text.Encoding.UTF8, true);
            return r.ReadToEnd();
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Size from the PNG header (IHDR); 0x0 when the bytes are not a PNG.
        internal static Texture2D FromPng(byte[] b)
        {
            bool png = b != null && b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G'
                && b[12] == 'I' && b[13] == 'H' && b[14] == 'D' && b[15] == 'R';
            return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(0, 0);
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, name = texture != null ? texture.name : "" };
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("PlayOneShot: " + (clip != null ? clip.name : "null"));
    }

    public class Animator : Component
    {
        // Triggers set and not reset (no state machine consumes them here).
        public HashSet<string> triggers { get; } = new HashSet<string>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }
}
