/*
 * Destroys itself when FBConfig turns SponsorPay off. Otherwise it sets the app id, token and user
 * id before calling base.Awake.
 */
using UnityEngine;

using Prime31.CylaRio;

public class FBSponsorPay : CMSponsorPay {
    
    private void Awake() {
        if(!FBConfig.isSponsorpayEnabled) {
            Destroy(gameObject);
            return;
        }
        appId = "YOUR_SPONSORPAY_APP_ID";
        securityToken = "YOUR_SPONSORPAY_SECURITY_TOKEN";
        userId = "sample_user";
        base.Awake();
    }
    
    private void Start() {
        base.Start();
    }
    
    private void Update() {
        base.Update();
    }
}
