/*
 * Tests the remote-config handlers against the answers in remoteconf.json. A new class instance
 * runs for each test, so the constructor starts the environment before every one. The first test
 * sends all keys through the manager; the others build handlers directly to check pair parsing,
 * defaults, withdraw gating and the PlayerPrefs cache.
 */
using System.Linq;
using Ixberex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The remote-config handlers parse the stand-in's answers (stubs/CreditServer/remoteconf.json).
    [Collection("Game")]
    public class RemoteConfigTests
    {
        public RemoteConfigTests() { RuleEnv.Start(); }

        [Fact]
        public void EveryKeyIsFetchedAndParsed()
        {
            CreditEventID[] ids = { CreditEventID.OnCreditRemoteConfFetched_Act, CreditEventID.OnCreditRemoteConfFetched_CoinDamp, CreditEventID.OnCreditRemoteConfFetched_Common,
                CreditEventID.OnCreditRemoteConfFetched_InviteNeed, CreditEventID.OnCreditRemoteConfFetched_Ranking, CreditEventID.OnCreditRemoteConfFetched_Withdraw };
            var got = RuleEnv.Listen(ids.Select(i => (int)i).ToArray());
            CreditRemoteConfMgr mgr = TSingleton<CreditRemoteConfMgr>.S;
            // Each of the six events must arrive exactly once before any handler values are read.
            mgr.Init("official");
            RuleEnv.Frames(() => got.Count >= ids.Length);
            Assert.Equal(ids.Select(i => (int)i).OrderBy(i => i), got.OrderBy(i => i));
            Assert.Equal(30, mgr.adCDHandler.adCD);
            // The damping level comes from the point count, so the points are set just before it
            // is read.
            DataClassHandler<CreditLocalData>.data.SetPtCount(15000);
            Assert.Equal(1, mgr.coinDampHandler.coinDampingLvl);
            // Shows the staged mission id form: the base id with a level suffix.
            Assert.Equal("daily_ad3_lv1", "daily_ad3".GetStagedMissionId());
            Assert.Equal(new[] { 1f, 0.75f, 0.5f, 0.25f }, mgr.commonParamHandler.ratioDampings);
            Assert.Equal(4, mgr.commonParamHandler.dropLimit);
            Assert.Equal(new[] { 5, 2 }, new[] { mgr.coinCtrHandler.ctrUpDuration, mgr.coinCtrHandler.ctrUpStart });
            Assert.Equal(5, mgr.rankingParamHandler.GetRankDatas().Count);
            Assert.True(mgr.withdrawHandler.hasWithdraw);
        }

        // "a|b" gives the duration first, then the start; an unknown key keeps the defaults.
        [Fact]
        public void PairIsReadInOrderAndUnknownKeyKeepsDefaults()
        {
            // The unknown key must leave the defaults in place, 6 and 4 for the pair and 40 for
            // the ad cooldown, compared with 30 under "official".
            var pair = new CreditRCCtrUpHandler("invite_need");
            var none = new CreditRCCtrUpHandler("no_such_key");
            var cd = new CreditRCAdCDHandler("no_such_key");
            foreach (CreditRCHandler h in new CreditRCHandler[] { pair, none, cd }) h.Init("all");
            // A single engine step is enough for these fetches to finish.
            EngineLoop.Step(1f / 30f);
            Assert.Equal(new[] { 5, 50000 }, new[] { pair.ctrUpDuration, pair.ctrUpStart });
            Assert.Equal(new[] { 6, 4 }, new[] { none.ctrUpDuration, none.ctrUpStart });
            Assert.Equal(40, cd.adCD);
        }

        // Withdraw opens for the listed app versions, and at once on the channels that always have it.
        [Fact]
        public void WithdrawOpensForListedVersionsOnly()
        {
            string version = Application.version;
            try
            {
                // The version is restored in finally so other tests see the real one. "local" must
                // set hasWithdraw without any engine step.
                Application.version = "9.9.9";
                var other = new CreditRCWithdrawHandler();
                other.Init("all");
                EngineLoop.Step(1f / 30f);
                Assert.False(other.hasWithdraw);
                var local = new CreditRCWithdrawHandler();
                local.Init("local");
                Assert.True(local.hasWithdraw);
            }
            finally { Application.version = version; }
        }

        // Ranking users come from the last answer kept in PlayerPrefs until a fetch arrives.
        [Fact]
        public void RankingUsersComeFromTheCachedAnswer()
        {
            // The cached answer is nested: the data.v field is itself a JSON string holding
            // f_users. The handler reads it here without Init or a fetch.
            PlayerPrefs.SetString("remote_conf_rankingusers", "{\"success\":true,\"data\":{\"v\":\"{\\\"f_users\\\":[{\\\"name\\\":\\\"甲\\\",\\\"coins\\\":\\\"77\\\"}]}\"}}");
            var list = new CreditRCRankingParamHandler().GetRankDatas();
            Assert.Single(list);
            Assert.Equal("甲", list[0].name);
        }
    }
}
