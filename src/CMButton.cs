using UnityEngine;

/// <summary>
/// While enabled, a tap on the button sends "(button name)OnMouseDown" with the tapped point to the target.
/// </summary>
public class CMButton : MonoBehaviour {
    public GameObject target;

    public void Enable() {
        enabled = true;
    }

    public void Disable() {
        enabled = false;
    }

    void OnMouseDown() {
        if (enabled) {
            target.SendMessage(gameObject.name + "OnMouseDown", transform.position);
        }
    }
}
