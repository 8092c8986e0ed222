/*
 * Tests the local handling of credit tasks. Some tests swap in small inline task tables, start the
 * daily tasks, send OnCreditTaskTrigger through EventSystem and read back the saved daily records.
 * Others hand CreditTaskMgr.HandleMissionFailed a server code and a task id, then check the
 * records, the events and the pop-up text. Pop is public so that CreditServerMgrTests can read
 * pop-up messages the same way.
 */
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Game")]
    public class CreditTaskTests
    {
        public CreditTaskTests()
        {
            RuleEnv.Start();
            TMonoSingleton<CreditMgr>.S.RegisterPanels();
        }

        // The message of the open common pop-up, null when none is open.
        public static string Pop()
        {
            // Takes the first pop-up under the panel root and the first Text inside it, and leaves
            // the pop-up open.
            CreditCommonPopPanel p = TMonoSingleton<UIMgr>.S.uiRoot.panelRoot.GetComponentInChildren<CreditCommonPopPanel>();
            return p == null ? null : p.GetComponentInChildren<Text>().text;
        }

        /// <summary>
        /// Looks up the saved daily record by its table id, not by its position.
        /// </summary>
        static CreditTaskRecorder Daily(int id) { return DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap()[id]; }

        // A trigger counts for a task of its type (and param, when both have one), by its amount or 1,
        // up to the target.
        [Fact]
        public void HandlerCountsMatchingTriggersUpToTarget()
        {
            // Task 1 counts ad shows up to 3 and has no param. Task 2 counts level-ups only with
            // param 5, up to 2. The achievement table is parsed empty.
            TDCreditTaskTable.Parse(RuleEnv.Table("id,serverId,type,param,target,canDouble,title", "1,daily_ad3,CheckAdShow,,3,1,a", "2,daily_lvl,CheckMaxLvlUp,5,2,0,b"));
            TDCreditAchievementTable.Parse(RuleEnv.Table("id"));
            var got = RuleEnv.Listen((int)CreditEventID.OnCreditTaskChecked, (int)CreditEventID.OnCreditTaskRedPoint);
            DataClassHandler<CreditLocalData>.data.taskData.StartTasks();
            EventSystem ev = TSingleton<EventSystem>.S;
            // The type may be sent as the enum value or as its name. A trigger with no amount
            // counts 1.
            ev.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckAdShow);
            // Param "4" does not match task 2's 5, so nothing counts for it.
            ev.Send(CreditEventID.OnCreditTaskTrigger, "CheckMaxLvlUp", 1, "4");
            Assert.Equal(new[] { 1, 0 }, new[] { Daily(1).current, Daily(2).current });
            ev.Send(CreditEventID.OnCreditTaskTrigger, "CheckMaxLvlUp", 1, "5");
            // An amount of 5 on top of the 1 already counted stops at the target 3 and completes
            // task 1. Task 2, at 1 of 2, stays open.
            ev.Send(CreditEventID.OnCreditTaskTrigger, "CheckAdShow", 5);
            Assert.Equal(new[] { 3, 1 }, new[] { Daily(1).current, Daily(2).current });
            Assert.True(Daily(1).completed);
            Assert.False(Daily(2).completed);
            Assert.Equal(new[] { 300009, 300009, 300010, 300009 }, got);
        }

        // A play-time task counts one per minute played, and no other task's trigger.
        [Fact]
        public void PlayTimeTaskCountsMinutes()
        {
            // This table has no param column. Play-time task 1 targets 5, and ad task 2 shows that
            // an ad trigger leaves play time alone.
            TDCreditTaskTable.Parse(RuleEnv.Table("id,serverId,type,target,canDouble,title", "1,daily_play,CheckPlayTime,5,0,a", "2,daily_ad3,CheckAdShow,3,1,b"));
            DataClassHandler<CreditLocalData>.data.taskData.StartTasks();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckAdShow);
            Assert.Equal(new[] { 0, 1 }, new[] { Daily(1).current, Daily(2).current });
            // 61 one-second steps pass the first full minute, so play time counts 1 while the ad
            // task stays at 1.
            for (int i = 0; i < 61; i++) EngineLoop.Step(1f);
            Assert.Equal(new[] { 1, 1 }, new[] { Daily(1).current, Daily(2).current });
        }

        [Fact]
        public void DailyLimitMarksTaskRewardedAndTellsPlayer()
        {
            // No table is parsed here. The tables in use map daily_ad6_lv2 to daily record 2, and
            // only that record is marked rewarded.
            TSingleton<CreditTaskMgr>.S.HandleMissionFailed((int)CreditResponseDataCode.CODE_MISSION_DAILY_COUNT, "daily_ad6_lv2");
            Assert.True(Daily(2).rewarded);
            Assert.False(Daily(1).rewarded);
            Assert.Equal("当前奖励超出每日领取次数上限", Pop());
        }

        [Fact]
        public void GlobalLimitOnSignCountsTodaysSign()
        {
            var got = RuleEnv.Listen((int)CreditEventID.OnCreditDoSign);
            // A global-count refusal on a sign mission records today's sign locally: signId
            // becomes 1, one OnCreditDoSign event is raised and the already-signed pop-up opens.
            TSingleton<CreditTaskMgr>.S.HandleMissionFailed((int)CreditResponseDataCode.CODE_MISSION_GLOBAL_COUNT, "sign_3");
            Assert.True(DataClassHandler<CreditLocalData>.data.signData.isGetDaily());
            Assert.Equal(1, DataClassHandler<CreditLocalData>.data.signData.signId);
            Assert.Single(got);
            Assert.Equal("今天已经签过到啦,请勿重复签到", Pop());
        }

        [Fact]
        public void BonusMaxTellsPlayerAndOtherCodesDoNothing()
        {
            // Code 2004 gets no handling here: no pop-up opens and daily 1 stays unrewarded. The
            // bonus-max code opens the over-limit pop-up.
            TSingleton<CreditTaskMgr>.S.HandleMissionFailed(2004, "daily_ad3");
            Assert.Null(Pop());
            Assert.False(Daily(1).rewarded);
            TSingleton<CreditTaskMgr>.S.HandleMissionFailed((int)CreditResponseDataCode.CODE_MISSION_BONUS_MAX, "daily_ad3");
            Assert.Equal("超出限额", Pop());
        }
    }
}
