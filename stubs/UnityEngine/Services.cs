// Stand-in for Unity 4's static services that the game uses: PlayerPrefs (in memory), Random, Time,
// Application, Debug (to standard output), Screen and Texture2D (a blank screen: nothing is drawn).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Text;

namespace UnityEngine {
    public static class PlayerPrefs {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) {
            return values.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }

        public static bool HasKey(string key) {
            return values.ContainsKey(key);
        }

        public static void DeleteAll() {
            values.Clear();
        }
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) {
            return random.Next(min, max);
        }

        public static float Range(float min, float max) {
            // The result never reaches max here, while Unity's float Range can return max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Time {
        public static float deltaTime {
            // This is fixed at one frame of 0.02 s, while in Unity it is the measured length of
            // the last frame.
            get { return Engine.frameTime; }
        }
    }

    public static class Application {
        public static string persistentDataPath {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "FBPersistentData")).FullName; }
        }

        public static void OpenURL(string url) {
            Debug.Log("[url opened] " + url);
        }

        /// <summary>
        /// The level is loaded before the next frame.
        /// </summary>
        public static void LoadLevel(string name) {
            Engine.levelToLoad = name;
        }

        public static void CaptureScreenshot(string filename, int superSize) {
            // Writes a blank image at once and ignores superSize. Unity captures at the end of the
            // frame and multiplies the resolution by superSize.
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Screen {
        public const int width = 320;
        public const int height = 480;
    }

    public class Texture2D {
        private readonly int width, height;

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) {
        }

        public void Apply() {
        }

        /// <summary>
        /// A black RGB image of the texture's size.
        /// </summary>
        public byte[] EncodeToPNG() {
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal)) {
                zlib.Write(new byte[(width * 3 + 1) * height]);
            }
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data) {
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, typeAndData);
            data.CopyTo(typeAndData, 4);
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typeAndData);
            BinaryPrimitives.WriteUInt32BigEndian(number, Crc32.HashToUInt32(typeAndData));
            png.Write(number);
        }
    }
}
