/*
 * Constructs the config, utility and Android manager objects on Awake, config first.
 */
using UnityEngine;

public class FBBoot : MonoBehaviour {

    void Awake() {
        CMDebug.Log("FBBoot.Awake");

        new CMConfig();
        new FBConfig();
        new CMUtil();

        new CMIdreamskyAndroidManager();
    }
}
