/*
 * Boots the game with Host.Start, plays it through text commands given to Host or direct calls to
 * director.PassPipe, and checks the outcome. The checks look at Host.Screen, scene objects found
 * by name, PlayerPrefs, the config fields and the captured log. Several tests start the game more
 * than once and rely on PlayerPrefs carrying over between those starts. Time-based expectations
 * are worked from Engine.frameTime, 0.02 s per frame.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {

    /// <summary>
    /// The bird choice as stored on its Animator: FBConfig.defaultBirdId, which is 4, with upgrades
    /// off, and 100 plus the grade with them on.
    /// </summary>
    private static int birdId {
        get { return director.bird.GetComponent<Animator>().GetInteger("birdId"); }
    }

    [Fact]
    public void BootPutsTheShippedDistroSettingsInForce() {
        Host.Start();
        Assert.Equal(("Flappy Valentines", "FBV-1.1.2-android", 2), (CMConfig.appName, CMConfig.versionName, CMConfig.versionCode));
        Assert.Equal("market://details?id=bradelix.flappyvalentines", CMConfig.appStoreUrlDefault);
        Assert.Equal((false, false, 4, 3, 3), (FBConfig.isRebornEnabled, FBConfig.isBirdUpgradeEnabled, FBConfig.defaultBirdId, FBConfig.minBackgroundId, FBConfig.maxBackgroundId));
        Assert.Equal(Application.persistentDataPath, CMConfig.appDataRoot);
    }

    [Fact]
    public void DistroChooserLeavesOnlyTheGooglePlayUi() {
        Host.Start();
        Assert.NotNull(GameObject.Find("GooglePlayUI"));
        Assert.Null(GameObject.Find("IphoneUI"));
        Assert.Null(GameObject.Find("IdreamskyUI"));
        Assert.Contains("Warning: FBDistroChooser.Awake: Distro is not choosen.", log.ToString());
    }

    [Fact]
    public void LevelStartCountsThePlayAndSetsTheLevelUp() {
        PlayerPrefs.SetInt("highestScore", 7);
        Host.Start();
        Assert.Equal("[screen] Number of Plays: 1 | Highest Score: 7", Host.Screen());
        // Boot leaves both background bounds at 3, so only bg3 is on, and with upgrades off no
        // badge shows.
        Assert.Equal((false, false, true), (director.bg1.gameObject.activeSelf, director.bg2.gameObject.activeSelf, director.bg3.gameObject.activeSelf));
        Assert.Equal(4, birdId);
        Assert.DoesNotContain(Enumerable.Range(1, 8), i => GameObject.Find("Badge" + i + "Sprite").renderer.enabled);
        Assert.Contains("[admob] top banner created", log.ToString());
        Assert.Contains("FBGoogleIAB.Init", log.ToString());
        Assert.Contains("CMIdreamskyAndroid.Init: isSucceeded=true", log.ToString());
        // A second start keeps PlayerPrefs, so the play count reaches 2 while the best stays 7.
        Host.Start();
        Assert.Equal("[screen] Number of Plays: 2 | Highest Score: 7", Host.Screen());
    }

    [Fact]
    public void BadgeAndBirdFollowTheGradeOfTheBestScore() {
        FBConfig.isBirdUpgradeEnabled = true;
        // Pairs of best score and expected grade, with 14/15 and 887/888 on either side of a
        // boundary. For (888, 7) the bird is 107, only Badge7Sprite shows and both stars are on.
        foreach ((int best, int grade) in new[] { (14, 1), (15, 2), (50, 3), (100, 4), (250, 5), (887, 6), (888, 7), (1500, 8) }) {
            PlayerPrefs.SetInt("highestScore", best);
            Host.Start();
            Assert.Equal(100 + grade, birdId);
            Assert.Equal(new[] { grade }, Enumerable.Range(1, 8).Where(i => GameObject.Find("Badge" + i + "Sprite").renderer.enabled));
            Assert.Equal(grade >= 7, director.bird.star.renderer.enabled && director.bird.star3.renderer.enabled);
        }
    }

    [Fact]
    public void ReachingAGradesScoreInPlaySwitchesTheBird() {
        FBConfig.isBirdUpgradeEnabled = true;
        Host.Start();
        Play("tap");
        // PassPipe raises the score directly, birdGrade2Score times, so grade 2 is reached without
        // flying through pipes.
        for (int i = 0; i < FBConfig.birdGrade2Score; i++) {
            director.PassPipe();
        }
        Assert.Equal(102, birdId);
        Assert.True(director.bird.GetComponent<Animator>().GetBool("isCloud"));
        Assert.True(director.bird.audioEvolve.isPlaying);
    }

    [Fact]
    public void FirstThreePlaysUseTheDistrosFirstBackground() {
        FBConfig.minBackgroundId = 1;
        FBConfig.maxBackgroundId = 2;
        for (int play = 1; play <= 3; play++) {
            Host.Start();
            Assert.True(director.bg1.gameObject.activeSelf);
        }
        bool isSecondSeen = false;
        // From play 4 the choice is random, so up to 37 starts are allowed to show bg2 with its
        // own pipe prefab.
        for (int play = 4; play <= 40 && !isSecondSeen; play++) {
            Host.Start();
            isSecondSeen = director.bg2.gameObject.activeSelf && director.pipePairPrefabToUse == director.pipePair2Prefab;
        }
        Assert.True(isSecondSeen);
    }

    [Fact]
    public void TapsFlyTheBirdThroughScrollingPipesThatScore() {
        Host.Start();
        float start = director.viewport.position.x;
        Play("tap");
        Assert.Equal("[screen] Score: 0", Host.Screen());
        Assert.Contains("[admob] banner hidden", log.ToString());
        Assert.True(director.bird.rigidbody2D.velocity.y > 7);
        Play("wait 3");
        Assert.True(director.bird.transform.position.y < -5);
        // 3.02 s is 151 frames of 0.02 s, travelled at 3.7072241 units per second and compared to
        // one decimal place.
        Assert.Equal(start + 3.02f * 3.7072241f, director.viewport.position.x, 1);
        GameObject pipe = GameObject.Find("PipePair");
        // The first active PipePair found must be 10 units ahead of the start x, to three
        // decimals.
        Assert.Equal(start + 10, pipe.transform.position.x, 3);
        Assert.InRange(pipe.transform.position.y, -1f, 3.5f);
        Assert.Equal(2, Count("Generate Pipe"));
        Assert.Equal("[screen] Score: 1", Host.Screen());
        Assert.True(director.audioScore.isPlaying);
    }

    [Fact]
    public void TheBirdNeverGoesAboveTheMaxHeight() {
        Host.Start();
        for (int i = 0; i < 100; i++) {
            Play("tap");
        }
        // After a hundred taps the bird must sit at the ceiling, from 7.9 up to 8 + 8.5 × 0.02 =
        // 8.17.
        Assert.InRange(director.bird.transform.position.y, 7.9f, 8f + 8.5f * Engine.frameTime);
    }

    [Fact]
    public void AutoNavigationFollowsThePipesUntilThePlayerTakesOver() {
        FBConfig.isBirdAutoNavigationEnabled = true;
        Host.Start();
        Play("tap", "wait 12");
        // After 12 s on its own the bird must be between -2 and 5, having jumped more than twice.
        Assert.InRange(director.bird.transform.position.y, -2f, 5f);
        Assert.True(director.bird.autoJumped > 2);
        Assert.True(director.bird.isAutoEnabled);
        Play("tap");
        Assert.False(director.bird.isAutoEnabled);
    }

    [Fact]
    public void TheBirdDiesOnceAndTheBoardFollowsThenATapRestarts() {
        // The highestScore check below holds only if the score reached in 6 s is at least this
        // preset 2.
        PlayerPrefs.SetInt("highestScore", 2);
        Host.Start();
        Play("tap", "wait 6");
        string score = director.scoreText.text;
        // Two hits must save the score once, because the bird dies only on the first.
        Play("hit", "hit");
        Assert.Equal(1, Count("saved FlabbyBirdScore"));
        Assert.Contains("[admob] banner shown", log.ToString());
        // Right after the hit the cover is mid-fade, with alpha between 0.5 and 0.8, and the
        // screen is empty.
        Assert.InRange(director.cover.alpha, 0.5f, 0.8f);
        Assert.Equal(score, PlayerPrefs.GetInt("highestScore").ToString());
        Assert.Equal("[screen] ", Host.Screen());
        Play("tap");
        Play("wait 6");
        Assert.Equal(0, director.cover.alpha);
        Assert.Equal("[screen] Board: score " + score + ", best " + score + ", new record, buttons rate facebook share", Host.Screen());
        Play("tap");
        Assert.Equal("[screen] Number of Plays: 2 | Highest Score: " + score, Host.Screen());
    }

    [Fact]
    public void TheMedalFollowsTheScore() {
        // Run score and expected medal: none below 10, bronze from 10, silver through 29, gold
        // from 30, platinum at 40. Best is preset to 100, so no run sets a record.
        foreach ((int score, string medal) in new[] { (9, null), (10, "MedalBronze"), (20, "MedalSilver"), (29, "MedalSilver"), (30, "MedalGold"), (40, "MedalPlatinum") }) {
            PlayerPrefs.SetInt("highestScore", 100);
            Host.Start();
            Play("tap");
            for (int i = 0; i < score; i++) {
                director.PassPipe();
            }
            Play("hit", "wait 5");
            Assert.Equal("[screen] Board: score " + score + ", best 100" + (medal == null ? "" : ", " + medal) + ", buttons rate facebook share", Host.Screen());
            Assert.Equal(medal != null, director.medalStar.GetComponent<SpriteRenderer>().enabled);
        }
    }

    [Fact]
    public void RateOnTheBoardOpensTheStorePage() {
        Host.Start();
        // Rate tapped straight after the hit opens nothing, and after 3 s more it opens
        // CMConfig.appStoreUrlDefault.
        Play("tap", "hit", "tap rate");
        Assert.DoesNotContain("[url opened]", log.ToString());
        Play("wait 3", "tap rate");
        Assert.Contains("[url opened] market://details?id=bradelix.flappyvalentines", log.ToString());
    }

    [Fact]
    public void AdmobShowsItsBannerWhileTheBirdIsDownAndSponsorPayIsGone() {
        Host.Start();
        Assert.NotNull(FBAdmob.instance);
        Assert.Null(GameObject.Find("SponsorPay"));
        Play("tap", "hit");
        // Exactly these four [admob] lines, in this order: publisher, banner created at boot,
        // hidden on the tap, shown after the hit.
        string[] admob = log.ToString().Split('\n').Where(line => line.StartsWith("[admob]")).ToArray();
        Assert.Equal(new[] { "[admob] publisher YOUR_ADMOB_PUBLISHER_ID", "[admob] top banner created", "[admob] banner hidden", "[admob] banner shown" }, admob);
    }
}
