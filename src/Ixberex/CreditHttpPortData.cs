/*
 * Declares the reply shapes that CreditHttpHandler parses with LitJson. Each endpoint gets a
 * nested group whose DataReceive extends BaseReceive with a data member typed for that endpoint.
 * LitJson matches fields to JSON keys by name, so these lowercase, underscored field names must
 * equal the server's keys exactly. UserData, Record and CoinData are reused across groups, and
 * several SubData classes inherit CoinData so that the resulting balance arrives with the result.
 */
using System.Collections.Generic;

namespace Ixberex
{
    public class CreditHttpPortData
    {
        /// <summary>
        /// The common envelope: code and msg come with every reply, and none of these classes
        /// interpret them.
        /// </summary>
        public class BaseReceive
        {
            public int code;
            public string msg;
        }

        public class UserData
        {
            public string id;
            public string nickname;
            public string wxnickname;
            public string headimgurl;
            /// <summary>
            /// The point balance; CreditLocalData.UpdateNetData stores it through SetPtCount.
            /// </summary>
            public long coin;
        }

        public class UserDataReceive : BaseReceive
        {
            public UserData data;
        }

        /// <summary>
        /// A server record of a submitted mission; CreditAchievementData.UpdateNetData looks up
        /// mission_id to mark an achievement as claimed.
        /// </summary>
        public class Record
        {
            public string id;
            public string mission_id;
            public int bonus;
        }

        /// <summary>
        /// The balance after the operation, inherited by the submit and invite-bind results and
        /// used directly as data by withdraw and exchange replies.
        /// </summary>
        public class CoinData
        {
            public long current_coin;
        }

        public class User_Ranking
        {
            public class RankItem
            {
                public string id;
                public string name;
                public long coin;
            }

            public class DataReceive : BaseReceive
            {
                public List<RankItem> data;
            }
        }

        public class Get_Mission_Info
        {
            public class SubDataItem
            {
                public string id;
                public string name;
                public int bonus;
                public string limit_type;
            }

            public class DataReceive : BaseReceive
            {
                public List<SubDataItem> data;
            }
        }

        public class Mission_Submit
        {
            /// <summary>
            /// Extends the new balance with the change applied and the record created for this
            /// submission.
            /// </summary>
            public class SubData : CoinData
            {
                public int coin_delta;
                public Record record;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Mission_Submit_Multi
        {
            /// <summary>
            /// Empty subclass: the multiple endpoint returns the same shape as a plain submit but
            /// gets its own type.
            /// </summary>
            public class SubData : Mission_Submit.SubData
            {
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Mission_Query
        {
            public class SubData
            {
                public int total;
                public List<Record> records;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Withdraw_Request
        {
            public class DataReceive : BaseReceive
            {
                public CoinData data;
            }
        }

        public class Exchange_Request
        {
            public class DataReceive : BaseReceive
            {
                public CoinData data;
            }
        }

        public class Get_Withdraw_Info
        {
            public class MissionItem
            {
                public string id;
                public string name;
                public int coin;
            }

            public class SubData
            {
                /// <summary>
                /// Stored by CreditWithdrawData.UpdateNetData as todayRatio.
                /// </summary>
                public int today_exchange_rate;
                public List<MissionItem> missions;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Bind_Invitation
        {
            public class SubData : CoinData
            {
                public UserData user;
                public int award;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Get_Invitation_Record
        {
            public class SubData
            {
                /// <summary>
                /// total is the count UpdateInviteData gives every invite task; each entry of
                /// records reuses UserData.
                /// </summary>
                public int total;
                public List<UserData> records;
            }

            public class DataReceive : BaseReceive
            {
                public SubData data;
            }
        }

        public class Store_Data
        {
            /// <summary>
            /// No data member: a store reply only reports code and msg.
            /// </summary>
            public class DataReceive : BaseReceive
            {
            }
        }

        public class Retrieve_Data
        {
            public class DataReceive : BaseReceive
            {
                /// <summary>
                /// The retrieved value comes back as a plain string.
                /// </summary>
                public string data;
            }
        }
    }
}
