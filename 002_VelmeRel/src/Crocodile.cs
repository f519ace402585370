using UnityEngine;

/// <summary>
/// Waits on a "surface" rock and moves with it. When the bird comes within its reach during play it
/// attacks once, and the round ends.
/// </summary>
public class Crocodile : MonoBehaviour {
    public float Reach = 1.5f;
    // Where it sits, from the rock's position.
    public Vector3 Offset;

    [HideInInspector]
    public bool IsAttacked;

    private MovableObject _rock;

    public void Spawn(MovableObject rock) {
        _rock = rock;
        transform.position = rock.transform.position + Offset;
        gameObject.SetActive(true);
    }

    private void Update() {
        // The rock went back to its pool.
        if (_rock == null || !_rock.gameObject.activeSelf) {
            Reset();
            return;
        }
        transform.position = _rock.transform.position + Offset;

        GameManager gameManager = GameManager.INSTANCE;
        if (!IsAttacked && gameManager.Status == GameStatus.PlayGame) {
            Vector3 distance = gameManager.CurrentBirdModel.transform.position - transform.position;
            if (distance.magnitude < Reach) {
                IsAttacked = true;
                gameManager.GameOver();
            }
        }
    }

    public void Reset() {
        IsAttacked = false;
        _rock = null;
        gameObject.SetActive(false);
    }
}
