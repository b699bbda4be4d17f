// Stand-in for small UnityEngine statics and types (Unity engine): Debug, Input, KeyCode, Screen, Resolution,
// FullScreenMode, SystemInfo, ScreenCapture, Gizmos, TextAsset, Canvas, CanvasGroup, Light, RenderSettings, Shader.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    // Log goes to standard output, warnings and errors to standard error.
    public static class Debug
    {
        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Text(message));
        }

        // There is no scene view: lines are not drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }
    }

    /// <summary>
    /// Only five of Unity's key codes are defined, with the numbers Unity gives them; no other key
    /// has a name here.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        P = 112,
        RightArrow = 275,
        LeftArrow = 276,
        F4 = 285
    }

    // No keyboard is read: the start and the tests press Rewired actions, so no key is ever down.
    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool anyKey { get { return false; } }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    // A fixed display: a short list of modes; SetResolution stores what it is given.
    public static class Screen
    {
        private static int curWidth = 1920;
        private static int curHeight = 1080;
        private static int curRefresh = 60;

        static Screen()
        {
            PlayerLoop.onReset += Reset;
        }

        private static void Reset()
        {
            curWidth = 1920;
            curHeight = 1080;
            curRefresh = 60;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }

        public static int width { get { return curWidth; } }
        public static int height { get { return curHeight; } }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = curWidth, height = curHeight, refreshRate = curRefresh }; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                // The same four modes on every read, whatever the display; Unity lists the modes
                // the monitor supports.
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 144 }
                };
            }
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            curWidth = width;
            curHeight = height;
            curRefresh = preferredRefreshRate > 0 ? preferredRefreshRate : curRefresh;
            fullScreenMode = fullscreenMode;
        }
    }

    public static class SystemInfo
    {
        // As on Direct3D 11, the usual platform for this game.
        public static bool usesReversedZBuffer { get { return true; } }
    }

    // There is no renderer: a capture is a black PNG of the screen's size.
    public static class ScreenCapture
    {
        /// <summary>
        /// The PNG is written before this returns; Unity takes the shot at the end of the current
        /// frame, so there the file appears later.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.GetFullPath(filename);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(path, EncodeBlankPng(Screen.width, Screen.height));
        }

        // Minimal PNG: 8-bit RGB, one zlib-compressed IDAT, every row filter 0.
        internal static byte[] EncodeBlankPng(int width, int height)
        {
            byte[] raw = new byte[(long)height * (1 + width * 3)];
            byte[] compressed;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Fastest, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                compressed = ms.ToArray();
            }
            byte[] ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width);
            WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = 2;
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc32(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteBE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        private static void WriteBE(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static uint[] crcTable;

        private static uint Crc32(byte[] data, int offset, int count, uint crc)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }

    // Editor-only drawing: nothing to do.
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling)
        {
        }
    }

    // Text data; the field is public so a data file can fill it.
    public class TextAsset : Object
    {
        public string text = "";
    }

    public class Canvas : Behaviour
    {
        // Layout is not computed: nothing to update.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    // Global shader values are only stored.
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> globalInts = new Dictionary<string, int>();

        static Shader()
        {
            PlayerLoop.onReset += () => globalInts.Clear();
        }

        public static void SetGlobalInt(string name, int value)
        {
            globalInts[name] = value;
        }

        public static int GetGlobalInt(string name)
        {
            int v;
            return globalInts.TryGetValue(name, out v) ? v : 0;
        }
    }
}
