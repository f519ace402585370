/*
 * A reusable popup that sets its text and shows itself, then hides again when the OK button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralMessage : MonoBehaviour
{
    public Text MessageText;

    public void ShowMessage(string text)
    {
        MessageText.text = text;
        gameObject.SetActive(true);
    }

    public void OkButtonPressed()
    {
        gameObject.SetActive(false);
    }
}
