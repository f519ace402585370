// Stands in for the in-app billing plugin: there is no store here, so nothing is bought.
using System;

public class InAppPurchases
{
    static InAppPurchases _instance;

    public static InAppPurchases Instance => _instance ??= new InAppPurchases();

    public event Action<string> OnLog;

    /// <summary>False unless a test's own call sets it, to stand for a store that takes the payment.</summary>
    public bool purchasesSucceed;

    public void RequestInAppPurchase(int index, Action<int, bool, string, string> done)
    {
        OnLog?.Invoke("item " + index + (purchasesSucceed ? " bought" : " not bought, no store here"));
        done(index, purchasesSucceed, purchasesSucceed ? "purchase-" + index : null, null);
    }
}
