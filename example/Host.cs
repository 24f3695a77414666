/*
 * Drives the game from text: Start registers FBScene.Build with Engine, loads that scene and runs
 * one frame. Run splits a command into a verb and its argument, acts through a scene object or an
 * Etcetera event, and then runs one frame, except for wait, help and unknown commands. Screen
 * gathers the texts the player can see and the game-over board into one line. Tap, IsOnScreen and
 * Screen read FBLevelDirector.instance, so they work only after Start has built the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using Prime31;

/// <summary>
/// The host's part: loads the scene, delivers the player's commands and tells what the screen shows.
/// </summary>
public static class Host {
    /// <summary>
    /// An object counts as on screen when its x is within 5 of the viewport's. With the viewport at
    /// 12, a button at 16 is 4 away and counts; one at 17.5 does not.
    /// </summary>
    private const float screenHalfWidth = 5;

    /// <summary>
    /// Keys are tap arguments and values are object names set in FBScene.Build. The empty key makes
    /// a bare "tap" press Controller.
    /// </summary>
    private static readonly Dictionary<string, string> buttons = new Dictionary<string, string> {
        { "", "Controller" }, { "rate", "Rate" }, { "facebook", "Facebook" }, { "share", "Share" },
        { "yes", "Yes" }, { "no", "No" }, { "pass", "YesDebugPass" },
    };

    public static void Start() {
        Engine.RegisterScene("FBScene", FBScene.Build);
        Engine.LoadScene("FBScene");
        Engine.Frame();
    }

    /// <summary>
    /// Runs one command; every command but wait takes one frame.
    /// </summary>
    public static void Run(string command) {
        // With a limit of two parts the rest of the line stays whole, so "type hello world" gives
        // the argument "hello world".
        string[] words = command.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0]) {
        case "tap":
            Tap(argument);
            break;
        case "wait":
            // The invariant culture makes "0.5" parse the same under any locale; text that isn't a
            // number throws. Waiting advances time itself, so no extra frame follows.
            Engine.Advance(float.Parse(argument, CultureInfo.InvariantCulture));
            return;
        case "hit":
            // Sends the collision message straight to the bird, so a death can be forced without
            // the bird touching a pipe.
            FBLevelDirector.instance.bird.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
            break;
        case "type":
            if (EtceteraAndroidManager.promptFinishedWithTextEvent == null) {
                Console.WriteLine("No prompt is open.");
            } else {
                EtceteraAndroidManager.promptFinishedWithTextEvent(argument);
            }
            break;
        case "cancel":
            if (EtceteraAndroidManager.promptCancelledEvent == null) {
                Console.WriteLine("No prompt is open.");
            } else {
                EtceteraAndroidManager.promptCancelledEvent();
            }
            break;
        case "ok":
            if (EtceteraAndroidManager.alertButtonClickedEvent == null) {
                Console.WriteLine("No alert is open.");
            } else {
                EtceteraAndroidManager.alertButtonClickedEvent("Ok");
            }
            break;
        default:
            // Help is printed and no frame runs.
            Console.WriteLine("Commands: tap, tap rate|facebook|share|yes|no|pass, wait SECONDS, hit, type TEXT, cancel, ok");
            return;
        }
        Engine.Frame();
    }

    private static void Tap(string buttonName) {
        // A name not in the table, or an object that Find doesn't return, leaves button null and
        // takes the "Nothing to tap there." branch.
        GameObject button = buttons.ContainsKey(buttonName) ? GameObject.Find(buttons[buttonName]) : null;
        if (button == null || !IsOnScreen(button)) {
            Console.WriteLine("Nothing to tap there.");
        } else {
            button.SendMessage("OnMouseDown");
        }
    }

    private static bool IsOnScreen(GameObject o) {
        return Math.Abs(o.transform.position.x - FBLevelDirector.instance.viewport.position.x) < screenHalfWidth;
    }

    private static bool IsSeen(GameObject o) {
        // Seen needs all three: active in the hierarchy, renderer enabled and within the screen's
        // half width.
        return o.activeInHierarchy && o.renderer.enabled && IsOnScreen(o);
    }

    /// <summary>
    /// The texts that the player sees, on one line.
    /// </summary>
    public static string Screen() {
        FBLevelDirector director = FBLevelDirector.instance;
        List<string> seen = new List<string>();
        AddIfSeen(seen, "", director.numberOfPlaysText);
        AddIfSeen(seen, "", director.highestScoreText);
        AddIfSeen(seen, "Score: ", director.scoreText);
        AddIfSeen(seen, "Lives: ", director.livesTextMesh);
        AddIfSeen(seen, "Reborn? ", director.reborn.timeTextMesh);
        // While isShow is true, the board line can read, for example, "Board: score 12, best 30,
        // MedalBronze, new record, buttons rate facebook share".
        if (director.gameover.GetComponent<Animator>().GetBool("isShow")) {
            string board = "Board: score " + director.boardScoreText.text + ", best " + director.boardHighestScoreText.text;
            foreach (Transform medal in new[] { director.medalBronze, director.medalSilver, director.medalGold, director.medalPlatnium }) {
                board += medal.renderer.enabled ? ", " + medal.gameObject.name : "";
            }
            // Iterating a Transform walks its children; for NewSign that is the NewSignSprite made
            // by FBScene.Badge.
            foreach (Transform sign in director.newSign) {
                board += sign.renderer.enabled ? ", new record" : "";
            }
            seen.Add(board + (director.gameoverButtons.gameObject.activeSelf ? ", buttons rate facebook share" : ""));
        }
        // Parts are joined with " | ", so the result can look like "[screen] 3 | Score: 5".
        return "[screen] " + string.Join(" | ", seen);
    }

    private static void AddIfSeen(List<string> seen, string label, TextMesh text) {
        // Empty texts are skipped even while visible.
        if (IsSeen(text.gameObject) && !string.IsNullOrEmpty(text.text)) {
            seen.Add(label + text.text);
        }
    }
}
