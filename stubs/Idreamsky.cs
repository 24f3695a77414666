// Stand-in for the Idreamsky billing binding (CMIdreamskyAndroid, CMIdreamskyAndroidManager): no payment
// service is reached. Init answers succeeded; Pay answers unpaid unless a test's own call has set
// isPaidForTest.
using System;
using UnityEngine;

public class CMIdreamskyAndroidManager {
}

namespace Idreamsky {
    public class CMIdreamskyAndroid {
        public static string key;
        public static string appSecret;

        // Set by tests only.
        public static bool isPaidForTest = false;

        public static void Init(bool isDebug, Action<bool, string> callback) {
            callback(true, null);
        }

        public static void Pay(string extra, int pid, float amount, bool isDebug, Action<bool, string> callback) {
            if (isPaidForTest) {
                Debug.Log("[idreamsky] paid " + amount + " for pid " + pid);
                callback(true, null);
            } else {
                callback(false, "The payment was not made.");
            }
        }
    }
}
