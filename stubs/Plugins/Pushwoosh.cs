// Stands in for the Pushwoosh push-notification plugin's base behaviour; nothing on it is called.
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
}
