// Stands in for the Charkhoone subscription billing plugin: there is no store here, so nobody is a subscriber.
using System;
using UnityEngine;

public class CharkhooneIAP : MonoBehaviour
{
    public event Action OnInventory;

    public string dailySubscriptionItem;

    /// <summary>
    /// Unpaid while empty. Only a test's own call sets them, to stand for a store that reports a
    /// paid subscription with this token and phone number.
    /// </summary>
    public string paidToken, paidPhoneNumber;

    public void CheckInventory()
    {
        if (OnInventory != null)
            OnInventory();
    }

    public void IsUserRegistered(Action<bool> done)
    {
        done(!string.IsNullOrEmpty(paidToken));
    }

    /// <summary>Reports only a paid subscription; an unpaid one is logged and reported to no one.</summary>
    public void Subscribe(Action<bool, string, string, string> done)
    {
        if (string.IsNullOrEmpty(paidToken))
        {
            Debug.Log("CharkhooneIAP: " + dailySubscriptionItem + " not bought, no store here");
            return;
        }
        done(true, dailySubscriptionItem, paidToken, paidPhoneNumber);
        CheckInventory();
    }
}
