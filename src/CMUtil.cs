using System;
using UnityEngine;

using Prime31;

public class CMUtil {

    /// <summary>
    /// Shows the renderer of the transform.
    /// </summary>
    public static void Show(Transform t) {
        SetRendererEnabled(t, true);
    }

    public static void Hide(Transform t) {
        SetRendererEnabled(t, false);
    }

    /// <summary>
    /// Shows the renderers of the children, and of all their descendants when isRecursive.
    /// </summary>
    public static void ShowChildren(Transform t, bool isRecursive) {
        SetChildrenRendererEnabled(t, true, isRecursive);
    }

    public static void HideChildren(Transform t, bool isRecursive) {
        SetChildrenRendererEnabled(t, false, isRecursive);
    }

    public static void ShowSprite(Transform t) {
        t.GetComponent<SpriteRenderer>().enabled = true;
    }

    public static void HideSprite(Transform t) {
        t.GetComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// Activates the transform's game object.
    /// </summary>
    public static void Enable(Transform t) {
        t.gameObject.SetActive(true);
    }

    public static void Disable(Transform t) {
        t.gameObject.SetActive(false);
    }

    private static void SetRendererEnabled(Transform t, bool isEnabled) {
        if (t.renderer != null) {
            t.renderer.enabled = isEnabled;
        }
    }

    private static void SetChildrenRendererEnabled(Transform t, bool isEnabled, bool isRecursive) {
        foreach (Transform child in t) {
            SetRendererEnabled(child, isEnabled);
            if (isRecursive) {
                SetChildrenRendererEnabled(child, isEnabled, true);
            }
        }
    }

    /// <summary>
    /// The callback runs when the button is pressed.
    /// </summary>
    public static void ShowAlert(string title, string message, string button, Action callback) {
        Action<string> clicked = null;
        clicked = delegate(string buttonText) {
            EtceteraAndroidManager.alertButtonClickedEvent -= clicked;
            callback();
        };
        EtceteraAndroidManager.alertButtonClickedEvent += clicked;
        EtceteraAndroid.showAlert(title, message, button);
    }

    public static void ShowToast(string message) {
        EtceteraAndroid.showToast(message, true);
    }

    public static void HideProgressDialog() {
        EtceteraAndroid.hideProgressDialog();
    }

    public static void OpenAppStoreWebpage() {
#if UNITY_ANDROID
        Application.OpenURL(CMConfig.appStoreUrlAndroid);
#elif UNITY_IPHONE
        Application.OpenURL(CMConfig.appStoreUrlIos);
#else
        Application.OpenURL(CMConfig.appStoreUrlDefault);
#endif
    }
}
