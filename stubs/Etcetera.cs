// Stand-in for Prime31's Etcetera plugin for Android (EtceteraAndroid, EtceteraAndroidManager): no device
// dialogs; each toast, alert, prompt and progress dialog is logged. The host answers an open alert or prompt
// as the device would, by raising the manager's events; an event with no handler means nothing is open.
using System;
using UnityEngine;

namespace Prime31 {
    public class EtceteraAndroid {
        public static void showToast(string text, bool useShortDuration) {
            Debug.Log("[toast] " + text);
        }

        public static void showAlert(string title, string message, string positiveButton) {
            Debug.Log("[alert] " + title + ": " + message + " [" + positiveButton + "]");
        }

        public static void showAlertPrompt(string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton) {
            Debug.Log("[prompt] " + message + ": " + promptText + " [" + positiveButton + "] [" + negativeButton + "]");
        }

        public static void showProgressDialog(string title, string message) {
            Debug.Log("[progress dialog] " + message);
        }

        public static void hideProgressDialog() {
            Debug.Log("[progress dialog hidden]");
        }
    }

    public class EtceteraAndroidManager {
        public static Action<string> alertButtonClickedEvent;
        public static Action<string> promptFinishedWithTextEvent;
        public static Action promptCancelledEvent;
    }
}
