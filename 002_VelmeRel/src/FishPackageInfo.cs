/*
 * Inspector-set data for one fish package: sprite, price, description and index.
 */
using UnityEngine;

public class FishPackageInfo : MonoBehaviour
{
    public Sprite Image;
    public int Price;
    public string Description;
    public int Index;
}
