/*
 * Checks the reborn offer that follows a death: its countdown, reviving with a saved life, buying
 * lives through Google Play or Idreamsky, and the debug pass. Each test turns reborn on in the
 * constructor, then calls Die to reach the offer at score 0. The GoogleIAB and CMIdreamskyAndroid
 * test flags decide whether billing is supported and whether a purchase is paid, and PlayerPrefs
 * holds the life count and the mark of an unconsumed purchase.
 */
using UnityEngine;
using Xunit;

using Idreamsky;

public class RebornTests : GameTest {
    /// <summary>
    /// Appears in the Google Play log lines and in the "Purchased." PlayerPrefs key that marks a
    /// purchase not yet consumed.
    /// </summary>
    private const string rebornProductId = "bradelix.fattybird.reborn";

    public RebornTests() {
        FBConfig.isRebornEnabled = true;
    }

    /// <summary>
    /// Starts a game and dies; the reborn dialog shows 1 s later.
    /// </summary>
    private static void Die() {
        Host.Start();
        // "wait 1.1" passes the one-second delay before the dialog.
        Play("tap", "hit", "wait 1.1");
    }

    [Fact]
    public void TheOfferCountsDownThenTheBoardFollows() {
        Die();
        // The countdown starts at 9 and input is off; after 9 s it reads 0, one second later the
        // offer closes, and 3 s after that the board shows.
        Assert.Equal("[screen] Score: 0 | Lives: 0 | Reborn? 9", Host.Screen());
        Assert.False(director.controller.enabled);
        Play("wait 9");
        Assert.Equal("[screen] Score: 0 | Lives: 0 | Reborn? 0", Host.Screen());
        Play("wait 1");
        Assert.Equal("[screen] ", Host.Screen());
        Assert.True(director.controller.enabled);
        Play("wait 3");
        Assert.Equal("[screen] Board: score 0, best 0, buttons rate facebook share", Host.Screen());
    }

    [Fact]
    public void YesWithALifeRevivesAnInvincibleBirdAndPlayGoesOn() {
        PlayerPrefs.SetInt("lives", 1);
        Die();
        // "Yes" spends the saved life, so the count drops from 1 to 0 and play resumes.
        Play("tap yes");
        Assert.Equal("0", director.livesTextMesh.text);
        Assert.Equal("[screen] Score: 0", Host.Screen());
        Assert.True(director.controller.enabled);
        // The revived bird is thrown upward and drawn at half alpha while it is invincible.
        Assert.True(director.bird.rigidbody2D.velocity.y > 20);
        Assert.Equal(0.5f, director.bird.alpha);
        Play("tap");
        // While invincible, a tap neither spins nor turns the bird; it stays at 20 degrees.
        Assert.Equal(0, director.bird.rigidbody2D.angularVelocity);
        Assert.Equal(Quaternion.Euler(0, 0, 20), director.bird.transform.rotation);
        // A hit during invincibility saves no new score, and the alpha blinks between 0.2 and 1;
        // once the invincibility has run out, the next hit saves a second score.
        Play("hit", "wait 3.5");
        Assert.Equal(1, Count("saved FlabbyBirdScore"));
        Assert.Contains(director.bird.alpha, new[] { 0.2f, 1f });
        Assert.Equal("[screen] Score: 1", Host.Screen());
        Play("wait 1.5", "hit");
        Assert.Equal(2, Count("saved FlabbyBirdScore"));
    }

    [Fact]
    public void WithAdmobOffPlayStartsAndTheBirdRevivesWithoutABanner() {
        CMConfig.isAdmobEnabled = false;
        PlayerPrefs.SetInt("lives", 1);
        Die();
        Play("tap yes");
        Assert.Equal("[screen] Score: 0", Host.Screen());
        // With AdMob off, reviving shows no banner.
        Assert.Equal(0, Count("[admob] banner"));
    }

    [Fact]
    public void AnUnpaidGooglePlayPurchaseGivesNoLives() {
        Die();
        Play("tap yes");
        // An unpaid purchase is reported as cancelled and adds no lives; "no" then leads to the
        // board 3 s later.
        Assert.Contains("[toast] Purchase cancelled.", log.ToString());
        Assert.Equal("0", director.livesTextMesh.text);
        Play("tap no", "wait 3");
        Assert.Equal("[screen] Board: score 0, best 0, buttons rate facebook share", Host.Screen());
    }

