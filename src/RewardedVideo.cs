/*
 * Preloads a rewarded video when enabled and plugins are ready, shows it on request, and sets the
 * shared isRewarded flag when completion fires while enabled.
 */
using UnityEngine;

public class RewardedVideo : MonoBehaviour
{
    public int index=0;

    void OnEnable()
    {
        if (PluginsInitialization.isPluginInitialized)
            ConsoliAds.Instance.LoadRewarded(index);

        // Paired with the removal in OnDisable, so only enabled instances react to completion.
        ConsoliAds.onRewardedVideoAdCompletedEvent += GiveReward;
    }

    public void showRewardedVideo()
    {
        if (PluginsInitialization.isPluginInitialized)
            ConsoliAds.Instance.ShowRewardedVideo(index);
    }

    public void GiveReward()
    {
        if (!PluginsInitialization.isRewarded)
        {
            // Only sets the flag; nothing here clears it.
            PluginsInitialization.isRewarded = true;
        }
    }
    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= GiveReward;
    }
}
