// SDK glue over the plain stand-ins: ads through the TaurusX stand-in; the services that cannot be had
// here are plain stand-ins: WeChat sign-in (an auth code derived from the device id), analytics and
// share (logged), vibration (the engine stand-in's Handheld.Vibrate).
using System;
using System.Collections.Generic;
using SydaTia.Game;
using TaurusXAdSdk;
using TaurusXAdSdk.Api;
using UnityEngine;

namespace Ixberex
{
    public static class CustomExtensions
    {
        private static Action m_AdCommonCallback;

        public static string GetSDKChannel()
        {
            return AppConfig.S.channel;
        }

        /// <summary>
        /// Unix time in milliseconds.
        /// </summary>
        public static string GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        }

        /// <summary>
        /// Unix time in seconds.
        /// </summary>
        public static string GetTimeStampUniSec()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        /// <summary>
        /// Returns the days since the date last stored under key, 0 on the same day; a new day is
        /// stored. The first call for a key counts as a new day.
        /// </summary>
        public static int CheckIsNewDay(string key)
        {
            DateTime today = DateTime.Now.Date;
            string last = PlayerPrefs.GetString(key, "");
            if (last == today.ToString("yyyy-MM-dd"))
            {
                return 0;
            }
            PlayerPrefs.SetString(key, today.ToString("yyyy-MM-dd"));
            PlayerPrefs.Save();
            DateTime lastDay;
            if (!DateTime.TryParse(last, out lastDay) || lastDay >= today)
            {
                return 1;
            }
            return (int)(today - lastDay).TotalDays;
        }

        public static void DoBuzz()
        {
            if (DataClassHandler<GameData>.data.VibrateState)
            {
                Handheld.Vibrate();
            }
        }

        public static bool IsAdReady(string adId)
        {
            return TSingleton<AdsMgr>.S.GetRewardedVideo(adId).IsReady();
        }

        /// <summary>
        /// Runs after every rewarded video that was watched to its reward.
        /// </summary>
        public static void SetAdCommonCallback(Action callback)
        {
            m_AdCommonCallback = callback;
        }

        /// <summary>
        /// Shows the rewarded video adId for the event; callback(true) runs only once the reward is
        /// granted and the video closed.
        /// </summary>
        public static void PlayAd(string eventName, Action<bool> callback, string adId, string placement)
        {
            RewardedVideoAd ad = TSingleton<AdsMgr>.S.GetRewardedVideo(adId);
            if (!ad.IsReady())
            {
                Log.w("Ad {0} not ready for {1}", adId, eventName);
                return;
            }
            Log.i("PlayAd {0} {1} {2}", eventName, adId, placement);
            bool rewarded = false;
            Action onRewarded = () => rewarded = true;
            Action onClosed = null;
            onClosed = () =>
            {
                ad.OnRewarded -= onRewarded;
                ad.OnAdClosed -= onClosed;
                ad.LoadAd();
                if (!rewarded)
                {
                    return;
                }
                if (callback != null)
                {
                    callback(true);
                }
                if (m_AdCommonCallback != null)
                {
                    m_AdCommonCallback();
                }
            };
            ad.OnRewarded += onRewarded;
            ad.OnAdClosed += onClosed;
            ad.Show();
        }

        /// <summary>
        /// The enum value named str (ignoring case), or the default value for an unknown name.
        /// </summary>
        public static T GetStringEnum<T>(this string str) where T : struct
        {
            T value;
            Enum.TryParse(str, true, out value);
            return value;
        }
    }

    public class AdsMgr
    {
        private const string REWARD_AD_ID = "Reward0";
        private Dictionary<string, RewardedVideoAd> m_RewardedVideos = new Dictionary<string, RewardedVideoAd>();

        public void InitAllAdData()
        {
            TaurusXAds.Initialize(AppConfig.S.adAppId);
            GetRewardedVideo(REWARD_AD_ID);
        }

        public RewardedVideoAd GetRewardedVideo(string adId)
        {
            RewardedVideoAd ad;
            if (!m_RewardedVideos.TryGetValue(adId, out ad))
            {
                ad = new RewardedVideoAd(adId);
                ad.LoadAd();
                m_RewardedVideos.Add(adId, ad);
            }
            return ad;
        }
    }

    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventId, object label = null)
        {
            Log.i("CustomEvent {0} {1}", eventId, label);
        }

        public void SatoriEvt_CheckIn(string day)
        {
            Log.i("CheckIn {0}", day);
        }
    }

    public class WeGameSdkAdapter : TMonoSingleton<WeGameSdkAdapter>
    {
        private const float EXIT_CONFIRM_TIME = 2f;
        private float m_LastExitTime = -EXIT_CONFIRM_TIME;

        /// <summary>
        /// Quits on the second request within two seconds; the first only arms it.
        /// </summary>
        public void ExitGame(Action callback)
        {
            if (Time.realtimeSinceStartup - m_LastExitTime > EXIT_CONFIRM_TIME)
            {
                m_LastExitTime = Time.realtimeSinceStartup;
                return;
            }
            if (callback != null)
            {
                callback();
            }
            Application.Quit();
        }

        public void LoginWeChat(Action<string> onAuthCode)
        {
            onAuthCode("wx_" + DeviceID.Get());
        }
    }

    public class SocialMgr
    {
        public void ShareTextWithURL(string title, string description, string url)
        {
            Log.i("Share {0}: {1} {2}", title, description, url);
        }
    }

    public class SecurityMgr
    {
        public void DoSecurityChecker()
        {
            if (!Application.genuine)
            {
                Log.e("Security check failed.");
                Application.Quit();
            }
        }
    }
}
