using System.Collections;
using UnityEngine;

/// <summary>
/// The bird of a round. It comes in to FirstPosition by itself; from PlayGame on, a tap makes it
/// jump, holding makes it fly, and otherwise it falls. It eats the live fish it touches, and the
/// round ends when it falls into the water.
/// </summary>
public class Bird : MonoBehaviour {
    public Vector3 FirstPosition;
    // How far left of FirstPosition it comes in from, and how fast.
    public float EnterDistance = 3;
    public float EnterSpeed = 3;
    public float JumpSpeed = 5;
    public float FlySpeed = 3;

    private Rigidbody2D _rigidbody;
    private GameManager _gameManager;
    private bool _isManual;

    private void Awake() {
        _rigidbody = GetComponent<Rigidbody2D>();
        _gameManager = GameManager.INSTANCE;
    }

    public IEnumerator AliveAutoBird() {
        _isManual = false;
        gameObject.SetActive(true);
        Stop();
        transform.position = new Vector3(FirstPosition.x - EnterDistance, FirstPosition.y, FirstPosition.z);
        while (transform.position.x < FirstPosition.x) {
            transform.Translate(new Vector3(EnterSpeed * Time.deltaTime, 0), Space.World);
            yield return null;
        }
        transform.position = FirstPosition;
    }

    public void ManualBird() {
        _isManual = true;
        _rigidbody.isKinematic = false;
        _rigidbody.velocity = new Vector2(0, JumpSpeed);
    }

    private void Update() {
        if (!_isManual) {
            return;
        }
        if (_gameManager.Status == GameStatus.GameOver) {
            _isManual = false;
            Stop();
            return;
        }
        if (_gameManager.Status != GameStatus.PlayGame) {
            return;
        }

        if (Input.GetMouseButtonDown(0)) {
            _rigidbody.velocity = new Vector2(0, JumpSpeed);
        }
        else if (Input.GetMouseButton(0)) {
            _rigidbody.velocity = new Vector2(0, FlySpeed);
        }

        if (Camera.main.WorldToViewportPoint(transform.position).y > 1) {
            _gameManager.ShowBirdIndicatorIcon();
        }
        else {
            _gameManager.HideBirdIndicator();
        }

        if (transform.position.y < _gameManager.WaterYPosition) {
            _gameManager.ShowSplashWater(transform.position.x);
            _gameManager.GameOver();
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        Fish fish = other.GetComponent<Fish>();
        if (fish != null && _gameManager.Status == GameStatus.PlayGame) {
            _gameManager.EatFish(fish);
            fish.Death();
        }
    }

    private void Stop() {
        _rigidbody.isKinematic = true;
        _rigidbody.velocity = Vector2.zero;
    }
}
