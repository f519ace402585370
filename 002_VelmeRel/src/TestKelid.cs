/*
 * Declares an empty MonoBehaviour that adds no behavior to its object.
 */
using VelmeRel;
using UnityEngine;

public class TestKelid : MonoBehaviour
{
}
