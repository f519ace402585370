/*
 * Waits three seconds outside the editor, then hides the splash and asks the GameManager to check
 * daily rewards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class SplashPage : MonoBehaviour
{
    IEnumerator Start()
    {
        if (!Application.isEditor)
        {
            yield return new WaitForSeconds(3f);
        }

        gameObject.SetActive(false);
        GameManager.INSTANCE.CheckDailyRewards();
    }
}
