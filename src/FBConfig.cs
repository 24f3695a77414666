/*
 * Holds the game's static settings. Its static constructor writes the shared CMConfig values,
 * overrides them per distribution channel, then calls CMConfig.Init. Static field initializers run
 * before the constructor body, so distro and the other fields already hold their values when the
 * branches read them. The constructor runs once, on first use of FBConfig, such as the new
 * FBConfig() in FBBoot.
 */
using UnityEngine;

/// <summary>
/// CMConfig with fatty bird config.
/// </summary>
public class FBConfig : CMConfig {

    // Setting
    /// <summary>
    /// Distribution Platform.
    /// </summary>
    public enum Distro {
        GooglePlay,
        GooglePlayFlappyValentines,
        GooglePlayFlappyAJ1,
        Iphone,
        Idreamsky,
    }

    public enum PurchaseChannel {
        GoogleIAB,
        Idreamsky,
    }

    /// <summary>
    /// Read by FBBird; when true, the bird steers itself through pipes.
    /// </summary>
    public static bool isBirdAutoNavigationEnabled = false;
    public static bool isSponsorpayEnabled = false;
    public static bool isIdreamskyEnabled = true;

    public static int rebornLivesMultiplier = 3; // Reborn lives = rebornLivesMultiplier * (maxSwimmingCount - swimmingCount)

    public static int birdGrade1Score = 0;
    public static int birdGrade2Score = 15;
    public static int birdGrade3Score = 50;
    public static int birdGrade4Score = 100;
    public static int birdGrade5Score = 250;
    public static int birdGrade6Score = 500;
    public static int birdGrade7Score = 888;
    public static int birdGrade8Score = 1500;

    public static bool isBirdUpgradeEnabled = true; // Overrided by distro.
    public static int defaultBirdId = 1; // Flabby Bird. Overrided by distro.

    public static int minBackgroundId = 1; // Overrided by distro.
    public static int maxBackgroundId = 2; // Overrided by distro.

    // Idreamsky
    public static bool isRebornEnabled = true; // Overrided by distro.
    public static int idreamskyRebornPurchasePid = 1;
    public static float idreamskyRebornPurchaseAmount = 1.0f;
    public static string idreamskyRebornPurchaseExtra = "bradelix.FattyBird";
    public static string idreamskyKey = "YOUR_IDREAMSKY_KEY";
    public static string idreamskyAppSecret = "YOUR_IDREAMSKY_APP_SECRET";
    public static bool isIdreamskyDebugEnabled = true;

    // Facebook
    public static string facebookShareRedirectUrl = "http://goo.gl/0OroCp";

    /// <summary>
    /// Set only in the third distro branch below, so other distros keep the default GoogleIAB, the
    /// enum's first value.
    /// </summary>
    public static PurchaseChannel purchaseChannel;

    /// <summary>
    /// Switch Flppy Bird for different Android distro here.
    /// </summary>
    public static Distro distro = Distro.GooglePlayFlappyValentines;

    /// <summary>
    /// Constructor
    /// </summary>
    static FBConfig() {
        CMDebug.Log("FBConfig");

        CMConfig.isDebugEnabled = false;
        CMConfig.locale = CMConfig.Locale.zh_CN;
        CMConfig.isNetworkRequestEnabled = true;
        CMConfig.isNetworkLogEnabled = true; // Shouldn't enabled on release

        // Basic Info
        CMConfig.appName = "Flabby Bird";
        CMConfig.versionCode = 9; // Update when store changes.
        CMConfig.versionName = "FB-1.26.2-android"; // Update when store or our deisgn changes.
        CMConfig.isAdEnabled = true;
        CMConfig.isAdmobEnabled = true;
        CMConfig.isGoogleIABEnabled = true;

        // Config app store
        CMConfig.appStoreUrlDefault = "market://details?id=bradelix.FattyBird";
        CMConfig.appStoreUrlAndroid = "market://details?id=bradelix.FattyBird";
        CMConfig.appStoreUrlIos = "market://details?id=bradelix.FattyBird";

        // That SDK debug flag follows the global debug flag; isDebugEnabled was just set false, so
        // it ends up false.
        if (!CMConfig.isDebugEnabled) {
            isIdreamskyDebugEnabled = false;
        }

        // Distro setting
        if (distro == Distro.GooglePlay) {
            rebornLivesMultiplier = 3;
        }
        else if (distro == Distro.GooglePlayFlappyValentines) {
            isRebornEnabled = false;
            isBirdUpgradeEnabled = false;

            CMConfig.appStoreUrlDefault = "market://details?id=bradelix.flappyvalentines";
            CMConfig.appStoreUrlAndroid = "market://details?id=bradelix.flappyvalentines";
            CMConfig.appName = "Flappy Valentines";
            CMConfig.versionName = "FBV-1.1.2-android";
            CMConfig.versionCode = 2;

            facebookShareRedirectUrl = "http://goo.gl/giC9Of";

            defaultBirdId = 4;
            minBackgroundId = 3;
            maxBackgroundId = 3;
        }
        else if (distro == Distro.Idreamsky) {
            CMConfig.isAdEnabled = false;
            CMConfig.locale = CMConfig.Locale.en_US;
            isRebornEnabled = true;
            // Suffixes the base name and versionName, so this branch's values derive from the ones
            // set above.
            CMConfig.appName += " Idreamsky";
            CMConfig.versionName = CMConfig.versionName + "-idreamsky";
            // Multiplier 1 here instead of the default 3.
            rebornLivesMultiplier = 1;
            purchaseChannel = FBConfig.PurchaseChannel.Idreamsky;
        }

        // Called after all overrides, so base initialization runs with the final values.
        CMConfig.Init();
    }
}
