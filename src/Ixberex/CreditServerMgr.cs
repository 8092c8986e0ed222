/*
 * Acts as the single client for the credit backend: it wraps a CreditHttpHandler, sends user,
 * mission, withdraw, invitation and key-value requests, and applies successful replies to the
 * shared CreditLocalData. Init must run first, because it creates the handler that every request
 * method dereferences. Most request methods first read the stored user id from CreditLocalData and
 * quietly return when it is empty. Each reply with a code is checked by IsResponeseCodeOk, where 0
 * means success. On success the handlers write coin counts or user data into the local data and
 * broadcast CreditEventID events, which CreditTaskMgr and the UI consume.
 */
using System;
using Ixberex;
using UnityEngine;
using SydaTia.Game;

namespace Ixberex
{
    public class CreditServerMgr : TSingleton<CreditServerMgr>
    {
        /// <summary>
        /// Device id captured in Init; empty until Init runs.
        /// </summary>
        private string m_UUID = "";
        /// <summary>
        /// Local Unix-seconds stamp from Init, replaced by the server's string once GetServerTime
        /// succeeds.
        /// </summary>
        private string m_ServerTimestamp;
        public string uuId
        {
            get
            {
                return m_UUID;
            }
        }
        public string ServerTimestamp
        {
            get
            {
                return m_ServerTimestamp;
            }
        }

        /// <summary>
        /// Also creates m_HttpHandler, so calling any request method before Init dereferences a
        /// null handler.
        /// </summary>
        public void Init()
        {
            m_UUID = Ixberex.DeviceID.Get();
            m_ServerTimestamp = CustomExtensions.GetTimeStampUniSec();
            Log.i(">>>>>>" + m_UUID);
            m_HttpHandler = new CreditHttpHandler();
        }

        /// <summary>
        /// Only code 0 counts as success; every other code is first passed to HandleCommonError, so
        /// callers get logging and any outdated-client popup for free and only need their own
        /// failure branch for extra handling.
        /// </summary>
        private bool IsResponeseCodeOk(int code, string msg)
        {
            if (code == 0)
            {
                return true;
            }
            HandleCommonError(code, msg);
            return false;
        }

