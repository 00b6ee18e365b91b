/*
 * Advertising contracts: IAdvertising joins IService and IProvider, and IAdProvider exposes
 * rewarded video checks, playback and a failure listener.
 */
using System;

namespace BrataRen.Framework.Services.Advertising
{
    public interface IAdvertising : IService, IProvider
    {
    }

    public interface IAdProvider : IService
    {
        bool IsProcessing();
        bool CanShowRewardedVideo();
        void AddFailedToPlayListener(Action onFailedToPlay);
        void ShowRewardedVideo(Action onRewarded);
    }
}
