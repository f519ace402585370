/*
 * An IGenerator that scrolls pooled rocks and fishes past the camera. GenerateInitial places one
 * still rock at the left screen edge. StartGenerate then runs a coroutine that every half second
 * spawns a rock at startXPosition once the last one has moved far enough left. After
 * StartFishGenerate, each new rock also gets a row of fish behind it, and surface rocks get a
 * crocodile and fish below. Objects leaving the screen come back through DestroyObject, which
 * takes them out of the two tracking lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformManager : MonoBehaviour, IGenerator {

    #region Rock module
    public GameObject[] Platforms;
    public int initialPlatforms;
    public int maxPlatforms;
    public float speed;
    public float minGap;
    public float maxGap;
    public float startXPosition;
    #endregion

    #region Fish module
    public GameObject[] fishes;
    public int maxFish;
    /// <summary>
    /// X and y serve as the minimum and maximum of the random fish height.
    /// </summary>
    public Vector2 fishY;
    #endregion

    public Crocodile MyCrocodile;

    private List<MovableObject> _objectsList;
    private List<MovableObject> _fishesList;


    private const string PlatformName = "platform";

    private const string FishName = "fish";

    private bool _gameFinished;
    private bool _isFishGenerate;

    #region unityMethods

    private void Awake() {
        _objectsList = new List<MovableObject>();
        _fishesList = new List<MovableObject>();
        CreateObjectPools();
    }
    #endregion

    #region object generation
    private void CreateObjectPools() {
        ObjectPoolingManager.Instance.CreatePool(PlatformName, Platforms, transform, initialPlatforms, maxPlatforms, true);
        // The fish pool starts with 5 objects.
        ObjectPoolingManager.Instance.CreatePool(FishName, fishes, transform, 5, maxFish, true);
    }

    public void GenerateInitial(bool isMove) {
        // Viewport (0,0) is the bottom-left corner, so x is the screen's left edge.
        var leftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0, 0));
        var platformObject = ObjectPoolingManager.Instance.GetObject(PlatformName);
        if (platformObject != null) {
            var movablePlatform = platformObject.GetComponent<MovableObject>();
            CreateRock(movablePlatform, leftPoint.x, isMove);
        }
    }

    IEnumerator GenerateManager() {
        var nextGap = Random.Range(minGap, maxGap);
        // Reads the last rock, so at least one must already be tracked, as GenerateInitial or
        // RestartGenerate ensure.
        var lastObject = _objectsList[_objectsList.Count - 1];

        while (!_gameFinished) {
            if (IsFarFromStartPosition(lastObject, nextGap)) {
                var platformObject = ObjectPoolingManager.Instance.GetObject(PlatformName);
                if (platformObject != null) {
                    lastObject = platformObject.GetComponent<MovableObject>();
                    CreateRock(lastObject, startXPosition, true);
                    float n = 1;
                    if (_isFishGenerate) {
                        // Only pooled rocks whose name contains "surface" get the crocodile and
                        // the fish under them.
                        if (platformObject.name.Contains("surface")) {
                            MyCrocodile.Spawn(lastObject);
                            CreateFishesUnderSurface(lastObject);
                        }
                        n = CreateFishes(lastObject);
                    }

                    // The fish count widens the gap, e.g. a roll of 3 with 3 fish gives 6; with no
                    // fish, 1 is added.
                    nextGap = Random.Range(minGap, maxGap) + n;
                }
                else {
                    Debug.Log("object pooling have not any object: " + gameObject.name);
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    private void CreateFishesUnderSurface(MovableObject lastObject) {
        // The integer Range excludes its maximum, so this yields 1 or 2 fish, each moved down
        // twice the rock's height from its random y.
        int n = Random.Range(1, 3);
        float fishXPosition = startXPosition;
        for (int i = 1; i <= n; i++) {
            if (!_gameFinished) {
                var fishObject = ObjectPoolingManager.Instance.GetObject(FishName);
                if (fishObject != null) {
                    var movableobject = fishObject.GetComponent<MovableObject>();
                    fishXPosition += movableobject.GetWidth() + Random.Range(0.5f, 2f);
                    CreateFish(movableobject, fishXPosition);
                    movableobject.transform.position = new Vector3(fishXPosition, movableobject.transform.position.y - lastObject.GetHeigth() * 2, 0);
                }
            }
            else {
                break;
            }
        }
    }

    private float CreateFishes(MovableObject lastObject) {
        // Yields 1 to 4 fish, starting past the rock's width, each one advanced by its own width
        // plus 0.5 to 2. The requested count is returned even when the pool hands back fewer.
        int n = Random.Range(1, 5);
        float fishXPosition = startXPosition + lastObject.GetWidth();
        for (int i = 1; i <= n; i++) {
            if (!_gameFinished) {
                var fishObject = ObjectPoolingManager.Instance.GetObject(FishName);
                if (fishObject != null) {
                    var movableobject = fishObject.GetComponent<MovableObject>();
                    fishXPosition += movableobject.GetWidth() + Random.Range(0.5f, 2f);

                    CreateFish(movableobject, fishXPosition);
                }
            }
            else {
                break;
            }
        }
        return n;
    }

    private void CreateFish(MovableObject movableObject, float xPosition) {
        movableObject.SetSpeed(speed);
        // Removed first, so a pooled object reused again keeps one handler.
        movableObject.destroyObject -= DestroyObject;
        movableObject.destroyObject += DestroyObject;
        float yPos = Random.Range(fishY.x, fishY.y);
        movableObject.transform.position = new Vector3(xPosition, yPos, 0);
        movableObject.GetComponent<Fish>().Birth();
        movableObject.enabled = true;
        // The position is set before activation, so on a fish's first activation its Start takes
        // this spot as the centre of its bob.
        movableObject.gameObject.SetActive(true);
        _fishesList.Add(movableObject);
    }

    /// <summary>
    /// Keeps the prefab's y and changes only x; with isMove false the MovableObject stays disabled,
    /// so the rock holds still until StartGenerate enables it.
    /// </summary>
    private void CreateRock(MovableObject lastObject, float xPosition, bool isMove) {
        lastObject.SetSpeed(speed);
        lastObject.destroyObject -= DestroyObject;
        lastObject.destroyObject += DestroyObject;

        float yPos = lastObject.transform.position.y;
        lastObject.transform.position = new Vector3(xPosition, yPos, 0);
        lastObject.enabled = isMove;
        lastObject.gameObject.SetActive(true);
        _objectsList.Add(lastObject);
    }

    private bool IsFarFromStartPosition(MovableObject lastObject, float farValue) {
        if (lastObject == null) {
            return true;
        }
        var xPos = lastObject.transform.position.x;
        var distance = Mathf.Abs(startXPosition - xPos);
        // E.g. start 10, rock at x 3 and width 2, gap 4: distance 7 exceeds 6 and the rock is left
        // of start, so a new rock spawns.
        return distance > farValue + lastObject.GetWidth() && xPos < startXPosition;
    }

    public void DestroyObject(MovableObject o) {
        // Looks in the rock list first and falls back to the fish list; the object is deactivated
        // either way and keeps its handler.
        if (!_objectsList.Remove(o)) {
            _fishesList.Remove(o);
        }

        o.gameObject.SetActive(false);
    }
    #endregion

    public void StartGenerate() {
        _gameFinished = false;
        // Fish stay off until StartFishGenerate; rocks laid out still are set moving.
        _isFishGenerate = false;
        foreach (MovableObject movableObject in _objectsList) {
            movableObject.enabled = true;
        }
        StartCoroutine(GenerateManager());
    }

    public void RestartGenerate() {
        _gameFinished = false;
        _isFishGenerate = false;

        // Deactivates every tracked rock and fish, clears both lists, then lays out a single still
        // rock.
        var tempList = new List<MovableObject>(_fishesList.Count + _objectsList.Count);
        tempList.AddRange(_fishesList);
        tempList.AddRange(_objectsList);
        foreach (MovableObject movableObject in tempList) {
            movableObject.gameObject.SetActive(false);
        }
        _objectsList.Clear();
        _fishesList.Clear();
        GenerateInitial(false);
    }
    public void StopGenerate() {
        // The generation loop exits at its next half-second check.
        _gameFinished = true;
        foreach (MovableObject movableObject in _objectsList) {
            movableObject.enabled = false;
        }

        foreach (MovableObject movableObject in _fishesList) {
            // Only live fish, which are kinematic, are frozen; dead ones, made non-kinematic by
            // Death, keep moving.
            if (movableObject.GetComponent<Rigidbody2D>().isKinematic) {
                movableObject.enabled = false;
            }
        }
    }

    public void StartFishGenerate() {
        _isFishGenerate = true;
    }

    /// <summary>
    /// Deactivates every tracked fish, alive or dead, and empties the list.
    /// </summary>
    public void DeleteLiveFishes() {
        foreach (MovableObject movableObject in _fishesList) {
            movableObject.gameObject.SetActive(false);
        }
        _fishesList.Clear();
    }
}
