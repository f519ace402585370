/*
 * Serializable store product entry: an id and whether it is consumable.
 */
using UnityEngine;

[System.Serializable]
public class StoreItems {
	public string id;
	public bool isConsumable;
}
