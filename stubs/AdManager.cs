// Stand-in for the ad, analytics and store-rating services (AdManager): no network, no ads. Banner and interstitial
// calls record their state; the reward video is available and, when shown, reports that it was watched to the end
// and awards the player, as the ad network's callback would; events and store pages are logged.
using UnityEngine;

public static class AdManager
{
    public static bool isVideoAvailable = true;
    public static bool didFinishWatchingVideo;
    public static bool isBannerShown;
    public static int interstitialsShown;

    public static void ShowBanner() => isBannerShown = true;
    public static void HideBanner() => isBannerShown = false;
    public static void ShowInterstitial() => interstitialsShown++;
    public static void CheckIfVideoAvailable() => isVideoAvailable = true;
    public static void FlurrySingle(string eventName) => Debug.Log("Event: " + eventName);
    public static void FlurryStackedEvent(string eventName, string value) => Debug.Log("Event: " + eventName + " " + value);
    public static void MoreGames() => Debug.Log("Store page: more games");

    public static void ShowRewardVideo()
    {
        didFinishWatchingVideo = true;
        MainMenuCotrol.Instance.AwardPlayer();
    }

    public static void Rate()
    {
        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.Save();
        Debug.Log("Store page: rate the game");
    }
}
