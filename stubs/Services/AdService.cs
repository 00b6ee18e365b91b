// Stand-in for the rewarded video ad network: a video is always available, plays at once and reports the
// reward, so it never fails to play.
using System;
using UnityEngine;

namespace BrataRen.Framework.Services.Advertising
{
    public class AdService : IAdProvider
    {
        public bool IsProcessing()
        {
            return false;
        }

        public bool CanShowRewardedVideo()
        {
            return true;
        }

        public void AddFailedToPlayListener(Action onFailedToPlay)
        {
        }

        public void ShowRewardedVideo(Action onRewarded)
        {
            Debug.Log("Rewarded video played");
            onRewarded();
        }
    }
}
