/*
 * Declares a Pushwoosh subclass that adds no members of its own.
 */
using UnityEngine;

public class PushNotificationsIOS : Pushwoosh
{

}
