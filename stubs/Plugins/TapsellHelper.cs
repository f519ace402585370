// Stands in for the Tapsell video-ad helper: there is no ad network here, so no ad is ready.
using System;

public enum AdShowResult
{
    Showed,
    Installed,
    Error
}

public class TapsellHelper
{
    static TapsellHelper _instance;
    AdShowResult? _readyAd;
    string _error;

    public static TapsellHelper Instance => _instance ??= new TapsellHelper();

    public bool IsAdAvailable => _readyAd != null;

    /// <summary>Only a test's own call makes an ad ready, and says how showing it ends.</summary>
    public void MakeAdReady(AdShowResult result, string error = null)
    {
        _readyAd = result;
        _error = error;
    }

    public void ShowAd(Action<AdShowResult, string> done)
    {
        AdShowResult result = _readyAd ?? AdShowResult.Error;
        string error = _readyAd == null ? "no ad ready" : _error;
        _readyAd = null;
        done(result, error);
    }
}
