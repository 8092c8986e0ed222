/*
 * Each test starts from RuleEnv.Start, an initialised CreditServerMgr and the credit panels
 * registered so that pop-ups can open, and then a freshly registered guest. A test sends one
 * request and waits on frames until the answer shows up in CreditLocalData or in RuleEnv.errors.
 * It then checks points, events and pop-up text. A refused request shows up as an error string
 * that begins with the server's code followed by " - ".
 */
using Ixberex;
using Xunit;

namespace Game.Tests
{
    // CreditServerMgr against the server stand-in: answers update the save data, error codes reach their handlers.
    [Collection("Game")]
    public class CreditServerMgrTests
    {
        readonly CreditServerMgr m_Mgr;
        /// <summary>
        /// Read anew on every use through DataClassHandler, so it follows whatever CreditLocalData
        /// object is current.
        /// </summary>
        CreditLocalData data { get { return DataClassHandler<CreditLocalData>.data; } }

        public CreditServerMgrTests()
        {
            RuleEnv.Start();
            m_Mgr = TSingleton<CreditServerMgr>.S;
            m_Mgr.Init();
            TMonoSingleton<CreditMgr>.S.RegisterPanels();
            Register();
        }

        void Register()
        {
            // Clearing userId first means the wait below can end only on the new registration's
            // answer; a leftover id would end it at once.
            data.userId = null;
            m_Mgr.InitUserInfo(null);
            RuleEnv.Frames(() => data.userId != null);
        }

        void Submit(string id, int bonus = 0, int cost = 0, int multiple = 1)
        {
            // Both markers are taken before the request. A credited submit changes strPt and a
            // refused one adds an error, and either ends the wait.
            int n = RuleEnv.errors.Count;
            string pt = data.strPt;
            m_Mgr.MissionSubmit(id, bonus, cost, multiple);
            RuleEnv.Frames(() => data.strPt != pt || RuleEnv.errors.Count > n);
        }

        [Fact]
        public void GuestRegistersAndKnownUserReadsItsInfo()
        {
            string id = data.userId;
            Assert.False(string.IsNullOrEmpty(id));
            var got = RuleEnv.Listen((int)CreditEventID.OnCreditUserInfoFetched);
            // 999 local points are set before the fetch, so the 0 read afterwards shows that the
            // server's balance replaced the local one.
            data.SetPtCount(999);
            m_Mgr.InitUserInfo(null);
            RuleEnv.Frames(() => got.Count > 0);
            Assert.Equal(id, data.userId);
            Assert.Equal(0, data.GetPts());
        }

        [Fact]
        public void SubmitAddsBonusAndDailyLimitAnswers2002()
        {
            var got = RuleEnv.Listen((int)CreditEventID.OnCreditMissionVerified);
            // daily_ad3 with no bonus or cost credits 300 points.
            Submit("daily_ad3");
            Assert.Equal(300, data.GetPts());
            Assert.Single(got);
            // A second submit of the same daily task is refused with 2002. Points stay at 300,
            // local daily record 1 is marked rewarded and the daily-limit pop-up opens.
            Submit("daily_ad3");
            Assert.Equal(300, data.GetPts());
            Assert.Contains(RuleEnv.errors, e => e.StartsWith("2002 - "));
            Assert.True(data.taskData.GetDailyMap()[1].rewarded);
            Assert.Equal("当前奖励超出每日领取次数上限", CreditTaskTests.Pop());
        }

        [Fact]
        public void RecordDoublesOnce()
        {
            CreditHttpPortData.Mission_Submit.SubData sub = null;
            // Captures the verified answer so that its record id can be sent back for doubling.
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditMissionVerified, (k, p) => sub = (CreditHttpPortData.Mission_Submit.SubData)p[0]);
            Submit("daily_ad6");
            Assert.Equal(600, sub.coin_delta);
            // Doubling with multiple 2 adds another 600, making 1200. A second doubling of the
            // same record is refused with 2004 and leaves 1200.
            m_Mgr.MissionSubmitMultple("daily_ad6", sub.record.id, 2);
            RuleEnv.Frames(() => data.GetPts() != 600);
            Assert.Equal(1200, data.GetPts());
            m_Mgr.MissionSubmitMultple("daily_ad6", sub.record.id, 2);
            RuleEnv.Frames(() => RuleEnv.errors.Exists(e => e.StartsWith("2004 - ")));
            Assert.Contains(RuleEnv.errors, e => e.StartsWith("2004 - "));
            Assert.Equal(1200, data.GetPts());
        }

        [Fact]
        public void WithdrawSpendsCoinsAtTheServersRate()
        {
            m_Mgr.GetWithdrawInfos();
            RuleEnv.Frames(() => data.withdrawData.missions.Count > 0);
            // The withdraw item with id 1 costs exactly the server's todayRatio in coins.
            Assert.Contains(data.withdrawData.missions, m => m.id == "1" && m.coin == data.withdrawData.todayRatio);
            var got = RuleEnv.Listen((int)CreditEventID.OnCreditWithdrawProgressed);
            // The fresh guest has no points, so this withdraw is refused with 3001 and raises no
            // progress event.
            m_Mgr.WithdrawRequest("draw_1", "张三", "110101199001010011");
            RuleEnv.Frames(() => RuleEnv.errors.Exists(e => e.StartsWith("3001 - ")));
            Assert.Empty(got);
            // act_coinsbox with multiple 12 credits 12000. The accepted withdraw then leaves 2000,
            // so it spent 10000.
            Submit("act_coinsbox", 0, 0, 12);
            Assert.Equal(12000, data.GetPts());
            m_Mgr.WithdrawRequest("draw_1", "张三", "110101199001010011");
            RuleEnv.Frames(() => got.Count > 0);
            Assert.Equal(2000, data.GetPts());
        }

        [Fact]
        public void InviteCodeBindsOnceAndRewards()
        {
            string inviter = data.userId;
            // The first guest's id becomes the invite code that a second guest, registered here,
            // binds.
            Register();
            var got = RuleEnv.Listen((int)CreditEventID.OnCreditInviteAward);
            m_Mgr.BindInviteCode(inviter);
            RuleEnv.Frames(() => got.Count > 0);
            // Binding pays the new user 2000 points. The second binding brings the invalid-code
            // pop-up and no second award event.
            Assert.Equal(2000, data.GetPts());
            m_Mgr.BindInviteCode(inviter);
            // Pop only reads the open pop-up and does not close it, so it is called once to wait
            // for the pop-up and again to check its text.
            RuleEnv.Frames(() => CreditTaskTests.Pop() != null);
            Assert.Equal("邀请码无效", CreditTaskTests.Pop());
            Assert.Single(got);
        }

        [Fact]
        public void StoredValueIsRetrieved()
        {
            string v = null;
            // The retrieve is sent from the store's callback, so it runs only after the store has
            // answered.
            m_Mgr.StoreUserData("k", "v1", r => m_Mgr.RetrieveUserData("k", d => v = d.data));
            RuleEnv.Frames(() => v != null);
            Assert.Equal("v1", v);
        }
    }
}
