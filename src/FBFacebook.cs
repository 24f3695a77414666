/*
 * Shares a photo to Facebook through the Prime31 plugin in two stages. ShareToFacebook makes sure
 * a session exists, logging in with read permission if needed; UploadPhoto then makes sure
 * publish_actions is granted, reauthorizing if needed, and posts the image. Each stage attaches
 * one-shot handlers to static FacebookManager events and detaches them through a shared done
 * action when a result arrives. The caller's callback receives true only when the post returns no
 * error.
 */
using System;
using Prime31;
using Parse;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Facebook plugin for iOS & Android
/// </summary>
public class FBFacebook : UnityEngine.Object {
    static FBFacebook() {}

    public static void Init() {}

    /// <summary>
    /// These handlers only raise debug alerts.
    /// </summary>
    public static void SessionOpened() {
        CMDebug.Alert("FBFacebook.SessionOpened");
    }

    public static void PreLoginSucceeded() {
        CMDebug.Alert("FBFacebook.PreLoginSucceeded");
    }

    public static void LoginFailed(P31Error error) {
        CMDebug.Alert("FBFacebook.LoginFailed");
    }

    public static void ShareToFacebook(byte[] bytes, string message, Action<bool> callback) {
        FacebookAndroid.init(true);

        // Declared null first so done and each handler can capture the others before they are
        // assigned.
        Action success = null;
        Action<P31Error> failed = null;
        Action done = () => {
            FacebookManager.sessionOpenedEvent -= success;
            FacebookManager.loginFailedEvent -= failed;
        };

        Action Upload = () => {
            UploadPhoto(bytes, message, isUploaded => {
                callback(isUploaded);
            });
        };

        success = () => {
            done();

            // Check login status again to see if facebook login success.
            if (FacebookAndroid.isSessionValid()) {
                Upload();
            } else {
                callback(false);
            }
        };

        FacebookManager.sessionOpenedEvent += success;

        // Any login failure detaches both handlers and reports false.
        failed = error => {
            done();

            CMDebug.Alert("loginFailedEvent:" + error.message);

            callback(false);
        };

        FacebookManager.loginFailedEvent += failed;

        // When the session is already valid, no login event fires, so the handlers added above
        // are detached before the upload.
        Facebook.instance.checkSessionValidityOnServer(isValid => {
            // If FB already authrate, Post image now.
            if (isValid) {
                done();
                Upload();
            } else {
                // Login first
                FacebookAndroid.loginWithReadPermissions(new string[] { "basic_info" });
            }
        });
    }

    static public void UploadPhoto(byte[] bytes, string message, Action<bool> callback) {
        Action PostImage = () => {
            Facebook.instance.postImage(bytes, message, (error, result) => {
                // The result payload is ignored; success means only that error is null.
                callback(error == null);
            });
        };

        Action success = null;
        Action<P31Error> failed = null;
        Action done = () => {
            FacebookManager.reauthorizationSucceededEvent -= success;
            FacebookManager.reauthorizationFailedEvent -= failed;
        };

        success = () => {
            done();

            PostImage();
        };

        // Subscribed before the permission query, so a reauthorization result can't arrive
        // unobserved.
        FacebookManager.reauthorizationSucceededEvent += success;

        failed = error => {
            done();

            CMDebug.Alert("reauthorizationFailedEvent:" + error.message);

            callback(false);
        };

        FacebookManager.reauthorizationFailedEvent += failed;

        // If publish_actions is already granted, the handlers are detached and the image posts at
        // once. Otherwise publish reauthorization with the Everyone audience is requested, and the
        // events above finish the job.
        Facebook.instance.getSessionPermissionsOnServer((string s, List<string> items) => {
            if (items.Contains("publish_actions")) {
                done();
                PostImage();
            } else {
                FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Everyone);
            }
        });
    }

    private static void UploadPhotoCompletionHandler(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
        }
        else
        {
            Utils.logObject(result);
        }
    }

    private void FacebookLogin() {}
}
