/*
 * Shows only the UI subtree for the configured distro: Awake disables all three, then enables one.
 */
using UnityEngine;

public class FBDistroChooser : MonoBehaviour {
    public Transform googlePlay;
    public Transform iphone;
    public Transform idreamsky;

    void Awake() {
        // Hide distro UI first
        CMUtil.Disable(googlePlay);
        CMUtil.Disable(iphone);
        CMUtil.Disable(idreamsky);

        // GooglePlayFlappyValentines, the current FBConfig value, and GooglePlayFlappyAJ1 have no
        // case, so they log a warning and get the Google Play UI.
        switch (FBConfig.distro) {
            case FBConfig.Distro.GooglePlay: {
                    CMUtil.Enable(googlePlay);
                    break;
                }
            case FBConfig.Distro.Iphone: {
                    CMUtil.Enable(iphone);
                    break;
                }
            case FBConfig.Distro.Idreamsky: {
                    CMUtil.Enable(idreamsky);
                    break;
                }
            default: {
                    CMDebug.LogWarning("FBDistroChooser.Awake: Distro is not choosen.");
                    CMUtil.Enable(googlePlay);
                    break;
                }
        }
    }

    void Start() {

    }

    void Update() {

    }
}
