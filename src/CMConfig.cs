using UnityEngine;

/// <summary>
/// App settings. A game's config sets them, then calls Init.
/// </summary>
public class CMConfig {

    public enum Locale {
        zh_CN,
        en_US,
    }

    public static bool isDebugEnabled;
    public static Locale locale;
    public static bool isNetworkRequestEnabled;
    public static bool isNetworkLogEnabled;

    // Basic Info
    public static string appName;
    public static int versionCode;
    public static string versionName;
    public static bool isAdEnabled;
    public static bool isAdmobEnabled;
    public static bool isGoogleIABEnabled;

    // App store
    public static string appStoreUrlDefault;
    public static string appStoreUrlAndroid;
    public static string appStoreUrlIos;

    /// <summary>
    /// Root folder for the app's files.
    /// </summary>
    public static string appDataRoot;

    /// <summary>
    /// Derives the settings that depend on the others and on the device.
    /// </summary>
    public static void Init() {
        appDataRoot = Application.persistentDataPath;
    }
}
