/*
 * Slides an object left at a set speed in world units per second every frame. Every half second it
 * checks whether its right edge has passed the camera's left side and then raises destroyObject so
 * the owner can take it back. The width is re-measured on each enable, for pooled reuse.
 */
using System.Collections;
using UnityEngine;

public class MovableObject : MonoBehaviour {

    public delegate void DestroyObjectEvent(MovableObject o);
    public event DestroyObjectEvent destroyObject;

    public Renderer renderer;
    private Transform _myTransform;
    private Vector2 _viewPortPos;
    private float _width;
    private float _speed = 1f;

    private void Awake() {
        _myTransform = transform;
    }

    void Update() {
        _myTransform.Translate(_speed * Time.deltaTime * Vector2.left, Space.World);
    }

    private void OnEnable() {
        _width = renderer.bounds.size.x;
        StartCoroutine(CheckVisibility());
    }

    IEnumerator CheckVisibility() {
        // The loop ends once the component is disabled; each re-enable starts a fresh check loop
        // in OnEnable.
        while (enabled) {
            yield return new WaitForSeconds(0.5f);
            if (IsObjectPassedFromCamera() && destroyObject != null) {
                destroyObject(this);
            }
        }
    }

    bool IsObjectPassedFromCamera() {
        // Tests the point one width right of the pivot; viewport x below 0 means that point lies
        // left of the screen.
        _viewPortPos = Camera.main.WorldToViewportPoint(new Vector2(_myTransform.position.x + _width, _myTransform.position.y));
        return _viewPortPos.x < 0;
    }

    public void SetSpeed(float _speed) {
        this._speed = _speed;
    }

    public float GetWidth() {
        return renderer.bounds.size.x;
    }

    public float GetHeigth() {
        return renderer.bounds.size.y;
    }

    public bool haveDestroyEventHandler() {
        return destroyObject != null;
    }
}
