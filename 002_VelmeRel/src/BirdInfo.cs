using UnityEngine;

/// <summary>
/// What the stores and the HUD show of a bird; it sits beside Bird on each bird prefab.
/// </summary>
public class BirdInfo : MonoBehaviour {
    public string Name;
    [Multiline]
    public string Desc;
    public int Price;
    public bool IsSold;
    [HideInInspector]
    public int Record;
    [HideInInspector]
    public int Index;
    public Sprite IconSprite;
    public Sprite HeadSprite;
}
