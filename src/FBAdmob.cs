/*
 * Subclass of CMAdmob whose Awake destroys its game object when AdMob is disabled, and otherwise
 * sets the publisher id before base setup.
 */
using UnityEngine;

/// <summary>
/// CMAdmob with fatty bird config.
/// </summary>
public class FBAdmob : CMAdmob {
    public new static FBAdmob instance {
        get {
            // Yields null when the stored instance isn't an FBAdmob.
            return CMAdmob.instance_ as FBAdmob;
        }
        set {
            CMAdmob.instance_ = value;
        }
    }

    override protected void Awake() {
		if (!CMConfig.isAdmobEnabled) {
			Destroy(gameObject);
			return;
		}
        publisherId = "YOUR_ADMOB_PUBLISHER_ID";
        base.Awake();
    }

    override protected void Start() {
        base.Start();
    }

    override protected void Update() {
        base.Update();
    }
}
