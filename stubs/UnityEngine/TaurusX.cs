// Stand-in for the TaurusX ad SDK (TaurusXAdSdk, TaurusXAdSdk.Api): every ad is ready at once; showing
// one reports shown, (rewarded,) closed on the next frame. Nothing is displayed.
using System;
using UnityEngine;

namespace TaurusXAdSdk
{
    public static class TaurusXAds
    {
        public static void Initialize(string appId) { }
    }
}

namespace TaurusXAdSdk.Api
{
    public enum AdPosition { Top, Center, Bottom }

    public class Ad
    {
        public readonly string AdUnitId;
        public event Action OnAdLoaded, OnAdShown, OnAdClicked, OnAdClosed;
        public Ad(string adUnitId) { AdUnitId = adUnitId; }
        public bool IsReady() => true;
        public void LoadAd() => EngineLoop.Post(() => OnAdLoaded?.Invoke());
        protected void Shown(Action rewarded, bool close) => EngineLoop.Post(() =>
        {
            OnAdShown?.Invoke();
            rewarded?.Invoke();
            if (close) OnAdClosed?.Invoke();
        });
    }

    public class RewardedVideoAd : Ad
    {
        public event Action OnRewarded;
        public RewardedVideoAd(string adUnitId) : base(adUnitId) { }
        public void Show() => Shown(() => OnRewarded?.Invoke(), true);
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
        public void Show() => Shown(null, true);
    }

    public class MixViewAd : Ad
    {
        public MixViewAd(string adUnitId) : base(adUnitId) { }
        public void Show(int x, int y, AdPosition position) => Shown(null, false);
        public void Hide() { }
    }
}
