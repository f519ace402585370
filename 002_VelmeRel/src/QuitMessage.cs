/*
 * Confirmation popup for leaving: yes calls Application.Quit, and no just hides the popup again.
 */
using UnityEngine;

public class QuitMessage : MonoBehaviour
{
    public void ShowMessage()
    {
        gameObject.SetActive(true);
    }

    public void YesButtonPressed()
    {
        Application.Quit();
    }

    public void NoButtonPressed()
    {
        gameObject.SetActive(false);
    }
}
