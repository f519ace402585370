/*
 * Connects fish-package purchases to the game. BuyFishPackage requests item index from
 * InAppPurchases, with AddFishPackageToGame as the completion callback. On success the callback
 * removes ads and grants the item: 5000, 20000 or 50000 fish for items 0 to 2, or every bird for
 * item 3.
 */
using System;
using UnityEngine;

public class MyStoreManager : Singleton<MyStoreManager>
{
    private GameManager _gameManager;

    protected MyStoreManager()
    {
    }

    private void Start()
    {
        _gameManager = GameManager.INSTANCE;

        //InApp Logger
        InAppPurchases.Instance.OnLog += LogStoreEvent;
    }

	public void BuyFishPackage(int index)
	{
		InAppPurchases.Instance.RequestInAppPurchase(index, AddFishPackageToGame);
	}

	public void AddFishPackageToGame(int index, bool successful, string token, string phone)
    {
        print("MyStoreManager.AddFishPackageToGame: Item " + index + " is done, result=" + successful);

        if (successful)//check if it isn't failed or cancelled
        {
            // Any successful purchase, including an undefined index, removes ads before the item
            // is granted.
            _gameManager.RemoveAdadAds();

            switch (index)
            {
                case 0:
                    _gameManager.AddFish(5000);
                    break;
                case 1:
                    _gameManager.AddFish(20000);
                    break;
                case 2:
                    _gameManager.AddFish(50000);
                    break;
                case 3:
                    _gameManager.FreeAllBirds();
                    break;
                default:
                    print("Can't add fish. Index item " + index + " is not defined!");
                    break;

            }
        }
		// This call and the report below run whether or not the purchase succeeded; FishStore is
		// used only when an instance exists.
		if(FishStore.Instance != null)
		{
			FishStore.Instance.UnlockEverything();
		}
        // Reports the item as "fishpack" followed by its index, for example "fishpack2".
        AmaroidHelper.Instance.IAP("fishpack"+index);
    }

    public void LogStoreEvent(string log)
    {
       Debug.Log("InAppPurchases Log : " + log);
    }
}
