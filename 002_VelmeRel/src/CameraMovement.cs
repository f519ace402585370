using UnityEngine;

/// <summary>
/// While the game is started it follows the bird's height, no lower than where it started and no
/// higher than TopLimit, so the bird can still leave the view at the top. Otherwise it goes back to
/// where it started.
/// </summary>
public class CameraMovement : MonoBehaviour {
    public float TopLimit;

    [HideInInspector]
    public bool IsGameStarted;
    [HideInInspector]
    public Transform Bird;

    private Vector3 _startPosition;

    private void Awake() {
        _startPosition = transform.position;
    }

    private void Update() {
        Vector3 position = _startPosition;
        if (IsGameStarted && Bird != null) {
            position.y = Mathf.Clamp(Bird.position.y, _startPosition.y, TopLimit);
        }
        transform.position = position;
    }
}
