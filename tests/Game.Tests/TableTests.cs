/*
 * Checks table parsing and the coin reward tier rules against freshly reset engine state. Each
 * test hands Parse rows built by RuleEnv.Table and asserts on lookups, logged errors and defaults.
 */
using Ixberex;
using SydaTia.Game;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one at a time, which these need because they share static
    /// tables and singletons.
    /// </summary>
    [Collection("Game")]
    public class TableTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so Start runs before every Fact.
        /// </summary>
        public TableTests() { RuleEnv.Start(); }

        [Fact]
        public void DuplicateIdKeepsFirstRowAndIsLogged()
        {
            // Id 1 appears twice, so only its first row (radius 0.5) should stay, and the second
            // should be reported as a duplicate.
            TDBallInfoTable.Parse(RuleEnv.Table("Id,ColliderOffset,Radius,Mass,SizeRate", "1,0|0,0.5,1,80", "1,0|0,0.9,2,95", "2,0.5|-0.2,0.6,3,110"));
            Assert.Equal(2, TDBallInfoTable.count);
            Assert.Equal(2, TDBallInfoTable.dataList.Count);
            Assert.Equal(0.5f, TDBallInfoTable.GetData(1).radius);
            // The offset "0.5|-0.2" splits into x 0.5 and y -0.2.
            Assert.Equal(-0.2f, TDBallInfoTable.GetData(2).GetOffsetY());
            Assert.Contains(RuleEnv.errors, e => e.Contains("TDBallInfoTable Id already exists 1"));
            Assert.Null(TDBallInfoTable.GetData(3));
        }

        [Fact]
        public void MissingColumnsKeepDefaultsAndUnknownOnesAreSkipped()
        {
            // Extra is not a known column; row "5" holds only an Id, so every other field of it
            // keeps its default.
            TDBallInfoTable.Parse(RuleEnv.Table("Id,Extra,Radius", "4,x,0.7", "5"));
            Assert.Equal(0.7f, TDBallInfoTable.GetData(4).radius);
            Assert.Equal(0f, TDBallInfoTable.GetData(4).mass);
            // With no ColliderOffset column the offset stays null, GetOffsetX falls back to 0 and
            // a parse error is logged.
            Assert.Null(TDBallInfoTable.GetData(4).colliderOffset);
            Assert.Equal(0f, TDBallInfoTable.GetData(4).GetOffsetX());
            Assert.Contains(RuleEnv.errors, e => e.Contains("parse offset error"));
            Assert.Equal(0f, TDBallInfoTable.GetData(5).radius);
            // Range comes before Id here, which checks that columns are matched by header name and
            // not by position.
            TDCoinsRewardTable.Parse(RuleEnv.Table("Range,Id,Wheel", "100,7,9"));
            Assert.Equal(100, TDCoinsRewardTable.GetData(7).range);
            Assert.Equal(9, TDCoinsRewardTable.GetData(7).wheel);
            Assert.Equal(0, TDCoinsRewardTable.GetData(7).level);
        }

        // Reward tiers: the first row whose range is above the points (strict), else the last; the low
        // table from 100 daily passes on.
        [Fact]
        public void CoinRewardTierFollowsPointsAndDailyPasses()
        {
            TDCoinsRewardTable.Parse(RuleEnv.Table("Id,Range,Level", "1,100,1000", "2,500,2000"));
            TDCoinsRewardLowTable.Parse(RuleEnv.Table("Id,Range,Level", "1,100,10", "2,500,20"));
            CreditLocalData credit = DataClassHandler<CreditLocalData>.data;
            credit.SetPtCount(99);
            // 99 is below 100, so the first row applies; at exactly 100 the strict check moves on
            // to the 500 row, and 9999 exceeds every range, so the last row applies.
            Assert.Equal(1000, TDCoinsRewardTable.GetTargetConf().level);
            credit.SetPtCount(100);
            Assert.Equal(2000, TDCoinsRewardTable.GetTargetConf().level);
            credit.SetPtCount(9999);
            Assert.Equal(2000, TDCoinsRewardTable.GetTargetConf().level);
            // The coin amount is expected to fall between 90% and 100% of the tier's level.
            Assert.InRange(PlayerInfoMgr.GetCoinByTable(CoinScene.LevelPass), 1800, 2000);
            DataClassHandler<GameData>.data.gamingData.dailyLevelPassCount = 100;
            // Points are still 9999, so the low table's last row (level 20) sets the range.
            Assert.InRange(PlayerInfoMgr.GetCoinByTable(CoinScene.LevelPass), 18, 20);
        }
    }
}
