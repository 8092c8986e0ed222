// Stand-in for the TaurusX ad SDK (TaurusXAdSdk, TaurusXAdSdk.Api): every ad is ready at once; a shown
// video reports rewarded, then closed, and an interstitial closed, on the next frame. Nothing is displayed.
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
    public enum AdPosition { Top, Center }

    public class Ad
    {
        public event Action OnAdClicked, OnAdClosed;
        public Ad(string adUnitId) { }
        public bool IsReady() => true;
        public void LoadAd() { }
        protected void Close(Action before) => EngineLoop.Post(() => { before?.Invoke(); OnAdClosed?.Invoke(); });
    }

    public class RewardedVideoAd : Ad
    {
        public event Action OnRewarded;
        public RewardedVideoAd(string adUnitId) : base(adUnitId) { }
        public void Show() => Close(() => OnRewarded?.Invoke());
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
        public void Show() => Close(null);
    }

    public class MixViewAd : Ad
    {
        public MixViewAd(string adUnitId) : base(adUnitId) { }
        public void Show(int x, int y, AdPosition position) { }
        public void Hide() { }
    }
}
