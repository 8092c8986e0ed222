/*
 * Holds the credit feature's constants and small helpers: UI and event ids, task and response
 * codes, coin-damping tables, and helpers for mission ids and rewards. Those helpers read the
 * current damping stage from CreditRemoteConfMgr, add or strip a level suffix on mission ids, and
 * scale rewards by the ratio for that stage.
 */
using UnityEngine;

namespace Ixberex
{
    public enum CreditUI
    {
        /// <summary>
        /// Each later member counts up by one from here, so CreditOfflinePanel's explicit 400023
        /// matches its place. Inserting a member in between would shift every later id.
        /// </summary>
        CreditLoginPanel = 400001,
        CreditMainPanel,
        MyInfoPanel,
        CreditCommonPopPanel,
        GetPropertyPanel,
        CreditSignPanel,
        CreditTaskPanel,
        CreditWheelPanel,
        CreditBreakEggPanel,
        CreditRankPanel,
        CreditWithdrawCommitPanel,
        CreditServerConnectPanel,
        CreditPopPrizePanel,
        CreditPopRecordPanel,
        CreditPrizeAddressPanel,
        CreditTopEntryPanel,
        CreditReadpackPopPanel,
        CreditRedpackPanel,
        CreditLogoutPanel,
        CreditPrivacyPanel,
        CreditInvitationPanel,
        CreditJackpotPopPanel,
        CreditOfflinePanel = 400023,
    }

    public enum CreditEventID
    {
        /// <summary>
        /// Values count up from 300001, so the order of the members fixes every id.
        /// </summary>
        OnCreditUserInfoFetched = 300001,
        OnCreditPtUpdate,
        OnCreditMissionInfoFetched,
        OnCreditMissionVerified,
        OnCreditMissionDoubled,
        OnCreditMissionCompletionQueried,
        OnCreditRequestTimeout,
        OnCreditTaskTrigger,
        OnCreditTaskChecked,
        OnCreditTaskRedPoint,
        OnCreditTaskRewardGet,
        OnCreditSignChecked,
        OnCreditDoSign,
        OnCreditGetPropClosed,
        OnCreditWithdrawProgressed,
        OnCreditInviteAward,
        OnCreditInviteInfoFetched,
        OnCreditSettingBack,
        OnCreditRemoteConfFetched_Act,
        OnCreditRemoteConfFetched_CoinDamp,
        OnCreditRemoteConfFetched_Common,
        OnCreditRemoteConfFetched_InviteNeed,
        OnCreditRemoteConfFetched_Ranking,
        OnCreditRemoteConfFetched_Withdraw,
        OnDrawComplete,
        OnJackPotActDone,
        OnActValueChanged,
        OnOfflineBack,
    }

    public enum CreditTaskType
    {
        CheckAdShow,
        CheckMaxLvlUp,
        CheckPlayTime,
        CheckActAdShow,
    }

    public enum CreditResponseDataCode
    {
        CODE_CLIENT_OUTDATED = 1001,
        CODE_MISSION_BONUS_MAX = 2001,
        CODE_MISSION_DAILY_COUNT = 2002,
        CODE_MISSION_GLOBAL_COUNT = 2003,
    }

    public enum CreditRemoteConfType
    {
        Withdraw,
    }

    public enum WheelRewardType
    {
        Redpack,
        AnyBall,
        ForceBall,
    }

    public enum PropertyType
    {
        Coin,
    }

    public static class CreditDefine
    {
        // Points from which the next coin-damping stage starts; a stage's ratio damps the coin rewards.
        public static readonly int[] CREDIT_COIN_DAMPINGS = { 30000, 60000, 100000 };
        /// <summary>
        /// Holds one ratio per stage, four in all against three thresholds. Stage 0, below 30000
        /// points, keeps 1; stage 3, from 100000, keeps 0.4.
        /// </summary>
        public static readonly float[] CREDIT_COINRANDOM_DAMPINGS = { 1f, 0.8f, 0.6f, 0.4f };
    }

    public static class CreditUtils
    {
        // Stage 0 keeps the plain id, stage n adds "_lv<n>": "daily_dropcoin_lv2".
        private const string STAGE_TAG = "_lv";

        private static int stage
        {
            get { return TSingleton<CreditRemoteConfMgr>.S.coinDampHandler.coinDampingLvl; }
        }

        public static string GetStagedMissionId(this string missionId)
        {
            int lvl = stage;
            // The stage is read on each call, so the same id can get another suffix once the stage
            // moves.
            return lvl > 0 ? missionId + STAGE_TAG + lvl : missionId;
        }

        public static string GetOriginMissionId(this string missionId)
        {
            // Strips only a last "_lv" followed by a whole number, so "daily_lvx" stays as it is.
            // An id that starts with "_lv" is never cut, because index must be above 0.
            int index = missionId.LastIndexOf(STAGE_TAG);
            int lvl;
            return index > 0 && int.TryParse(missionId.Substring(index + STAGE_TAG.Length), out lvl) ? missionId.Substring(0, index) : missionId;
        }

        public static int GetStagedRewardAmount(int amount)
        {
            float[] ratios = TSingleton<CreditRemoteConfMgr>.S.commonParamHandler.ratioDampings;
            // The stage is clamped to the last ratio and the cast truncates. With ratios 1, 0.8,
            // 0.6 and stage 5, an amount of 15 gives 9 and 7 gives 4.
            return (int)(amount * ratios[Mathf.Min(stage, ratios.Length - 1)]);
        }
    }

    public class CreditGameParamValidator
    {
        /// <summary>
        /// The base treats no target as a level report event; a game overrides this to say which
        /// targets are.
        /// </summary>
        public virtual bool IsLevelReportEvt(int target)
        {
            return false;
        }

        // True when the game itself handled the verified mission.
        public virtual bool HandleGameItemMission(CreditHttpPortData.Mission_Submit.SubData data)
        {
            return false;
        }
    }
}
