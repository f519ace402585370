/*
 * Spawns a stream of moving obstacles from a pool named after this GameObject and tracks the live
 * ones in objectsList, oldest first. Awake registers the pool; when IsInitialGenerated is set, it
 * also lays an initial row and starts a spawn loop. With IsTight, the loop places each new object
 * flush against the last one. Otherwise it waits until the last object has passed startXPosition
 * by its width plus a random gap, then spawns at startXPosition. StopGenerate, StartGenerate and
 * RestartGenerate freeze, resume or reset the stream.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RocksManager : MonoBehaviour, IGenerator
{
    public GameObject[] prefabs;
    public float speed;

    public float minGap;
    public float maxGap;

    public float minY;
    public float maxY;

    public int initialObjects;
    public int maxObjects;

    public float startXPosition;

    public bool IsInitialGenerated;

    public bool IsTight; // پر تراکم

    private bool _gameFinished;

    private List<MovableObject> objectsList;

    void OnDestroy()
    {
        // Drops the shared manager and every pool it holds, so a later CreatePool under the same
        // name is not refused.
        ObjectPoolingManager.Destroy();
    }

    void Awake()
    {
        objectsList = new List<MovableObject>();
        CreateObjectPools();
    }

    void CreateObjectPools()
    {
        //Object pooling create
        ObjectPoolingManager.Instance.CreatePool(gameObject.name, prefabs, transform, initialObjects, maxObjects, true);

        if (IsInitialGenerated)
        {
            GenerateInitial(true);
            StartCoroutine(IsTight ? GenerateContinuousManager() : GenerateManager());
        }
    }

    /// <summary>
    /// Lays initialObjects objects left to right from the camera's left edge, each placed after the
    /// previous one's width plus a random gap. A left edge of -10, a width of 2 and a gap of 1.5
    /// put the next object at -6.5. With isMove false they stay frozen until StartGenerate. A null
    /// from an exhausted pool skips that slot without advancing x.
    /// </summary>
    public void GenerateInitial(bool isMove)
    {
        // start position
        float posX = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)).x;

        for (int i = 0 ; i < initialObjects; i++)
        {
            GameObject go = ObjectPoolingManager.Instance.GetObject(gameObject.name);

            if (go != null)
            {
                MovableObject movableObject = go.GetComponent<MovableObject>();

                float objWidth = movableObject.GetWidth();
                CreateRock(movableObject, posX, isMove);

                posX += objWidth + Random.Range(minGap, maxGap);
            }
        }
    }

    IEnumerator GenerateManager()
    {
        float nextGap = Random.Range(minGap, maxGap);
        // Starting from the list end means a loop begun after GenerateInitial waits on the last
        // initial object.
        MovableObject lastObject = objectsList.Count > 0 ? objectsList[objectsList.Count - 1] : null;

        while (!_gameFinished)
        {
            // start generate new
            if (objectsList.Count == 0 || IsFarFromStartPosition(lastObject, nextGap))
            {
                GameObject go = ObjectPoolingManager.Instance.GetObject(gameObject.name);

                if (go != null)
                {
                    lastObject = go.GetComponent<MovableObject>();

                    CreateRock(lastObject, startXPosition, true);
                    nextGap = Random.Range(minGap, maxGap);
                }
                else
                {
                    Debug.Log("object pooling have not any object: " + gameObject.name);
                }
            }

            // Checked every half second, so a gap can exceed nextGap by up to half a second of
            // travel; setting _gameFinished ends the loop at the next check.
            yield return new WaitForSeconds(.5f);
        }
    }

    IEnumerator GenerateContinuousManager()
    {
        // Used only when nothing is live: the camera's left edge.
        float instantiateWorldXPos = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)).x;

        while (!_gameFinished)
        {

            GameObject go = ObjectPoolingManager.Instance.GetObject(gameObject.name);

            if (go != null)
            {
                float x;
                if (objectsList.Count > 0)
                {
                    MovableObject lastObject = objectsList[objectsList.Count - 1];
                    // Flush placement: the new x is the last object's x plus its width, with no
                    // gap.
                    x = lastObject.transform.position.x + lastObject.GetWidth();
                }
                else
                {
                    x = instantiateWorldXPos;
                }
                MovableObject movableObject = go.GetComponent<MovableObject>();
                CreateRock(movableObject, x, true);
            }
            yield return new WaitForSeconds(.5f);
        }
    }

    void CreateRock(MovableObject movableObject, float xPosition, bool isMove)
    {
        movableObject.SetSpeed(speed);

        // Pooled objects come back many times, so the handler is attached once; otherwise
        // DestroyObject would run once for each earlier use.
        if (movableObject.haveDestroyEventHandler() == false)
        {
            movableObject.destroyObject += DestroyObject;
        }

        float randY = Random.Range(minY, maxY);
        movableObject.transform.position = new Vector3(xPosition, randY, 0);

        // A disabled MovableObject gets no Update calls, so it stays in place.
        movableObject.enabled = isMove;

        movableObject.gameObject.SetActive(true);

        // Appended at the end, so the last element is always the newest spawn that both loops
        // measure from.
        objectsList.Add(movableObject);
    }

    /// <summary>
    /// True when the last object lies left of startXPosition by more than its width plus farValue.
    /// With start 10, last x 6, width 2 and gap 1.5: |10-6|=4 &gt; 3.5 and 6 &lt; 10, so a spawn
    /// happens. An object still right of the start never qualifies.
    /// </summary>
    bool IsFarFromStartPosition(MovableObject lastObject, float farValue)
    {
        if (lastObject == null)
            return true;

        float lastPositionX = lastObject.transform.position.x;

        float difference = Mathf.Abs(startXPosition - lastPositionX);

        return difference > farValue + lastObject.GetWidth() && lastPositionX < startXPosition;
    }

    /// <summary>
    /// Stops tracking the object and deactivates it, which returns it to the pool.
    /// </summary>
    public void DestroyObject(MovableObject o)
    {
        objectsList.Remove(o);
        o.gameObject.SetActive(false);
    }

    public void StartGenerate()
    {
        _gameFinished = false;

        foreach (MovableObject m in objectsList)
        {
            m.enabled = true;
        }

        // Each call starts a new loop.
        StartCoroutine(IsTight ? GenerateContinuousManager() : GenerateManager());
    }

    public void StopGenerate()
    {
        _gameFinished = true;

        foreach (MovableObject m in objectsList)
        {
            m.enabled = false;
        }
    }

    public void RestartGenerate()
    {
        _gameFinished = false;

        // A copy is iterated so the loop is unaffected if deactivating an object changes
        // objectsList.
        List<MovableObject> tempObjects = new List<MovableObject>(objectsList);
        foreach (MovableObject m in tempObjects)
        {
            m.gameObject.SetActive(false);
        }
        objectsList.Clear();
        // The new row is frozen; StartGenerate is needed to move it and resume spawning.
        GenerateInitial(false);
    }
}
