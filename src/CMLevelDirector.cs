using UnityEngine;

/// <summary>
/// The script that runs a level; the level's own director extends it.
/// </summary>
public class CMLevelDirector : MonoBehaviour {
    public static CMLevelDirector instance;

    protected virtual void Awake() {
        instance = this;
    }

    protected virtual void Start() {
    }

    protected virtual void Update() {
    }
}
