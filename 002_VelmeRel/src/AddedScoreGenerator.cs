/*
 * Shows floating "+ score" labels using text objects from a pool that Awake registers under the
 * name "AddedScore". ShowAddedFishScore takes a free pooled label, links it back to this
 * generator, sets the text, copies the red, green and blue of the given colour while keeping the
 * label's own alpha, and then activates it. Destroy deactivates the label, and that marks it free
 * in the pool again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddedScoreGenerator : MonoBehaviour
{

    public GameObject[] AddedScorePrefab;

    public int InitSize;
    public int MaxSize;

    void Awake()
    {
        CreateObjectPools();
    }

    void CreateObjectPools()
    {
        //Object pooling create
        ObjectPoolingManager.Instance.CreatePool("AddedScore", AddedScorePrefab, transform, InitSize, MaxSize, true);
    }

    public void Destroy(GameObject go)
    {
        go.SetActive(false);
    }

    public void ShowAddedFishScore(int score, Color color)
    {
        GameObject go = ObjectPoolingManager.Instance.GetObject("AddedScore");

        // GetObject returns null once every label is active and MaxSize is reached; the score is
        // then not shown.
        if (go != null)
        {
            Text TextElement = go.GetComponent<Text>();
            AddedScore adds = go.GetComponent<AddedScore>();
            adds.MyAddedScoreGenerator = this;

            TextElement.text = "+ " + score;
            Color c = TextElement.color;
            c.r = color.r;
            c.g = color.g;
            c.b = color.b;

            TextElement.color = c;

            go.SetActive(true);
        }
    }

}
