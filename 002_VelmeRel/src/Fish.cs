/*
 * Fish switches between a live state and a dead state. While alive, its body is kinematic and bobs
 * vertically on a sine wave around its start height. When dead, it shows the Skeleton sprite,
 * hides its model, drops its collider and is left to physics. Awake caches the transform before
 * Start reads it, and puts child meshes on the "fish" sorting layer.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Fish : MonoBehaviour {
    public int Score;
    public Collider2D MyCollider;
    public Sprite Skeleton;
    [HideInInspector]
    public SpriteRenderer MySpriteRenderer;

    public GameObject ParentFishModel;

    [HideInInspector]
    public Rigidbody2D MyRigidbody2D;

    public Color MyColor;
    private Vector3 _startPosAnim;
    private float _deltaAnim = 1.5f;
    private float _speedAnim = 2;

    private void Awake() {
        SetSortingLayerOnMeshes("fish");
        myTransform = transform;
    }

    private void Start() {
        _startPosAnim = myTransform.position;
    }

    /// <summary>
    /// X is left alone so the leftward movement applied elsewhere still shows; y is rebuilt from
    /// the start height each frame, e.g. amplitude 0.8 and speed 2 swing it within ±0.8 with a
    /// period of about 3.14 s.
    /// </summary>
    private void Update() {
        if (MyRigidbody2D.isKinematic) {
            Vector3 p = _startPosAnim;
            p.y += _deltaAnim * Mathf.Sin(Time.time * _speedAnim);
            myTransform.position = new Vector2(myTransform.position.x, p.y);
        }
    }

    public void Birth() {
        MySpriteRenderer.sprite = null;
        ParentFishModel.SetActive(true);
        EnableColliders(true);
        MyRigidbody2D.isKinematic = true;
        // Each birth re-rolls the amplitude (0.5 to 1) and the speed (0.5 to 5), so pooled fish
        // reused from the pool bob differently.
        _deltaAnim = UnityEngine.Random.Range(0.5f, 1.0f);
        _speedAnim = UnityEngine.Random.Range(0.5f, 5.0f);

    }

    public void Death() {
        MySpriteRenderer.sprite = Skeleton;
        ParentFishModel.SetActive(false);
        EnableColliders(false);
        MyRigidbody2D.isKinematic = false;


    }

    void EnableColliders(bool enable) {
        MyCollider.enabled = enable;
    }

    private void SetSortingLayerOnMeshes(string sortingLayer) {

        foreach (MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>()) {
            meshRenderer.sortingLayerName = sortingLayer;
        }
    }

    private Transform myTransform;
}
