using UnityEngine;

/// <summary>
/// Rewarded continue: levelManager offers its ad menu only when a video can be shown, and a
/// finished video gives the run back.
/// </summary>
public class adManager : MonoBehaviour
{
    public static adManager instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent += RewardCompleted;
    }

    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardCompleted;
    }

    public bool AdMenuShow()
    {
        return ConsoliAds.Instance.IsRewardedVideoAvailable(2);
    }

    public void AdRewardShow()
    {
        ConsoliAds.Instance.ShowRewardedVideo(2);
    }

    void RewardCompleted()
    {
        // KillPlyr froze time and took lives to -1; the reward gives that life back.
        Time.timeScale = 1f;
        levelManager.instance.lives++;
    }
}
