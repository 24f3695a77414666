using System.IO;
using UnityEngine;

public class CMCamera {

    /// <summary>
    /// The screen as PNG. Call it at the end of a frame, when the screen is drawn.
    /// </summary>
    public static byte[] TakeScreenshotAsBytes() {
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        return texture.EncodeToPNG();
    }

    /// <summary>
    /// Writes the screen as PNG under CMConfig.appDataRoot and returns the file's path.
    /// </summary>
    public static string TakeScreenshotAsFile() {
        string path = CMConfig.appDataRoot + "/screenshot.png";
        File.WriteAllBytes(path, TakeScreenshotAsBytes());
        return path;
    }
}
