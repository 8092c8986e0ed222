/*
 * Holds the player's credit save through the IDataClass machinery. CreditLocalData owns the server
 * identity, the point balance kept as a string, and nested sections for tasks, sign-in, egg draws,
 * withdraw options, achievements and the wheel. Sections reach the one loaded instance through
 * CreditLocalData.data and mark it dirty there, because only the root has a dirty recorder.
 * Day-based state compares yyyyMMdd strings of the device's local date, and CheckDay clears the
 * daily counters the first time a new day is seen. Task and achievement recorders pair saved
 * progress with table rows by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public class CreditDataClass : IDataClass
    {
        // Declared in a base class: the saved JSON holds the static members a class declares itself.
        public static CreditLocalData data
        {
            get { return DataClassHandler<CreditLocalData>.data; }
        }
    }

    /// <summary>
    /// The credit save data: the server user, its points, and the daily counters of tasks, sign-in,
    /// egg draws and dropped coins (reset on the first use of a new day).
    /// </summary>
    public class CreditLocalData : CreditDataClass
    {
        /// <summary>
        /// Shared by all instances and passed to the base in the constructor, so SetDataDirty calls
        /// reach the saver.
        /// </summary>
        private static DataDirtyRecorder s_Recorder = new DataDirtyRecorder();

        public string userId;
        public string nickname;
        public string wxnickname;
        public string headImgurl;
        /// <summary>
        /// The point balance as text; GetPts parses it and SetPtCount writes it.
        /// </summary>
        public string strPt = "0";
        /// <summary>
        /// The local day the daily counters belong to. It is null on a fresh save, so the first
        /// CheckDay always resets.
        /// </summary>
        public string day;
        public int dropBonusCount;
        public CreditTaskData taskData = new CreditTaskData();
        public CreditSignData signData = new CreditSignData();
        public CreditDrawData drawData = new CreditDrawData();
        public CreditWithdrawData withdrawData = new CreditWithdrawData();
        public CreditAchievementData achievementData = new CreditAchievementData();
        public CreditWheelData wheelData = new CreditWheelData();

        public CreditLocalData()
        {
            SetDirtyRecorder(s_Recorder);
        }

        internal static string today
        {
            // Uses the device's local date, unlike the jackpot's server day, so changing the
            // device clock moves it.
            get { return DateTime.Now.ToString("yyyyMMdd"); }
        }

        /// <summary>
        /// Returns at once if the stored day is already today. Otherwise it clears dropBonusCount,
        /// the egg draw count and every saved daily recorder, then marks the data dirty. Sign-in,
        /// attendance and achievements are left untouched.
        /// </summary>
        internal void CheckDay()
        {
            if (day == today)
            {
                return;
            }
            day = today;
            dropBonusCount = 0;
            drawData.drawCount = 0;
            // Resets through the saved list rather than the map, so it works before GetDailyMap
            // has built the map; both hold the same recorder objects.
            taskData.dailies.ForEach(p => p.Reset());
            SetDataDirty();
        }

        public int GetPts()
        {
            // Reads the balance back as an int through Helper.String2Int.
            return Helper.String2Int(strPt);
        }

        /// <summary>
        /// The one place the balance changes: it stores the value, marks the data dirty and raises
        /// OnCreditPtUpdate so displays refresh.
        /// </summary>
        public void SetPtCount(long count)
        {
            strPt = count.ToString();
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);
        }

        /// <summary>
        /// Copies the identity fields from a server UserData and sets the balance through
        /// SetPtCount, so this update also raises OnCreditPtUpdate.
        /// </summary>
        public void UpdateNetData(CreditHttpPortData.UserData user)
        {
            userId = user.id;
            nickname = user.nickname;
            wxnickname = user.wxnickname;
            headImgurl = user.headimgurl;
            SetPtCount(user.coin);
        }

        public void DoDropBonus()
        {
            // Runs CheckDay first, so the first drop of a new day counts from zero: a count of 5
            // left from yesterday becomes 0, then 1.
            CheckDay();
            dropBonusCount += 1;
            SetDataDirty();
        }
    }

    public class CreditTaskData
    {
        public List<CreditTaskRecorder> dailies = new List<CreditTaskRecorder>();
        public bool isAttender;
        public int attenderNum;
        public string attendDay;
        private Dictionary<int, CreditTaskRecorder> m_DailyMap;

        /// <summary>
        /// Runs CheckDay before every read, so callers see today's progress. It builds the map once
        /// from TDCreditTaskTable, joining saved recorders by id and flagging them as daily.
        /// </summary>
        public Dictionary<int, CreditTaskRecorder> GetDailyMap()
        {
            CreditLocalData.data.CheckDay();
            if (m_DailyMap == null)
            {
                m_DailyMap = new Dictionary<int, CreditTaskRecorder>();
                TDCreditTaskTable.dataList.ForEach(p => m_DailyMap.Add(p.id, CreditTaskRecorder.Get(dailies, p, true)));
            }
            return m_DailyMap;
        }

        public void StartTasks()
        {
            // Copies the daily recorders into a new list so the achievements can be added without
            // changing either map.
            List<CreditTaskRecorder> recorders = new List<CreditTaskRecorder>(GetDailyMap().Values);
            recorders.AddRange(CreditLocalData.data.achievementData.GetAchieveMap().Values);
            foreach (CreditTaskRecorder recorder in recorders)
            {
                // CheckPlayTime tasks get their own handler subclass; every other type uses the
                // base CreditTaskHandler.
                CreditTaskHandler handler = recorder.GetTaskType() == CreditTaskType.CheckPlayTime ? new CreditTaskHandler_CheckPlayTime() : new CreditTaskHandler();
                handler.RegisterHandler(recorder);
            }
        }

        /// <summary>
        /// True whenever attendDay is not today's local date, including when it was never set.
        /// </summary>
        public bool AttendOverDay()
        {
            return attendDay != CreditLocalData.today;
        }

        /// <summary>
        /// Clears attendance and stamps today, so AttendOverDay stays false until the date changes.
        /// </summary>
        public void ResetAttend()
        {
            isAttender = false;
            attenderNum = 0;
            attendDay = CreditLocalData.today;
            CreditLocalData.data.SetDataDirty();
        }
    }

    /// <summary>
    /// Progress of a daily task or an achievement. Members read from the table row are internal:
    /// LitJson saves the public ones.
    /// </summary>
    public class CreditTaskRecorder
    {
        public int id;
        public int current;
        public int pt;
        public bool completed;
        public bool rewarded;
        private TDCreditTask m_Conf;
        private bool m_Daily;

        /// <summary>
        /// Finds the saved recorder with conf.id, or appends a new one so it is saved from then on.
        /// It then attaches the row and the daily flag, which are private and must be set again
        /// after each load.
        /// </summary>
        internal static CreditTaskRecorder Get(List<CreditTaskRecorder> recorders, TDCreditTask conf, bool daily)
        {
            CreditTaskRecorder recorder = recorders.Find(p => p.id == conf.id);
            if (recorder == null)
            {
                recorder = new CreditTaskRecorder();
                recorder.id = conf.id;
                recorders.Add(recorder);
            }
            recorder.m_Conf = conf;
            recorder.m_Daily = daily;
            return recorder;
        }

        internal string title
        {
            get { return m_Conf.title; }
        }

        internal int target
        {
            get { return m_Conf.target; }
        }

        // The mission to submit: a daily task's id carries the coin-damping stage.
        internal string serverId
        {
            get { return m_Daily ? m_Conf.serverId.GetStagedMissionId() : m_Conf.serverId; }
        }

        public CreditTaskType GetTaskType()
        {
            return m_Conf.type.GetStringEnum<CreditTaskType>();
        }

        public string GetTaskTypeParam()
        {
            return m_Conf.param;
        }

        /// <summary>
        /// Does nothing once completed. Otherwise it adds num and clamps to target; for example,
        /// target 5, current 4 and num 3 gives 5 and completes the task. The red-point event fires
        /// only on the call that completes it.
        /// </summary>
        public void AddCurrent(int num)
        {
            if (completed)
            {
                return;
            }
            current = Mathf.Min(current + num, m_Conf.target);
            completed = current >= m_Conf.target;
            CreditLocalData.data.SetDataDirty();
            if (completed)
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, true);
            }
        }

        public void GetReward()
        {
            // Also sets completed, so a claim taken from server records marks the task done even
            // when local progress never reached target.
            completed = true;
            rewarded = true;
            CreditLocalData.data.SetDataDirty();
        }

        public void UpdatePt(int bonus)
        {
            pt = bonus;
        }

        /// <summary>
        /// Clears progress only; id and pt are kept.
        /// </summary>
        internal void Reset()
        {
            current = 0;
            completed = false;
            rewarded = false;
        }
    }

    public class CreditAchievementData
    {
        public List<CreditTaskRecorder> achievements = new List<CreditTaskRecorder>();
        private Dictionary<int, CreditTaskRecorder> m_AchieveMap;

        /// <summary>
        /// Built once from TDCreditAchievementTable like the daily map, but with daily set to false
        /// and no CheckDay call.
        /// </summary>
        public Dictionary<int, CreditTaskRecorder> GetAchieveMap()
        {
            if (m_AchieveMap == null)
            {
                m_AchieveMap = new Dictionary<int, CreditTaskRecorder>();
                TDCreditAchievementTable.dataList.ForEach(p => m_AchieveMap.Add(p.id, CreditTaskRecorder.Get(achievements, p, false)));
            }
            return m_AchieveMap;
        }

        public CreditTaskRecorder GetAchieveRecorder(int id)
        {
            // Indexes the map directly, so an id missing from the table throws
            // KeyNotFoundException.
            return GetAchieveMap()[id];
        }

        // The server's records of global missions: an achievement found there has been claimed.
        public void UpdateNetData(List<CreditHttpPortData.Record> records)
        {
            foreach (CreditHttpPortData.Record record in records)
            {
                // Records of missions that are not achievements give null here and are skipped.
                TDCreditTask conf = TDCreditAchievementTable.GetAchievementConf(record.mission_id);
                if (conf != null)
                {
                    GetAchieveRecorder(conf.id).GetReward();
                }
            }
        }
    }

    public class CreditSignData
    {
        public int signId;
        public string signDay;

        public bool isGetDaily()
        {
            return signDay == CreditLocalData.today;
        }

        // Counts today's sign-in once, also when the server reports it was already taken.
        public void DoSign()
        {
            // signId goes up by one per new day; for example, 3 becomes 4 on the first call today,
            // and later calls today change nothing.
            if (isGetDaily())
            {
                return;
            }
            signId += 1;
            signDay = CreditLocalData.today;
            CreditLocalData.data.SetDataDirty();
        }
    }

    public class CreditDrawData
    {
        public int drawCount;

        // Internal, as LitJson would save a public property.
        internal int dailyCount
        {
            get
            {
                CreditLocalData.data.CheckDay();
                // The draws left today: the DAILY_DRAW_LIMIT constant minus drawCount. For
                // example, a limit of 5 after 2 draws gives 3. CheckDay runs first, so a new day
                // starts at the full limit.
                return TDCreditConstTable.GetKeyInt("DAILY_DRAW_LIMIT") - drawCount;
            }
        }
    }

    public class CreditWithdrawData
    {
        // Points per yuan.
        public int todayRatio = 10000;
        /// <summary>
        /// Replaced as a whole by UpdateNetData and saved with the local data.
        /// </summary>
        public List<CreditHttpPortData.Get_Withdraw_Info.MissionItem> missions = new List<CreditHttpPortData.Get_Withdraw_Info.MissionItem>();

        public void UpdateNetData(int rate, List<CreditHttpPortData.Get_Withdraw_Info.MissionItem> missions)
        {
            // Replaces both values from the server, marks the data dirty and raises
            // OnCreditPtUpdate, the same event a balance change sends.
            todayRatio = rate;
            this.missions = missions;
            CreditLocalData.data.SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);
        }
    }

    public class CreditWheelData
    {
        public int chance;
    }
}
