/*
 * Checks how the game uses the Parse backend: it saves run, score and purchase records and reads
 * an announcement that can show an alert, show a toast or force an update. Most tests write to and
 * query the store through Find and Announce, which both match on the current CMConfig.versionName,
 * so the version name must be set before either is called. The parse-data tests instead point the
 * game at a JSON file through the PARSE_DATA environment variable and read back what it wrote.
 */
using System;
using System.IO;
using System.Text.Json;
using Xunit;

using Parse;
using UnityEngine;

/// <summary>
/// Each test gives the app a version name of its own, so it meets only its own announcements and records.
/// </summary>
public class NetworkTests : GameTest {

    /// <summary>
    /// Blocks on the query's Result and returns null when no record of this version exists, which
    /// the tests use to assert absence.
    /// </summary>
    private static ParseObject Find(string className) {
        return ParseObject.GetQuery(className).WhereEqualTo("versionName", CMConfig.versionName).FirstOrDefaultAsync().Result;
    }

    /// <summary>
    /// Builds an announcement for the current version name; pass key and value pairs only for the
    /// fields a test needs, so the others fall back to their defaults.
    /// </summary>
    private static void Announce(params (string key, object value)[] values) {
        ParseObject announcement = new ParseObject("FlabbyBirdAnnouncement");
        announcement["versionName"] = CMConfig.versionName;
        foreach ((string key, object value) in values) {
            announcement[key] = value;
        }
        announcement.SaveAsync();
    }

    [Fact]
    public void RunScoreAndPurchaseRecordsAreSaved() {
        CMConfig.versionName = "records";
        FBConfig.isRebornEnabled = true;
        Host.Start();
        Assert.Null(Find("FlabbyBirdRun"));
        Play("wait 1");
        ParseObject run = Find("FlabbyBirdRun");
        // Compares both fields as one tuple, so a failure shows the two values together.
        Assert.Equal(("Flappy Valentines", 2), (run.Get<string>("appName"), run.Get<int>("versionCode")));
        Play("tap", "hit");
        Assert.Equal(0, Find("FlabbyBirdScore").Get<int>("score"));
        // The reborn dialog appears 1 s after death, and "tap pass" records a purchase at price 0
        // without billing.
        Play("wait 1.1", "tap pass");
        Assert.Equal(("DidPurchaseReborn", 0f), (Find("FlabbyBirdPurchase").Get<string>("description"), Find("FlabbyBirdPurchase").Get<float>("price")));
    }

    [Fact]
    public void NoRecordIsSavedWhileTheNetworkLogIsOff() {
        CMConfig.versionName = "no log";
        // With the network log off, no record is saved even though play runs as usual.
        CMConfig.isNetworkLogEnabled = false;
        Host.Start();
        Play("wait 1", "tap", "hit");
        Assert.Null(Find("FlabbyBirdRun"));
        Assert.Null(Find("FlabbyBirdScore"));
    }

    /// <summary>
    /// Writes the text to a PARSE_DATA file of the given name, starts the game on it and plays the commands.
    /// </summary>
    private static string PlayOnParseData(string fileName, string text, params string[] commands) {
        string path = Path.Combine(Path.GetTempPath(), fileName);
        File.WriteAllText(path, text);
        Environment.SetEnvironmentVariable("PARSE_DATA", path);
        try {
            Host.Start();
            Play(commands);
        } finally {
            Environment.SetEnvironmentVariable("PARSE_DATA", null);
        }
        // Returned so the caller can read back what the game saved into the same file.
        return path;
    }

    [Fact]
    public void TheParseDataFileGivesTheAnnouncementAndKeepsTheRecords() {
        string path = PlayOnParseData("parse-data-test.json",
            "{\"FlabbyBirdAnnouncement\": [{\"versionName\": \"FBV-1.1.2-android\", \"isEnabled\": true, \"messageToast\": \"Hello\"}]}",
            "wait 1", "tap", "hit");
        Assert.Contains("[toast] Hello", log.ToString());
        // The file still holds the announcement it began with, with the run and score records
        // added beside it.
        JsonElement data = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
        Assert.Equal("Flappy Valentines", data.GetProperty("FlabbyBirdRun")[0].GetProperty("appName").GetString());
        Assert.Equal(0, data.GetProperty("FlabbyBirdScore")[0].GetProperty("score").GetInt32());
        Assert.Equal("Hello", data.GetProperty("FlabbyBirdAnnouncement")[0].GetProperty("messageToast").GetString());
    }

    [Fact]
    public void AFailedAnnouncementQueryGivesNoAnnouncementAndPlayGoesOn() {
        // A file that is not JSON makes the announcement query fail; the game logs a null result
        // and a tap still starts play at score 0.
        PlayOnParseData("parse-data-unreadable.json", "not json", "wait 1", "tap");
        Assert.Contains("GetAnnouncement: Result is null.", log.ToString());
        Assert.Equal("[screen] Score: 0", Host.Screen());
    }

    [Fact]
    public void AnAnnouncementShowsOncePerIdAndItsAlertOpensItsUrl() {
        CMConfig.versionName = "announced";
        Announce(("isEnabled", true), ("announcementId", 7), ("messageAlert", "New levels!"), ("alertUrl", "http://example.com/news"), ("messageToast", "Welcome back"));
        Host.Start();
        Play("wait 1");
        Assert.Contains("[alert] Announcement: New levels! [Ok]", log.ToString());
        Assert.Contains("[toast] Welcome back", log.ToString());
        Play("ok");
        Assert.Contains("[url opened] http://example.com/news", log.ToString());
        // A second start with the same announcement id shows neither the alert nor the toast
        // again, so each count stays at 1 and "ok" finds no alert.
        Host.Start();
        Play("wait 1", "ok");
        Assert.Equal(1, Count("[alert]"));
        Assert.Equal(1, Count("[toast]"));
        Assert.Contains("No alert is open.", log.ToString());
    }

    [Fact]
    public void AForceUpdateOpensItsUrlAndStopsPlay() {
        CMConfig.versionName = "forced";
        // A force update opens its URL and takes precedence over the toast, and the tap does not
        // leave the screen that shows the play count.
        Announce(("isEnabled", true), ("isForceUpdate", true), ("forceUpdateUrl", "market://details?id=update"), ("messageToast", "Not shown"));
        Host.Start();
        Play("wait 1", "tap");
        Assert.Contains("[url opened] market://details?id=update", log.ToString());
        Assert.DoesNotContain("[toast]", log.ToString());
        Assert.Equal("[screen] Number of Plays: 1 | Highest Score: 0", Host.Screen());
    }

    [Fact]
    public void MissingKeysTakeTheirDefaults() {
        CMConfig.versionName = "defaults";
        // With no announcementId the id defaults to 0, so the shown mark goes under
        // "announcement0"; with no alertUrl or messageToast, nothing opens and no toast shows.
        Announce(("isEnabled", true), ("messageAlert", "Hi"));
        Host.Start();
        Play("wait 1", "ok");
        Assert.True(PlayerPrefs.HasKey("announcement0"));
        Assert.DoesNotContain("[url opened]", log.ToString());
        Assert.DoesNotContain("[toast]", log.ToString());
    }

    [Fact]
    public void ADisabledAnnouncementDoesNothing() {
        CMConfig.versionName = "disabled";
        // A disabled announcement is logged the same way as a missing one.
        Announce(("isEnabled", false), ("messageToast", "Not shown"));
        Host.Start();
        Play("wait 1");
        Assert.Contains("GetAnnouncement: Result is null.", log.ToString());
        Assert.DoesNotContain("[toast]", log.ToString());
    }
}
