using System.Collections;
using UnityEngine;

/// <summary>
/// The full-screen cover sprite.
/// </summary>
public class CMCover : CMSprite {

    /// <summary>
    /// Sets the alpha to fromAlpha, then fades it to toAlpha over duration seconds.
    /// </summary>
    public void Flash(float duration, float fromAlpha, float toAlpha) {
        StartCoroutine(FlashIEnumerator(duration, fromAlpha, toAlpha));
    }

    private IEnumerator FlashIEnumerator(float duration, float fromAlpha, float toAlpha) {
        for (float t = 0; t < duration; t += Time.deltaTime) {
            alpha = fromAlpha + (toAlpha - fromAlpha) * t / duration;
            yield return null;
        }
        alpha = toAlpha;
    }
}
