using UnityEngine;

/// <summary>
/// Shows or hides the buttons under it; hidden buttons take no taps.
/// </summary>
public class CMHideShow : MonoBehaviour {

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
