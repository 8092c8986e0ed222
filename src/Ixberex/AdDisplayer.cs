/*
 * Wraps the ad SDK for two uses: a full-screen panel that shows an interstitial, and a view that
 * shows a mix-view ad at a screen position. The builder collects a placement id and opens
 * AdDisplayer with that id and a tag. The panel caches one interstitial per placement and closes
 * itself when the ad closes or is not ready. AdMixViewView needs BindAdInterface before ShowAd,
 * and ShowAd retries on a timer while the ad is still loading.
 */
using System.Collections.Generic;
using TaurusXAdSdk.Api;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Covers the screen while an interstitial shows and closes with it.
    /// AdDisplayer.Builder().SetPlacementID(id).Show(tag) opens it.
    /// </summary>
    public class AdDisplayer : AbstractPanel
    {
        public class AdBuilder
        {
            private string m_PlacementID;

            public AdBuilder SetPlacementID(string placementID)
            {
                m_PlacementID = placementID;
                return this;
            }

            public void Show(string tag)
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel(SDKUI.AdDisplayer, null, m_PlacementID, tag);
            }
        }

        /// <summary>
        /// Holds one ad object per placement id, so the closed handler of each ad is hooked only
        /// once.
        /// </summary>
        private Dictionary<string, InterstitialAd> m_Ads = new Dictionary<string, InterstitialAd>();

        public static AdBuilder Builder()
        {
            return new AdBuilder();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            string placementID = args[0].ToString();
            InterstitialAd ad;
            if (!m_Ads.TryGetValue(placementID, out ad))
            {
                ad = new InterstitialAd(placementID);
                ad.OnAdClosed += () =>
                {
                    // A closed ad is reloaded at once, so the next show for this placement can be
                    // ready.
                    ad.LoadAd();
                    CloseSelfPanel();
                };
                m_Ads.Add(placementID, ad);
            }
            if (!ad.IsReady())
            {
                // When the ad is not ready the panel closes right away, and this load only helps a
                // later call.
                ad.LoadAd();
                CloseSelfPanel();
                return;
            }
            // The second argument is the tag passed to Show; it is only logged.
            Log.i("Interstitial {0} for {1}", placementID, args[1]);
            ad.Show();
        }
    }

    /// <summary>
    /// A mix-view ad slot; a click on the ad is sent as SDKEventID.OnMixViewViewClicked. When the ad
    /// is not ready, ShowAd loads it and tries again up to m_RetryCount times.
    /// </summary>
    public class AdMixViewView : MonoBehaviour
    {
        private string m_PlacementID;
        private MixViewAd m_Ad;
        private int m_RetryCount;
        private float m_RetryDelay;

        public void BindAdInterface(string placementID)
        {
            m_PlacementID = placementID;
            m_Ad = new MixViewAd(placementID);
            m_Ad.OnAdClicked += () => TSingleton<EventSystem>.S.Send(SDKEventID.OnMixViewViewClicked, m_PlacementID);
            m_Ad.LoadAd();
        }

        public void SetRetryParams(int retryCount, float retryDelay)
        {
            m_RetryCount = retryCount;
            m_RetryDelay = retryDelay;
        }

        public void ShowAd(int x, int y, AdPosition position)
        {
            ShowAd(x, y, position, m_RetryCount);
        }

        private void ShowAd(int x, int y, AdPosition position, int retryLeft)
        {
            if (m_Ad.IsReady())
            {
                m_Ad.Show(x, y, position);
                return;
            }
            m_Ad.LoadAd();
            if (retryLeft > 0)
            {
                // After SetRetryParams(2, 1f), a failed show tries twice more, one second apart,
                // for three tries in all. The closure carries the count left, and each failed try
                // starts a new load.
                TMonoSingleton<Timer>.S.Post2Really(count => ShowAd(x, y, position, retryLeft - 1), m_RetryDelay);
            }
        }

        public void HideAd()
        {
            if (m_Ad != null)
            {
                m_Ad.Hide();
            }
        }
    }
}
