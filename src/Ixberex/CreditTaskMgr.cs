/*
 * Turns credit-server replies and game triggers into local task state and reward UI. Init
 * registers event handlers, starts the local tasks and routes ad callbacks into the task-trigger
 * event. Mission info replies are cached by id, but they are applied to the sign, daily task,
 * achievement and jackpot data only after two fetch events have arrived, counting both mission
 * info and the coin-damp remote config. Verified submissions are routed by mission id to reward
 * panels and local state. Failed submissions are mapped from the server error code to local
 * bookkeeping and a popup.
 */
using System;
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Ixberex
{
    public class CreditTaskMgr : TSingleton<CreditTaskMgr>
    {
        /// <summary>
        /// Supplied through RegisterValidator; while it is null, game-item and config-task
        /// completions are ignored and the level report never fires.
        /// </summary>
        private CreditGameParamValidator m_Validator;
        public CreditGameParamValidator gameParamValidator
        {
            get
            {
                return m_Validator;
            }
        }
        /// <summary>
        /// Server bonus per sign mission id, filled in UpdateMissionInfo; GetSignServerValue reads
        /// it.
        /// </summary>
        private Dictionary<string, int> m_DictSignValues = new Dictionary<string, int>();
        /// <summary>
        /// Server mission items by id. The first item seen for an id is kept and later fetches
        /// never overwrite it.
        /// </summary>
        private Dictionary<string, CreditHttpPortData.Get_Mission_Info.SubDataItem> m_DictServerMissions = new Dictionary<string, CreditHttpPortData.Get_Mission_Info.SubDataItem>();

        /// <summary>
        /// Arguments of the most recent mission-info event; args[0] is expected to be a
        /// Get_Mission_Info.DataReceive.
        /// </summary>
        private object[] m_ArgsMissionInfo;
        
        /// <summary>
        /// Counts mission-info and coin-damp events alike. It does not tell them apart, so two
        /// mission-info fetches alone also reach the threshold of 2, and every event after that
        /// reapplies the cached info at once.
        /// </summary>
        private int m_FetchCount = 0;

        /// <summary>
        /// The ad callback only raises OnCreditTaskTrigger with CheckAdShow. OnCreditTaskTrigger
        /// acts only on CheckMaxLvlUp, so that trigger changes nothing here.
        /// </summary>
        public void Init()
        {
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionInfoFetched, OnCreditMissionInfoFetched);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditRemoteConfFetched_CoinDamp, OnCreditRemoteConfFetched_CoinDamp);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionVerified, OnCreditMissionVerified);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditRequestTimeout, OnCreditTimeout);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskTrigger, OnCreditTaskTrigger);

            DataClassHandler<CreditLocalData>.data.taskData.StartTasks();
            CustomExtensions.SetAdCommonCallback(() =>
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckAdShow);
            });
        }

        [Obsolete]
        public void CheckAttended()
        {
            if (DataClassHandler<CreditLocalData>.data.taskData.isAttender && DataClassHandler<CreditLocalData>.data.taskData.AttendOverDay())
            {
                // The coin base is the larger of attenderNum and 1440 times a value from
                // RandomHelper.Range(10, 20). For example, with attenderNum 0 and a draw of 12 it
                // is 17280, and the panel gets 518400 and a fraction of about half of 17280.
                int coin = Mathf.Max(DataClassHandler<CreditLocalData>.data.taskData.attenderNum, 1440 * RandomHelper.Range(10, 20));
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditJackpotPopPanel, null, coin * 30, coin * RandomHelper.Range(0.5f, 0.6f));
                DataClassHandler<CreditLocalData>.data.taskData.ResetAttend();
            }
        }

        /// <summary>
        /// The new info is cached before counting, so UpdateMissionInfo always works from the
        /// latest reply.
        /// </summary>
        private void OnCreditMissionInfoFetched(int key, params object[] args)
        {
            m_ArgsMissionInfo = args;
            CacheAllMissionInfo();

            m_FetchCount += 1;
            if (m_FetchCount >= 2)
            {
                UpdateMissionInfo();
            }
        }

        /// <summary>
        /// Adds only ids not yet in the cache; an empty or missing argument list leaves the cache
        /// unchanged.
        /// </summary>
        private void CacheAllMissionInfo()
        {
            if (m_ArgsMissionInfo != null && m_ArgsMissionInfo.Length > 0)
            {
                var originMIsssionInfo = (CreditHttpPortData.Get_Mission_Info.DataReceive)m_ArgsMissionInfo[0];
                for (int i = 0; i < originMIsssionInfo.data.Count; i++)
                {
                    if (!m_DictServerMissions.ContainsKey(originMIsssionInfo.data[i].id))
                    {
                        m_DictServerMissions.Add(originMIsssionInfo.data[i].id, originMIsssionInfo.data[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for ids never received from the server.
        /// </summary>
        public CreditHttpPortData.Get_Mission_Info.SubDataItem GetServerMissionInfo(string key)
        {
            if (m_DictServerMissions.ContainsKey(key))
            {
                return m_DictServerMissions[key];
            }
            return null;
        }

        private void OnCreditRemoteConfFetched_CoinDamp(int key, params object[] args)
        {
            m_FetchCount += 1;
            if (m_FetchCount >= 2)
            {
                UpdateMissionInfo();
            }
        }

        /// <summary>
        /// The popup appears only when the timeout event carries at least one argument.
        /// </summary>
        private void OnCreditTimeout(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, "网络请求超时，请重试");
            }
        }

        /// <summary>
        /// Needs mission info fetched first. args[0] is parsed as a CreditTaskType, and only
        /// CheckMaxLvlUp with a validator that reports level 5 sends the analytics event.
        /// </summary>
        private void OnCreditTaskTrigger(int key, params object[] args)
        {
            if (m_ArgsMissionInfo != null && args.Length > 0 && args[0].ToString().GetStringEnum<CreditTaskType>() == CreditTaskType.CheckMaxLvlUp)
            {
                if (m_Validator != null && m_Validator.IsLevelReportEvt(5))
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("unlock_new_lvl_5");
                }
            }
        }
        
        public void RegisterValidator(CreditGameParamValidator validator)
        {
            m_Validator = validator;
        }

        /// <summary>
        /// -1 marks a sign mission whose server bonus has not been received yet.
        /// </summary>
        public int GetSignServerValue(string key)
        {
            if (!m_DictSignValues.ContainsKey(key))
            {
                return -1;
            }
            return m_DictSignValues[key];
        }

        /// <summary>
        /// A global mission is first tried as a sign mission, recorded only the first time, then as
        /// an achievement that gets the server bonus, then as a jackpot task that gets the server
        /// name. A sign id already recorded therefore falls through to the achievement check. A
        /// daily mission updates every task row whose staged id maps to it, and also a matching
        /// jackpot task. Other limit types are ignored.
        /// </summary>
        private void UpdateMissionInfo()
        {
            if (m_ArgsMissionInfo != null && m_ArgsMissionInfo.Length > 0)
            {
                var originMIsssionInfo = (CreditHttpPortData.Get_Mission_Info.DataReceive)m_ArgsMissionInfo[0];
                for (int i = 0; i < originMIsssionInfo.data.Count; i++)
                {
                    switch (originMIsssionInfo.data[i].limit_type)
                    {
                        case "global":
                            {
                                if (TDCreditSignTable.GetConfByServerId(originMIsssionInfo.data[i].id) != null && !m_DictSignValues.ContainsKey(originMIsssionInfo.data[i].id))
                                {
                                    m_DictSignValues.Add(originMIsssionInfo.data[i].id, (int)originMIsssionInfo.data[i].bonus);
                                }
                                else if (TDCreditAchievementTable.GetAchievementConf(originMIsssionInfo.data[i].id) != null)
                                {
                                    var achieveConf = TDCreditAchievementTable.GetAchievementConf(originMIsssionInfo.data[i].id);
                                    DataClassHandler<CreditLocalData>.data.achievementData.GetAchieveRecorder(achieveConf.id).UpdatePt((int)originMIsssionInfo.data[i].bonus);
                                }
                                else
                                {
                                    var jptaskConf = TDCreditJPTaskTable.GetAchievementConf(originMIsssionInfo.data[i].id);
                                    if (jptaskConf == null)
                                    {
                                        // Ids found in none of the three tables are skipped.
                                        continue;
                                    }
                                    DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[jptaskConf.id].UpdateDes(originMIsssionInfo.data[i].name);
                                }
                            }
                            break;
                        case "daily":
                            {
                                var key = originMIsssionInfo.data[i].id;
                                for (int j = 0; j < TDCreditTaskTable.dataList.Count; j++)
                                {
                                    var dataKey = TDCreditTaskTable.dataList[j].serverId;
                                    if (dataKey.GetStagedMissionId() == key)
                                    {
                                        var taskConf = TDCreditTaskTable.GetTaskConf(dataKey);
                                        if (taskConf != null)
                                        {
                                            DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap()[taskConf.id].UpdatePt((int)originMIsssionInfo.data[i].bonus);
                                        }
                                    }
                                }
                                var jptaskConf = TDCreditJPTaskTable.GetAchievementConf(key);
                                if (jptaskConf != null)
                                {
                                    DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[jptaskConf.id].UpdateDes(originMIsssionInfo.data[i].name);
                                }
                            }
                            break;
                        default:
                            {
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exact ids are matched first and substring rules follow in default. Branches that return
        /// skip the act_chancedaily reset at the end. For example, act_chancedaily misses the exact
        /// cases and the sign_, egg and daily_dropcoin checks, matches act_, raises
        /// OnJackPotActDone, breaks, and then resets the jackpot data.
        /// </summary>
        private void OnCreditMissionVerified(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                var data = (CreditHttpPortData.Mission_Submit.SubData)args[0];
                if (data == null)
                {
                    return;
                }
                switch (data.record.mission_id)
                {
                    case "daily_dropcoin":
                        {
                            // A zero or negative gain shows nothing.
                            if (data.coin_delta <= 0)
                            {
                                return;
                            }
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta, 2, data.record.mission_id, data.record.id);
                        }
                        return;
                    case "daily_popcoin":
                        {
                            TSingleton<FloatMessage>.S.ShowMsg(string.Format("金币+{0}", data.coin_delta));
                        }
                        return;
                    case "egg":
                        if (data.coin_delta > 0)
                        {
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta);
                        }
                        return;
                    case "act_coinsbox":
                        {
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta);
                            return;
                        }
                    default:
                        {
                            // Besides the reward panel, a sign mission marks today as signed
                            // locally, raises OnCreditDoSign and logs analytics.
                            if (data.record.mission_id.Contains("sign_"))
                            {
                                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta, 2, data.record.mission_id, data.record.id);
                                DataClassHandler<CreditLocalData>.data.signData.DoSign();
                                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditDoSign);
                                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("DoSign", data.record.mission_id);
                                break;
                            }
                            else if (data.record.mission_id.Contains("egg") && !data.record.mission_id.Contains("daily"))
                            {
                                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta);
                                return;
                            }
                            else if (data.record.mission_id.Contains("daily_dropcoin"))
                            {
                                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.coin_delta, 2, data.record.mission_id, data.record.id);
                            }
                            else if (data.record.mission_id.Contains("act_"))
                            {
                                TSingleton<EventSystem>.S.Send(CreditEventID.OnJackPotActDone, data.record.mission_id, data.record.id);
                                break;
                            }
                            else
                            {
                                // Any other id is treated as a game-item or configured task
                                // completion.
                                CheckConfTaskCompletion(data);
                                break;
                            }
                        }
                        break;
                }

                if (data.record.mission_id.Equals("act_chancedaily"))
                {
                    DataClassHandler<CreditJackpotData>.data.ResetData();
                }
            }
        }

        /// <summary>
        /// Nothing happens when the validator is null or reports that it handled the mission
        /// itself. Otherwise the origin id is looked up first as a daily task, which is marked
        /// rewarded and offered doubling when canDouble is positive, and then as an achievement.
        /// </summary>
        private void CheckConfTaskCompletion(CreditHttpPortData.Mission_Submit.SubData data)
        {
            if (m_Validator != null && !m_Validator.HandleGameItemMission(data))
            {
                var missionId = data.record.mission_id.GetOriginMissionId();
                var taskConf = TDCreditTaskTable.GetTaskConf(missionId);
                if (taskConf != null)
                {
                    DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap()[taskConf.id].GetReward();
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.record.bonus, taskConf.canDouble > 0 ? 2 : 1, data.record.mission_id, data.record.id);
                }
                else
                {
                    var achieveConf = TDCreditAchievementTable.GetAchievementConf(missionId);
                    if (achieveConf != null)
                    {
                        DataClassHandler<CreditLocalData>.data.achievementData.GetAchieveRecorder(achieveConf.id).GetReward();
                        TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, PropertyType.Coin, data.record.bonus);
                    }
                }
            }
        }

        /// <summary>
        /// Only the bonus-limit, daily-count and global-count codes are handled; any other code is
        /// left to the common error handling.
        /// </summary>
        public void HandleMissionFailed(int code, string missionId)
        {
            switch ((CreditResponseDataCode)code)
            {
                case CreditResponseDataCode.CODE_MISSION_BONUS_MAX:
                    {
                        TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, "超出限额");
                    }
                    break;
                case CreditResponseDataCode.CODE_MISSION_DAILY_COUNT:
                    {
                        HandleDailyMissionFailed(missionId);
                        break;
                    }
                case CreditResponseDataCode.CODE_MISSION_GLOBAL_COUNT:
                    {
                        HandleGlobalMissionFailed(missionId);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The server says the sign was already used, so the local sign state is still updated and
        /// announced to keep it in step before the popup.
        /// </summary>
        private void HandleGlobalMissionFailed(string missionId)
        {
            if (missionId.Contains("sign_"))
            {
                DataClassHandler<CreditLocalData>.data.signData.DoSign();
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditDoSign);
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, "今天已经签过到啦,请勿重复签到");
            }
            else
            {
                var achieveConf = TDCreditAchievementTable.GetAchievementConf(missionId);
                if (achieveConf != null)
                {
                    DataClassHandler<CreditLocalData>.data.achievementData.GetAchieveRecorder(achieveConf.id).GetReward();
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, "这个任务奖励已经领取过啦");
                }
            }
        }

        /// <summary>
        /// Uses the same id classification as OnCreditMissionVerified. act_chancedaily shows no
        /// popup. act_chancevideo sets the ad task's current to 10 and marks the jackpot data
        /// dirty. A configured daily task is marked rewarded so it is not offered again.
        /// </summary>
        private void HandleDailyMissionFailed(string missionId)
        {
            var willShowFailed = false;
            if (missionId == "daily_dropcoin"
                || missionId == "daily_popcoin"
                || missionId == "egg")
            {
                willShowFailed = true;
            }
            else if (missionId.Contains("egg") && !missionId.Contains("daily"))
            {
                willShowFailed = true;
            }
            else if (missionId.Contains("daily_dropcoin"))
            {
                willShowFailed = true;
            }
            else if (missionId.Contains("act_"))
            {
                if (!missionId.Equals("act_chancedaily"))
                {
                    willShowFailed = true;
                }
                if (missionId.Equals("act_chancevideo"))
                {
                    DataClassHandler<CreditJackpotData>.data.m_ADTask.current = 10;
                    DataClassHandler<CreditJackpotData>.data.SetDataDirty();
                }
            }
            else
            {
                var taskConf = TDCreditTaskTable.GetTaskConf(missionId.GetOriginMissionId());
                if (taskConf != null)
                {
                    DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap()[taskConf.id].GetReward();
                    willShowFailed = true;
                }
            }
            if (willShowFailed)
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, "当前奖励超出每日领取次数上限");
            }
        }


    }
}
