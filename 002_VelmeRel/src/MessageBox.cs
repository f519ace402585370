/*
 * Shows one message or yes/no question at a time on myGameObject and queues any that arrive while
 * it is visible. Show and Ask display immediately when the box is hidden; otherwise they append a
 * MessageStruct. Each button runs its callback first. Deactivate then hides the box and replays
 * the oldest queued entry through Show or Ask, which now display it because the box is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    public GameObject myGameObject;
    public Text messageText;
    public GameObject questionLayout;
    public GameObject messageLayout;

    System.Action yesMethod;
    System.Action noMethod;


    List<MessageStruct> queue = new List<MessageStruct>();

    public void Show(string message, System.Action done = null)
    {
        if (myGameObject.activeSelf)
        {
            MessageStruct ms = new MessageStruct();
            ms.messageText = message;
            ms.yesMethod = done;
            ms.type = 2;
            Debug.Log("on queue " + message);
            queue.Add(ms);
        }
        else
        {
            Debug.Log("show " + message);
            messageText.text = message;
            // A plain message has only one callback, so it is stored as both yes and no; OK and
            // Close both run it.
            yesMethod = noMethod = done;
            questionLayout.SetActive(false);
            messageLayout.SetActive(true);
            myGameObject.SetActive(true);
        }
    }

    public void Ask(string message, System.Action yes = null, System.Action no = null)
    {
        if (myGameObject.activeSelf)
        {
            MessageStruct ms = new MessageStruct();
            ms.messageText = message;
            ms.yesMethod = yes;
            ms.noMethod = no;
            ms.type = 1;
            queue.Add(ms);
        }
        else
        {
            messageText.text = message;
            yesMethod = yes;
            noMethod = no;
            questionLayout.SetActive(true);
            messageLayout.SetActive(false);
            myGameObject.SetActive(true);
        }
    }

    public void YesButton_Click()
    {
        // The callback runs while the box is still active, so any Show or Ask it makes is queued
        // rather than replacing the current message.
        if (yesMethod != null)
            yesMethod();

        Deactivate();
    }

    public void Deactivate()
    {
        // Hiding first is required: while the box is still active, the replayed Show or Ask would
        // only queue the entry again.
        myGameObject.SetActive(false);
        if (queue.Count > 0)
        {
            string m = queue[0].messageText;
            System.Action a = queue[0].yesMethod;
            System.Action b = queue[0].noMethod;
            int t = queue[0].type;

            if (t == 1)
                Ask(m, a, b);
            else if (t == 2)
                Show(m, a);

            // The entry is removed after it is displayed; Show and Ask on a hidden box do not add
            // to the queue, so index 0 is still this entry.
            queue.RemoveAt(0);
            Debug.Log("retrieve from queue " + m);
        }
    }

    public void NoButton_Click()
    {
        if (noMethod != null)
            noMethod();

        Deactivate();
    }

    public void OKButton_Click()
    {
        Debug.Log("OK button");
        if (yesMethod != null)
            yesMethod();

        Deactivate();
    }

    public void CloseButton_Click()
    {
        if (noMethod != null)
            noMethod();

        Deactivate();
    }
}

public class MessageStruct
{
    public string messageText;
    /// <summary>
    /// 1 replays through Ask and 2 through Show; any other value is dropped without display.
    /// </summary>
    public int type;
    public System.Action yesMethod;
    public System.Action noMethod;
}
