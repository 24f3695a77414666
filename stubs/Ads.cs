// Stand-in for the ad plugins' bindings (CMAdmob for AdMob, CMSponsorPay for SponsorPay): no ads are
// served. Awake registers the instance and logs the ids; the banner's state is kept and logged.
using UnityEngine;

public class CMAdmob : MonoBehaviour {
    protected static CMAdmob instance_;

    public string publisherId;
    public bool isCreated;

    protected virtual void Awake() {
        instance_ = this;
        Debug.Log("[admob] publisher " + publisherId);
    }

    protected virtual void Start() {
    }

    protected virtual void Update() {
    }

    public void CreateTopBanner() {
        isCreated = true;
        Debug.Log("[admob] top banner created");
    }

    public void ShowBanner() {
        Debug.Log("[admob] banner shown");
    }

    public void HideBanner() {
        Debug.Log("[admob] banner hidden");
    }
}

namespace Prime31.CylaRio {
    public class CMSponsorPay : MonoBehaviour {
        public string appId;
        public string securityToken;
        public string userId;

        protected void Awake() {
            Debug.Log("[sponsorpay] app " + appId + ", user " + userId);
        }

        protected void Start() {
        }

        protected void Update() {
        }
    }
}
