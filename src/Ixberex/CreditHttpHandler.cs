/*
 * Sends every credit-server call as one signed REST request. Each public method builds an
 * anonymous object whose member names become the JSON keys. Post serialises it with LitJson and
 * parses the reply into the matching CreditHttpPortData type. Request attaches the timestamp and
 * signature headers that SignHeaders computes over exactly the JSON string being sent. Failures
 * are logged, and network errors also broadcast OnCreditRequestTimeout with a tag: the mission or
 * gift id for submit, multiple, withdraw and exchange calls, and the path otherwise.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Client of the credit server. Every request carries X-Timestamp and
    /// X-Sign = hex HMAC-SHA256(signKey, timestamp + "\n" + body).
    /// </summary>
    public class CreditHttpHandler
    {
        /// <summary>
        /// Given to RequestHelper.Timeout on every request; a request that exceeds it ends in the
        /// Catch branch.
        /// </summary>
        private const int TIMEOUT = 10;

        /// <summary>
        /// Builds the two auth headers for a body string: the current Unix time, and the
        /// HMAC-SHA256 of that time, a newline and the body, keyed by the UTF-8 bytes of
        /// CreditHttpConfig.signKey. The signature only matches on the other side if the string
        /// hashed here is byte for byte the one sent.
        /// </summary>
        public static Dictionary<string, string> SignHeaders(string body)
        {
            // Whole seconds in UTC, so the value does not depend on the device's time zone; it is
            // taken fresh on each call.
            string ts = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(CreditHttpConfig.signKey)))
            {
                // BitConverter yields uppercase pairs joined by dashes, such as "0A-1B". Removing
                // the dashes and lowercasing turns the 32-byte hash into a 64-character lowercase
                // hex string.
                string sign = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(ts + "\n" + body))).Replace("-", "").ToLower();
                return new Dictionary<string, string> { { "X-Timestamp", ts }, { "X-Sign", sign } };
            }
        }

        /// <summary>
        /// Shared by all calls. It serialises the body once, signs that string and sends it to
        /// baseUrl plus path. On success the raw reply text goes to onText. On failure the error is
        /// logged, and onFail runs if one was given.
        /// </summary>
        private void Request(string method, string path, object body, Action<string> onText, string tag, Action onFail = null)
        {
            // A null body is signed as the empty string but sent with no body string, so a GET
            // such as HealthCheck still carries a signature over an empty body.
            string json = body == null ? "" : JsonMapper.ToJson(body);
            RequestHelper req = new RequestHelper
            {
                Uri = CreditHttpConfig.baseUrl + path,
                Method = method,
                BodyString = body == null ? null : json,
                Timeout = TIMEOUT,
                Headers = SignHeaders(json)
            };
            RestClient.Request(req).Then(res => onText(res.Text)).Catch(err =>
            {
                Debug.LogError(path + " : " + err.Message);
                // Only a RequestException can report IsNetworkError; any other exception type
                // skips the timeout event but still reaches onFail.
                RequestException re = err as RequestException;
                if (re != null && re.IsNetworkError)
                {
                    // When tag is null the path stands in, so listeners always get a string naming
                    // what failed.
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditRequestTimeout, tag ?? path);
                }
                if (onFail != null)
                {
                    onFail();
                }
            });
        }

        /// <summary>
        /// Wraps Request for replies that map straight onto a class: LitJson fills T's public
        /// fields by matching JSON keys, so reply field names must equal the CreditHttpPortData
        /// members. No onFail is forwarded.
        /// </summary>
        private void Post<T>(string path, object body, Action<T> handler, string tag = null)
        {
            Request("POST", path, body, text => handler(JsonMapper.ToObject<T>(text)), tag);
        }

        public void HealthCheck(Action<string> onSuccess, Action onFail)
        {
            // The reply is parsed untyped, and only its data member is passed on, as a string.
            // This is the one call here that forwards onFail, so its caller can react to an
            // unreachable server.
            Request("GET", "/health", null, text => onSuccess(JsonMapper.ToObject(text)["data"].ToString()), null, onFail);
        }

        public void RegisterGuest(Action<CreditHttpPortData.UserDataReceive> handler)
        {
            // Guest sign-up identifies the player only by the device id held in
            // CreditServerMgr.uuId.
            Post("/user/register", new { platform = "guest", device_id = TSingleton<CreditServerMgr>.S.uuId }, handler);
        }

        public void RegisterGuest(string appId, string code, string platform, Action<CreditHttpPortData.UserDataReceive> handler)
        {
            // Social sign-up overload: the same endpoint with an app id and login code, still
            // sending the device id alongside.
            Post("/user/register", new { platform, app_id = appId, code, device_id = TSingleton<CreditServerMgr>.S.uuId }, handler);
        }

        public void BindSocial(string appId, string userId, string code, string platform, Action<CreditHttpPortData.UserDataReceive> handler)
        {
            // Links a social account to an existing user id instead of creating one; unlike
            // registration it sends no device id.
            Post("/user/bind", new { platform, app_id = appId, user_id = userId, code }, handler);
        }

        public void GetUserInfo(string userId, Action<CreditHttpPortData.UserDataReceive> handler)
        {
            Post("/user/info", new { user_id = userId }, handler);
        }

        public void RequstUserRanking(int count, Action<CreditHttpPortData.User_Ranking.DataReceive> handler, int sns, string condition)
        {
            Post("/user/ranking", new { count, sns, condition }, handler);
        }

        public void GetMissioninfo(string userId, Action<CreditHttpPortData.Get_Mission_Info.DataReceive> handler)
        {
            Post("/mission/info", new { user_id = userId }, handler);
        }

        public void MissionSubmit(string userId, string missionId, Action<CreditHttpPortData.Mission_Submit.DataReceive> handler, int bonus, int cost, int multiple)
        {
            Post("/mission/submit", new { user_id = userId, mission_id = missionId, bonus, cost, multiple }, handler, missionId);
        }

        public void MissionSubmitMultiple(string userId, string missionId, string recordId, Action<CreditHttpPortData.Mission_Submit_Multi.DataReceive> handler, int multiple)
        {
            Post("/mission/multiple", new { user_id = userId, mission_id = missionId, record_id = recordId, multiple }, handler, missionId);
        }

        public void QueryMissionRecord(string userId, Action<CreditHttpPortData.Mission_Query.DataReceive> handler, string missionId, int days, int size = 30, int index = 1)
        {
            // With the defaults, a call that omits size and index asks for index 1 with 30
            // records, limited to the given number of days.
            Post("/mission/query", new { user_id = userId, mission_id = missionId, days, size, index }, handler);
        }

        public void WithdrawRequest(string userId, string missionId, string realName, string cardId, Action<CreditHttpPortData.Withdraw_Request.DataReceive> handler, string payRemark, string comment)
        {
            Post("/withdraw/request", new { user_id = userId, mission_id = missionId, real_name = realName, card_id = cardId, pay_remark = payRemark, comment }, handler, missionId);
        }

        public void GetWithdrawInfo(string userId, Action<CreditHttpPortData.Get_Withdraw_Info.DataReceive> handler)
        {
            Post("/withdraw/info", new { user_id = userId }, handler);
        }

        public void RequestExchange(string userId, string giftId, string email, Action<CreditHttpPortData.Exchange_Request.DataReceive> handler, string contact, string comment)
        {
            Post("/exchange/request", new { user_id = userId, gift_id = giftId, email, contact, comment }, handler, giftId);
        }

        public void BindInviteCode(string userId, string code, Action<CreditHttpPortData.Bind_Invitation.DataReceive> handler)
        {
            Post("/invitation/bind", new { user_id = userId, code }, handler);
        }

        public void GetInviteRecord(string userId, bool detail, Action<CreditHttpPortData.Get_Invitation_Record.DataReceive> handler)
        {
            // The reply's total is what CreditJackpotData.UpdateInviteData copies into the invite
            // tasks.
            Post("/invitation/record", new { user_id = userId, detail }, handler);
        }

        public void StoreUserData(string userId, string key, string value, Action<CreditHttpPortData.Store_Data.DataReceive> handler)
        {
            // Stores one string under key for the user; the Store_Data reply carries only code and
            // msg, and RetrieveUserData returns the value as a string in data.
            Post("/data/store", new { user_id = userId, key, value }, handler);
        }

        public void RetrieveUserData(string userId, string key, Action<CreditHttpPortData.Retrieve_Data.DataReceive> handler)
        {
            Post("/data/retrieve", new { user_id = userId, key }, handler);
        }
    }
}
