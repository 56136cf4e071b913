// Stand-in for the ConsoliAds ad-mediation SDK, which no registry serves: it prints each ad it is asked to
// show. A rewarded video is available unless a test turns it off, and showing one completes it at once.
using System;

public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();
    public static event Action onRewardedVideoAdCompletedEvent;

    public bool rewardedVideoAvailable = true;

    public void ShowBanner(int sceneIndex) => Console.WriteLine("ad: banner " + sceneIndex);

    public void ShowInterstitial(int sceneIndex) => Console.WriteLine("ad: interstitial " + sceneIndex);

    public bool IsRewardedVideoAvailable(int sceneIndex) => rewardedVideoAvailable;

    public void ShowRewardedVideo(int sceneIndex)
    {
        Console.WriteLine("ad: rewarded video " + sceneIndex);
        onRewardedVideoAdCompletedEvent?.Invoke();
    }
}
