/// <summary>
/// Reports the game's events to Amaroid analytics.
/// </summary>
public class AmaroidHelper {
    private static AmaroidHelper _instance;

    public static AmaroidHelper Instance {
        get {
            if (_instance == null) {
                _instance = new AmaroidHelper();
            }
            return _instance;
        }
    }

    public void IAP(string item) {
        Amaroid.trackEvent("IAP", 1, "purchase", item);
    }
}
