/*
 * Keeps the jackpot state that is saved through the IDataClass machinery: chip totals, the daily
 * video supply, the day of the last opened round and per-task progress. Progress is saved in
 * m_Tasks and joined lazily with the table rows into m_TaskMap, so members of CreditJPTaskData
 * that read MConf work only after GetCreditJPTaskDatas has run. Claims go out through
 * CreditServerMgr.MissionSubmit; GetReward applies the result, and Changed marks the save dirty
 * and broadcasts OnActValueChanged. CreditJPPrizeData spends chips on a prize, and
 * CreditJPTaskHandler times the cool-down after each video claim.
 */
using System;
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// The jackpot activity: its tasks (TDCreditJPTaskTable) give phone and coin chips, ten chips
    /// claim a prize (TDCreditPrizeTable). A round is a server day, opened by act_chancedaily.
    /// </summary>
    public class CreditJackpotData : IDataClass
    {
        private const string ROUND_MISSION = "act_chancedaily";
        /// <summary>
        /// One recorder shared by every instance; the constructor hands it to the base, so
        /// SetDataDirty marks this data for saving.
        /// </summary>
        private static DataDirtyRecorder s_Recorder = new DataDirtyRecorder();

        public int m_TotalPhoneChip;
        public int m_TotalCoinsChip;
        /// <summary>
        /// The claim cap until SetDailySupply replaces it; hasChance compares each task's current
        /// against it.
        /// </summary>
        public int m_DailySupply = 8;
        /// <summary>
        /// The yyyyMMdd server day on which CheckNewRound last submitted. It is null before the
        /// first round, so the first check always counts as a new day.
        /// </summary>
        public string m_RoundDay;
        public List<CreditJPTaskData> m_Tasks = new List<CreditJPTaskData>();
        /// <summary>
        /// Private, so it is not saved; it is rebuilt on first use after each load.
        /// </summary>
        private Dictionary<int, CreditJPTaskData> m_TaskMap;
        private Dictionary<int, CreditJPPrizeData> m_PrizeMap;

        public CreditJackpotData()
        {
            SetDirtyRecorder(s_Recorder);
        }

        // The video task, limited to m_DailySupply claims a day. Internal, as LitJson saves public properties.
        internal CreditJPTaskData m_ADTask
        {
            get
            {
                // Returns the first limitType 1 task the map yields, or null when the table has
                // none, so callers must check for null.
                foreach (CreditJPTaskData task in GetCreditJPTaskDatas().Values)
                {
                    if (task.MConf.limitType == 1)
                    {
                        return task;
                    }
                }
                return null;
            }
        }

        private static string serverDay
        {
            // Reads the server's Unix seconds but formats them in the device's local time zone,
            // giving a yyyyMMdd string that compares directly with m_RoundDay.
            get { return DateTimeOffset.FromUnixTimeSeconds(Helper.String2Int64(TSingleton<CreditServerMgr>.S.ServerTimestamp)).LocalDateTime.ToString("yyyyMMdd"); }
        }

        /// <summary>
        /// Joins saved progress with TDCreditJPTaskTable rows, once. A row with no saved entry gets
        /// a new one appended to m_Tasks, so it is saved from then on. Saved entries whose id has
        /// left the table stay in m_Tasks but are not mapped. A repeated id in the table makes Add
        /// throw.
        /// </summary>
        public Dictionary<int, CreditJPTaskData> GetCreditJPTaskDatas()
        {
            if (m_TaskMap == null)
            {
                m_TaskMap = new Dictionary<int, CreditJPTaskData>();
                foreach (TDCreditJPTask conf in TDCreditJPTaskTable.dataList)
                {
                    CreditJPTaskData task = m_Tasks.Find(p => p.m_Taskid == conf.id);
                    if (task == null)
                    {
                        task = new CreditJPTaskData();
                        task.m_Taskid = conf.id;
                        m_Tasks.Add(task);
                    }
                    // MConf is not saved, so it has to be attached again after every load; this is
                    // the only place that does it.
                    task.MConf = conf;
                    m_TaskMap.Add(conf.id, task);
                }
            }
            return m_TaskMap;
        }

        public Dictionary<int, CreditJPPrizeData> GetCreditJPPrizeDatas()
        {
            if (m_PrizeMap == null)
            {
                m_PrizeMap = new Dictionary<int, CreditJPPrizeData>();
                // Prize entries carry no saved state and are rebuilt from TDCreditPrizeTable each
                // session; a repeated id would throw on Add.
                TDCreditPrizeTable.dataList.ForEach(p => m_PrizeMap.Add(p.id, new CreditJPPrizeData(p)));
            }
            return m_PrizeMap;
        }

        // One request a day: a refused one (the round already opened) is not repeated.
        public void CheckNewRound()
        {
            // Without a user id nothing happens, and a later call tries again. The day is recorded
            // before the submit, so the check fires at most once per server day.
            if (m_RoundDay != serverDay && !string.IsNullOrEmpty(CreditLocalData.data.userId))
            {
                m_RoundDay = serverDay;
                SetDataDirty();
                TSingleton<CreditServerMgr>.S.MissionSubmit(ROUND_MISSION);
            }
        }

        /// <summary>
        /// Clears the count, claimed flag and cool-down of every task whose limitType is not 0.
        /// Tasks with limitType 0 keep their progress, which UpdateInviteData sets from the server.
        /// </summary>
        public void ResetData()
        {
            foreach (CreditJPTaskData task in GetCreditJPTaskDatas().Values)
            {
                if (task.MConf.limitType != 0)
                {
                    task.current = 0;
                    task.rewarded = false;
                    task.m_CdEnd = 0;
                }
            }
            Changed();
        }

        public void SetDailySupply(int supply)
        {
            m_DailySupply = supply;
            SetDataDirty();
        }

        public void UpdateInviteData(CreditHttpPortData.Get_Invitation_Record.DataReceive data)
        {
            foreach (CreditJPTaskData task in GetCreditJPTaskDatas().Values)
            {
                if (task.MConf.limitType == 0)
                {
                    // Every limitType 0 task takes the same invite total; for example, a total of
                    // 3 sets current to 3 on each, and each then compares it with its own target.
                    task.current = data.data.total;
                }
            }
            Changed();
        }

        /// <summary>
        /// The common path after any chip or progress edit: marks the data dirty and notifies
        /// listeners through OnActValueChanged.
        /// </summary>
        internal void Changed()
        {
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }
    }

    // Saved with its public fields; the members read from the table row are internal.
    public class CreditJPTaskData
    {
        public int m_Taskid;
        /// <summary>
        /// Null until GetCreditJPTaskDatas attaches the row; every member that reads it throws
        /// before then.
        /// </summary>
        internal TDCreditJPTask MConf;
        public string m_Des;
        public int current;
        public bool rewarded;
        /// <summary>
        /// The time on CreditJPTaskHandler.now's scale at which the next video claim opens; 0, as
        /// set by ResetData, means no cool-down.
        /// </summary>
        public long m_CdEnd;
        private CreditJPTaskHandler m_Handler;

        internal string portId
        {
            get { return MConf.serverId; }
        }

        internal string m_title
        {
            get { return MConf.title; }
        }

        internal bool completed
        {
            // A video task (limitType 1) never counts as completed. Other tasks are completed once
            // current reaches target; for example, target 3 with current 3 gives true.
            get { return MConf.limitType != 1 && current >= MConf.target; }
        }

        internal bool hasChance
        {
            // With the default supply of 8, a current of 7 still allows a claim and 8 does not.
            get { return current < DataClassHandler<CreditJackpotData>.data.m_DailySupply; }
        }

        internal CreditJPTaskHandler handler
        {
            get
            {
                if (m_Handler == null)
                {
                    m_Handler = new CreditJPTaskHandler(this);
                }
                return m_Handler;
            }
        }

        public void UpdateDes(string des)
        {
            m_Des = des;
        }

        public void RequestReward()
        {
            // Only submits the claim; nothing is counted until GetReward runs.
            TSingleton<CreditServerMgr>.S.MissionSubmit(portId);
        }

        // The server verified the claim: count it and add the chips.
        public void GetReward()
        {
            CreditJackpotData data = DataClassHandler<CreditJackpotData>.data;
            // A video claim counts up and starts the cool-down at now plus the remote adCD. Other
            // tasks are one-off and just set rewarded.
            if (MConf.limitType == 1)
            {
                current += 1;
                m_CdEnd = CreditJPTaskHandler.now + TSingleton<CreditRemoteConfMgr>.S.adCDHandler.adCD;
            }
            else
            {
                rewarded = true;
            }
            // Any reward other than "phone" goes to the coin chips; a row with reward "phone" and
            // num 2 adds 2 phone chips.
            if (MConf.reward == "phone")
            {
                data.m_TotalPhoneChip += MConf.num;
            }
            else
            {
                data.m_TotalCoinsChip += MConf.num;
            }
            data.Changed();
        }
    }

    // The cool-down between two video claims.
    public class CreditJPTaskHandler
    {
        private CreditJPTaskData m_Data;

        public CreditJPTaskHandler(CreditJPTaskData data)
        {
            m_Data = data;
        }

        internal static long now
        {
            get { return Helper.String2Int64(CustomExtensions.GetTimeStampUniSec()); }
        }

        /// <summary>
        /// True once the stored end time is reached, and always true when m_CdEnd is 0.
        /// </summary>
        public bool m_CanContiune
        {
            get { return m_Data.m_CdEnd <= now; }
        }

        public string GetRemainTimeStr()
        {
            // The remaining time, cast to int for FormatTime; it is zero or negative once the
            // cool-down has passed.
            return DateFormatHelper.FormatTime((int)(m_Data.m_CdEnd - now), false);
        }
    }

    public class CreditJPPrizeData
    {
        private const int CHIPS_NEED = 10;
        private TDCreditPrize m_Conf;

        public CreditJPPrizeData(TDCreditPrize conf)
        {
            m_Conf = conf;
        }

        public string portId
        {
            get { return m_Conf.serverId; }
        }

        // The phone's chips are taken by the caller; the coin box takes its own.
        public bool RequestAward(int chips)
        {
            // Below ten chips nothing is sent and the caller gets false; for example, 9 returns
            // false and 10 submits.
            if (chips < CHIPS_NEED)
            {
                return false;
            }
            TSingleton<CreditServerMgr>.S.MissionSubmit(portId);
            // Only prizes other than id 1 deduct CHIPS_NEED coin chips, whatever chips value the
            // caller passed.
            if (m_Conf.id != 1)
            {
                DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip -= CHIPS_NEED;
            }
            // Runs for both kinds of prize, so listeners refresh even when nothing was deducted
            // here.
            DataClassHandler<CreditJackpotData>.data.Changed();
            return true;
        }

        // A phone is sent to the address the player gives.
        public void GetReward()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditPrizeAddressPanel);
        }
    }
}
