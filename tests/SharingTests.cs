/*
 * Checks the Facebook challenge and share buttons on the game-over board that GameOver reaches
 * after a death at score 0. A challenge shows a progress dialog and a text prompt, then logs in
 * and posts what the player typed together with a screen image. Share writes the screen to a file
 * under CMConfig.appDataRoot and hands its path to the share sheet.
 */
using System.IO;
using System.Linq;
using Xunit;

using Prime31;

public class SharingTests : GameTest {

    private static void GameOver() {
        Host.Start();
        Play("tap", "hit", "wait 3");
    }

    [Fact]
    public void AFacebookChallengeLogsInOncePostsTheScreenAndLetsARestart() {
        GameOver();
        // A tap while the prompt is open does not restart, so the board stays on screen.
        Play("tap facebook", "tap");
        Assert.Contains("[progress dialog] Please wait", log.ToString());
        Assert.Contains("[prompt] Share: Can you beat my score of 0 at Flappy Valentines? http://goo.gl/giC9Of [Ok] [Cancel]", log.ToString());
        Assert.StartsWith("[screen] Board", Host.Screen());
        Play("type hello");
        Assert.Contains("[facebook] logged in, session opened", log.ToString());
        Assert.Contains("[facebook] granted publish_actions", log.ToString());
        Assert.Matches("posted \"hello\" with an image of [1-9][0-9]* bytes", log.ToString());
        Assert.Contains("[toast] Challenge issued!", log.ToString());
        Assert.Contains("[progress dialog hidden]", log.ToString());
        Play("tap facebook", "type again");
        // The second challenge reuses the open session, so only one login is logged.
        Assert.Equal(1, Count("logged in"));
        Assert.Contains("posted \"again\"", log.ToString());
        // After posting, every login and reauthorization handler is detached, so a later session
        // event does not re-run this flow.
        Assert.Null(FacebookManager.sessionOpenedEvent);
        Assert.Null(FacebookManager.loginFailedEvent);
        Assert.Null(FacebookManager.reauthorizationSucceededEvent);
        Assert.Null(FacebookManager.reauthorizationFailedEvent);
        // Play can restart afterwards, and the play count shows 2.
        Play("tap");
        Assert.StartsWith("[screen] Number of Plays: 2", Host.Screen());
    }

    [Fact]
    public void ACancelledChallengeLetsARestart() {
        GameOver();
        // Cancelling the prompt makes no Facebook call at all.
        Play("tap facebook", "cancel");
        Assert.Contains("[toast] Sharing cancelled.", log.ToString());
        Assert.DoesNotContain("[facebook]", log.ToString());
        Play("tap");
        Assert.StartsWith("[screen] Number of Plays: 2", Host.Screen());
    }

    [Fact]
    public void ShareHandsTheScreenAsAPngFileToTheShareSheet() {
        GameOver();
        string path = CMConfig.appDataRoot + "/screenshot.png";
        // Deleted first so the check below only passes if this share wrote the file.
        File.Delete(path);
        Play("tap share");
        Assert.Contains("[share] Share: " + path, log.ToString());
        // Compares the file's first eight bytes with a fixed signature, so a missing, empty or
        // other-format file fails.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(path).Take(8));
    }
}