        /// <summary>
        /// The server message arrives URL-escaped, so it is unescaped before logging and display.
        /// Only the outdated-client code opens a popup; every other code is only logged here.
        /// </summary>
        private void HandleCommonError(int code, string msg)
        {
            Debug.LogError(code + " - " + @Uri.UnescapeDataString(msg));
            switch ((CreditResponseDataCode)code)
            {
                case CreditResponseDataCode.CODE_CLIENT_OUTDATED:
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, string.Format("{0}", @Uri.UnescapeDataString(msg)));
                    break;

                default:
                    break;
            }
        }
        #region OPEN_ID
        /// <summary>
        /// Chooses the login path from local state: with no stored user id it registers, using
        /// WeChat when a non-empty code is given and a guest account otherwise; with a stored id it
        /// just refreshes that user. For example, a first launch with an empty code ends in
        /// RegisterGuest.
        /// </summary>
        public void InitUserInfo(string wechatCode)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                if (!string.IsNullOrEmpty(wechatCode))
                {
                    RegisterWechat(CreditHttpConfig.wxAppid, wechatCode);
                }
                else
                {
                    RegisterGuest();
                }
            }
            else
            {
                GetUserInfo();
            }
        }

        /// <summary>
        /// Counts the current user's completions of one mission over the last days (default 1);
        /// HandleCompletionCountQuery broadcasts only the total.
        /// </summary>
        public void QueryCompletionRecordCount(string missionId = null, int days = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, HandleCompletionCountQuery, missionId, days);
        }

        /// <summary>
        /// Passes no mission id and 0 days so the query is paged by size and index alone; the
        /// records are written into achievementData.
        /// </summary>
        public void QueryGlobalMissionCompletion(int size = 30, int index = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, HandleGlobalMissionQuery, null, 0, size, index);
        }

        private CreditHttpHandler m_HttpHandler;

        /// <summary>
        /// On success the health-check string becomes the server timestamp before the optional
        /// callback runs. The failure callback goes straight to the handler and leaves the
        /// timestamp unchanged.
        /// </summary>
        public void GetServerTime(Action _callback = null, Action _callbackfail = null)
        {
            m_HttpHandler.HealthCheck((str) =>
            {
                m_ServerTimestamp = str;
                if (_callback != null)
                {
                    _callback();
                }
            }, _callbackfail);
        }
        public void RegisterGuest()
        {
            m_HttpHandler.RegisterGuest(HandleUserData);
        }

        /// <summary>
        /// Success is handled the same way as HandleUserData. Any failure, meaning a non-zero code
        /// or a null data block, shows a toast and falls back to guest registration so the player
        /// still ends up with a user id.
        /// </summary>
        public void RegisterWechat(string appId, string code)
        {
            m_HttpHandler.RegisterGuest(appId, code, "wechat", (data) =>
            {
                if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.UpdateNetData(data.data);
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditUserInfoFetched);
                    if (!string.IsNullOrEmpty(data.data.id))
                    {
                        TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("user", data.data.id);
                    }
                }
                else
                {
                    TSingleton<FloatMessage>.S.ShowMsg("微信绑定失败");
                    RegisterGuest();
                }
            });
        }
        /// <summary>
        /// Needs an existing user id. The reply goes through HandleUserData, so on success it
        /// replaces the locally stored user data.
        /// </summary>
        public void BindUserWechat(string appId, string code)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.BindSocial(appId, DataClassHandler<CreditLocalData>.data.userId, code, "wechat", HandleUserData);
        }
        public void GetUserInfo()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.GetUserInfo(DataClassHandler<CreditLocalData>.data.userId, HandleUserData);
        }

        /// <summary>
        /// Unlike most requests this needs no user id. needSNS is sent as 1 or 0, and the caller's
        /// handler gets the raw reply with no code check.
        /// </summary>
        public void RequestUserRanking(int count, Action<CreditHttpPortData.User_Ranking.DataReceive> handler, bool needSNS = false, string condition = "coin")
        {
            m_HttpHandler.RequstUserRanking(count, handler, needSNS ? 1 : 0, condition);
        }
        
        /// <summary>
        /// Shared success path for register, bind and info replies: it copies the server user into
        /// CreditLocalData, announces OnCreditUserInfoFetched, and reports a non-empty user id to
        /// analytics. A failed reply gets only the common error handling.
        /// </summary>
        private void HandleUserData(CreditHttpPortData.UserDataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                DataClassHandler<CreditLocalData>.data.UpdateNetData(data.data);
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditUserInfoFetched);
                if (!string.IsNullOrEmpty(data.data.id))
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("user", data.data.id);
                }
            }
        }
        #endregion
        #region Task
        /// <summary>
        /// The reply reaches CreditTaskMgr through the OnCreditMissionInfoFetched event, not
        /// through a direct call.
        /// </summary>
        public void GetMissionInfo()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.GetMissioninfo(DataClassHandler<CreditLocalData>.data.userId, UpdateMissions);
        }
        /// <summary>
        /// On success the local coin count is set to the server's current_coin and the SubData is
        /// broadcast for CreditTaskMgr to route. On failure CreditTaskMgr.HandleMissionFailed gets
        /// the code and the mission id, after the common error handling.
        /// </summary>
        public void MissionSubmit(string missionId, int bonus = 0, int cost = 0, int multiple = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.MissionSubmit(DataClassHandler<CreditLocalData>.data.userId, missionId, (data) =>
            {
                if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionVerified, data.data);
                }
                else
                {
                    TSingleton<CreditTaskMgr>.S.HandleMissionFailed(data.code, missionId);
                }
            }, bonus, cost, multiple);
        }

        /// <summary>
        /// All three ids must be non-empty, otherwise the call is dropped without any callback.
        /// </summary>
        public void MissionSubmitMultple(string missionId, string recordId, int multiple = 2)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) || string.IsNullOrEmpty(missionId) || string.IsNullOrEmpty(recordId))
            {
                return;
            }
            m_HttpHandler.MissionSubmitMultiple(DataClassHandler<CreditLocalData>.data.userId, missionId, recordId, HandleMissionRewardMultiple, multiple);
        }

        /// <summary>
        /// The caller's handler gets the raw reply, so it must check the code itself. When there is
        /// no user id the handler is never invoked.
        /// </summary>
        public void QueryMissionCompletion(Action<CreditHttpPortData.Mission_Query.DataReceive> handler, string missionId = null, int days = 1, int size = 30, int index = 1)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.QueryMissionRecord(DataClassHandler<CreditLocalData>.data.userId, handler, missionId, days, size, index);
        }

        /// <summary>
        /// The whole DataReceive, not its data block, is sent as the event argument; CreditTaskMgr
        /// casts args[0] back to DataReceive.
        /// </summary>
        private void UpdateMissions(CreditHttpPortData.Get_Mission_Info.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionInfoFetched, data);
            }
        }

        /// <summary>
        /// A successful doubling updates coins from the server and broadcasts the returned data as
        /// OnCreditMissionDoubled.
        /// </summary>
        private void HandleMissionRewardMultiple(CreditHttpPortData.Mission_Submit_Multi.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionDoubled, data.data);
            }
        }

        /// <summary>
        /// Listeners receive just the total count, not the records.
        /// </summary>
        private void HandleCompletionCountQuery(CreditHttpPortData.Mission_Query.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditMissionCompletionQueried, data.data.total);
            }
        }

        private void HandleGlobalMissionQuery(CreditHttpPortData.Mission_Query.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                DataClassHandler<CreditLocalData>.data.achievementData.UpdateNetData(data.data.records);
            }
        }
        #endregion
        #region Withdraw
        /// <summary>
        /// Dropped when the user id or mission id is empty; realName and cardId are sent without
        /// checks.
        /// </summary>
        public void WithdrawRequest(string missionId, string realName, string cardId, string payRemark = "", string comment = "")
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) || string.IsNullOrEmpty(missionId))
            {
                return;
            }
            m_HttpHandler.WithdrawRequest(DataClassHandler<CreditLocalData>.data.userId, missionId, realName, cardId, HandleWithdraw, payRemark, comment);
        }
        public void GetWithdrawInfos()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.GetWithdrawInfo(DataClassHandler<CreditLocalData>.data.userId, RefreshWithdrawInfo);
        }

        /// <summary>
        /// Returning true only means the request was sent, not that the exchange succeeded. It
        /// returns false when the user id, gift id or email is empty. A successful reply updates
        /// coins and raises the same progress event as HandleWithdraw.
        /// </summary>
        public bool RequestExchange(string giftId, string email, string contact = null, string comment = null)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) || string.IsNullOrEmpty(giftId) || string.IsNullOrEmpty(email))
            {
                return false;
            }
            m_HttpHandler.RequestExchange(DataClassHandler<CreditLocalData>.data.userId, giftId, email, (data) =>
            {
                if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
                {
                    DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditWithdrawProgressed);
                }
            }, contact, comment);
            return true;
        }

        private void HandleWithdraw(CreditHttpPortData.Withdraw_Request.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.current_coin);
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditWithdrawProgressed);
            }
        }

        /// <summary>
        /// Passes the day's exchange rate and the withdraw missions to withdrawData.
        /// </summary>
        private void RefreshWithdrawInfo(CreditHttpPortData.Get_Withdraw_Info.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                DataClassHandler<CreditLocalData>.data.withdrawData.UpdateNetData(data.data.today_exchange_rate, data.data.missions);
            }
        }

        #endregion
        #region Invitation
        public void BindInviteCode(string code)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.BindInviteCode(DataClassHandler<CreditLocalData>.data.userId, code, HandleBindInviteCode);
        }

        public void GetInviteRecord()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.GetInviteRecord(DataClassHandler<CreditLocalData>.data.userId, false, HandleGetInviteRecord);
        }

        /// <summary>
        /// The new coin count is taken from the nested user object when present, otherwise from
        /// current_coin. On failure the server's own message is shown in a popup as well.
        /// </summary>
        private void HandleBindInviteCode(CreditHttpPortData.Bind_Invitation.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                DataClassHandler<CreditLocalData>.data.SetPtCount(data.data.user == null ? data.data.current_coin : data.data.user.coin);
                TSingleton<FloatMessage>.S.ShowMsg(string.Format("成功受邀,奖励{0}金币", data.data.award));
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditInviteAward);
            }
            else
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, string.Format("{0}", @Uri.UnescapeDataString(data.msg)));
            }
        }

        /// <summary>
        /// The event is sent before CreditJackpotData is updated, so listeners that read the
        /// jackpot data during the event still see the previous invite data.
        /// </summary>
        private void HandleGetInviteRecord(CreditHttpPortData.Get_Invitation_Record.DataReceive data)
        {
            if (IsResponeseCodeOk(data.code, data.msg) && data.data != null)
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditInviteInfoFetched, data.data);
                DataClassHandler<CreditJackpotData>.data.UpdateInviteData(data);
            }
        }
        #endregion
        #region Store
        /// <summary>
        /// When there is no user id nothing is sent and the handler is never called, so callers
        /// waiting on it must not rely on a reply.
        /// </summary>
        public void StoreUserData(string key, string value, Action<CreditHttpPortData.Store_Data.DataReceive> handler)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.StoreUserData(DataClassHandler<CreditLocalData>.data.userId, key, value, handler);
        }
        public void RetrieveUserData(string key, Action<CreditHttpPortData.Retrieve_Data.DataReceive> handler)
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId))
            {
                return;
            }
            m_HttpHandler.RetrieveUserData(DataClassHandler<CreditLocalData>.data.userId, key, handler);
        }
        #endregion
    }
}
