// Stand-in for Prime31's Facebook plugin (Facebook, FacebookAndroid, FacebookManager, P31Error, Utils): no
// server is reached. There is no session until a login opens one; a reauthorization grants the publish
// permissions asked for; a posted image is logged with its message and size.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
    public class P31Error {
        public string message;
    }

    public enum FacebookSessionDefaultAudience {
        Everyone,
    }

    public class FacebookManager {
        public static Action sessionOpenedEvent;
        public static Action<P31Error> loginFailedEvent;
        public static Action reauthorizationSucceededEvent;
        public static Action<P31Error> reauthorizationFailedEvent;
    }

    public class FacebookAndroid {
        public static void init(bool printDebug) {
        }

        public static bool isSessionValid() {
            return Facebook.instance.permissions.Count > 0;
        }

        public static void loginWithReadPermissions(string[] permissions) {
            Facebook.instance.permissions.AddRange(permissions);
            Debug.Log("[facebook] logged in, session opened");
            FacebookManager.sessionOpenedEvent?.Invoke();
        }

        public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience) {
            Facebook.instance.permissions.AddRange(permissions);
            Debug.Log("[facebook] granted " + string.Join(", ", permissions));
            FacebookManager.reauthorizationSucceededEvent?.Invoke();
        }
    }

    public class Facebook {
        public static readonly Facebook instance = new Facebook();

        internal readonly List<string> permissions = new List<string>();

        public void checkSessionValidityOnServer(Action<bool> completionHandler) {
            completionHandler(FacebookAndroid.isSessionValid());
        }

        public void getSessionPermissionsOnServer(Action<string, List<string>> completionHandler) {
            completionHandler(null, new List<string>(permissions));
        }

        /// <summary>
        /// Nothing is uploaded here: the handler at once gets a null error and the message, whereas
        /// the plugin posts the image to Facebook.
        /// </summary>
        public void postImage(byte[] image, string message, Action<string, object> completionHandler) {
            Debug.Log("[facebook] posted \"" + message + "\" with an image of " + image.Length + " bytes");
            completionHandler(null, message);
        }
    }

    public class Utils {
        public static void logObject(object obj) {
            Debug.Log(obj);
        }
    }
}
