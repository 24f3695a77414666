using UnityEngine;

/// <summary>
/// A script on a sprite, with the sprite's alpha.
/// </summary>
public class CMSprite : MonoBehaviour {
    private SpriteRenderer spriteRenderer;

    public float alpha {
        get {
            return spriteRenderer.color.a;
        }
        set {
            Color color = spriteRenderer.color;
            color.a = value;
            spriteRenderer.color = color;
        }
    }

    protected virtual void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    protected virtual void Start() {
    }
}
