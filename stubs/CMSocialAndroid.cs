// Stand-in for the Android share sheet binding: no sheet opens; the share is logged.
using UnityEngine;

public class CMSocialAndroid {
    public static void ShareImage(string path, string title) {
        Debug.Log("[share] " + title + ": " + path);
    }
}