    [Fact]
    public void APaidGooglePlayPurchaseIsConsumedAndItsLivesRevive() {
        GoogleIAB.isPaidForTest = true;
        Die();
        Play("tap yes");
        Assert.Contains("[Google Play] consumed " + rebornProductId, log.ToString());
        Assert.Contains("[toast] Successfully purchased!", log.ToString());
        Assert.Contains("\"description\":\"GoogleIAB:" + rebornProductId + "\"", log.ToString());
        // The purchase is consumed and its mark cleared to 0, and the lives count runs from 1 to 3
        // within 0.3 s. When the offer closes, one life is spent, which leaves 2.
        Assert.Equal(0, PlayerPrefs.GetInt("Purchased." + rebornProductId));
        Assert.Equal("[screen] Score: 0 | Lives: 1", Host.Screen());
        Play("wait 0.3");
        Assert.Equal("[screen] Score: 0 | Lives: 3", Host.Screen());
        Play("wait 0.5");
        Assert.Equal("[screen] Score: 0", Host.Screen());
        Assert.Equal("2", director.livesTextMesh.text);
    }

    [Fact]
    public void AnOwnedRebornIsConsumedNotBoughtAgain() {
        GoogleIAB.isPaidForTest = true;
        // An owned but unconsumed purchase is set up first, so "yes" consumes it instead of buying
        // again, and the purchase count stays at 1.
        GoogleIAB.purchaseProduct(rebornProductId);
        GoogleIAB.isPaidForTest = false;
        Die();
        Play("tap yes");
        Assert.Equal(1, Count("[Google Play] purchased"));
        Assert.Contains("[Google Play] consumed " + rebornProductId, log.ToString());
        Assert.Contains("[toast] Successfully purchased!", log.ToString());
    }

    [Fact]
    public void AMarkedUnconsumedPurchaseComesBackAsLivesAtLevelStart() {
        GoogleIAB.isPaidForTest = true;
        GoogleIAB.purchaseProduct(rebornProductId);
        // At level start the mark set here turns into 3 lives and is cleared.
        PlayerPrefs.SetInt("Purchased." + rebornProductId, 1);
        Host.Start();
        Assert.Equal(3, PlayerPrefs.GetInt("lives"));
        Assert.Equal(0, PlayerPrefs.GetInt("Purchased." + rebornProductId));
    }

    [Fact]
    public void WithoutBillingSupportNothingIsBought() {
        // With no billing support, even a paid flag produces only the login toast and no Google
        // Play call.
        GoogleIAB.isBillingSupportedForTest = false;
        GoogleIAB.isPaidForTest = true;
        Die();
        Play("tap yes");
        Assert.Contains("[toast] You may have not logged in Google Play.", log.ToString());
        Assert.Equal(0, Count("[Google Play]"));
    }

    [Fact]
    public void IdreamskyPurchaseFailsUnpaidAndAddsLivesWhenPaid() {
        // On the Idreamsky channel the first "yes" fails unpaid; once paid, the second "yes"
        // records price 1 and gives 3 lives without touching Google Play.
        FBConfig.purchaseChannel = FBConfig.PurchaseChannel.Idreamsky;
        Die();
        Play("tap yes");
        Assert.Contains("[toast] Purchase failed.", log.ToString());
        CMIdreamskyAndroid.isPaidForTest = true;
        Play("tap yes", "wait 0.3");
        Assert.Contains("\"description\":\"idreamsky:1\",\"price\":1", log.ToString());
        Assert.Equal("[screen] Score: 0 | Lives: 3", Host.Screen());
        Assert.Equal(0, Count("[Google Play]"));
    }

    [Fact]
    public void TheDebugPassTakesThePurchasedPathWithoutBilling() {
        Die();
        // The pass takes the success path without billing; after 0.9 s play resumes with 2 lives
        // left.
        Play("tap pass", "wait 0.9");
        Assert.Contains("[toast] Successfully purchased!", log.ToString());
        Assert.Equal(0, Count("[Google Play]"));
        Assert.Equal("[screen] Score: 0", Host.Screen());
        Assert.Equal("2", director.livesTextMesh.text);
    }
}
