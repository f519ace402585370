/*
 * Credits panel that swaps places with the panel that opened it: ShowPanel hides the caller and
 * shows itself, and closing reverses that.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditPanel : MonoBehaviour
{

    private GameObject prevoiusPanel;
    // Use this for initialization
    void Start()
    {

    }

    public void CloseButtonClicked()
    {
        gameObject.SetActive(false);

        if (prevoiusPanel != null)
        {
            prevoiusPanel.SetActive(true);
        }
    }

    public void ShowPanel(GameObject pp)
    {
        prevoiusPanel = pp;

        pp.SetActive(false);
        gameObject.SetActive(true);
    }
}
