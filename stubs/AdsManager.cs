// Stand-in for the ad services, which can't be reached here: it prints which ad would show and
// makes no network call. isinterstitialclicked is set only by the player's tap on a shown
// interstitial.
using UnityEngine;

public class AdsManager
{
    public static readonly AdsManager Instance = new AdsManager();
    public bool isinterstitialclicked;
    bool interstitialShown;

    public void ShowUnityAdd()
    {
        Debug.Log("Ad: Unity ad shown");
    }

    public void ShowHeyzappadd()
    {
        Debug.Log("Ad: Heyzap ad shown");
    }

    public void ShowInterstitial()
    {
        interstitialShown = true;
        Debug.Log("Ad: interstitial shown");
    }

    /// <summary>
    /// The player's tap on the interstitial.
    /// </summary>
    public void TapInterstitial()
    {
        isinterstitialclicked = interstitialShown;
        Debug.Log(interstitialShown ? "Ad: interstitial tapped" : "Ad: no interstitial is showing");
        interstitialShown = false;
    }
}
