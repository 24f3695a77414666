using UnityEngine;

using Parse;

/// <summary>
/// Records sent to the backend; the game's network request extends it.
/// </summary>
public class CMNetworkLog : MonoBehaviour {
    protected static CMNetworkLog _instance;

    /// <summary>
    /// Adds the app name, version name and version code to the record.
    /// </summary>
    protected void AddBasicInfo(ParseObject parseObject) {
        parseObject["appName"] = CMConfig.appName;
        parseObject["versionName"] = CMConfig.versionName;
        parseObject["versionCode"] = CMConfig.versionCode;
    }
}
