/*
 * Sends messages to Unity's Debug log only while isLogEnabled is true, which subclasses may
 * change; Alert just logs its message with the prefix "Alert: ".
 */
using UnityEngine;

public class CMDebug {
    protected static bool isLogEnabled = true;

    public static void Log(object message) {
        if (isLogEnabled) {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message) {
        if (isLogEnabled) {
            Debug.LogWarning(message);
        }
    }

    public static void Alert(object message) {
        Log("Alert: " + message);
    }
}
