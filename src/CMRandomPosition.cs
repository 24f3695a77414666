using UnityEngine;

/// <summary>
/// While started, moves its transform to a random point near where it began, every interval seconds.
/// </summary>
public class CMRandomPosition : MonoBehaviour {
    public float radius = 0.2f;
    public float interval = 0.3f;

    private bool isMoving = true;
    private Vector3 origin;
    private float elapsed;

    void Awake() {
        origin = transform.localPosition;
    }

    void Update() {
        if (isMoving) {
            elapsed += Time.deltaTime;
            if (elapsed >= interval) {
                elapsed = 0;
                transform.localPosition = origin + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
            }
        }
    }

    public void StartMovement() {
        isMoving = true;
    }

    public void StopMovement() {
        isMoving = false;
        transform.localPosition = origin;
    }
}
