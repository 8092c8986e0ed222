/*
 * Checks save-data rules directly on the GameData object that DataClassHandler holds. These are
 * experience carrying over chapters, chances spent only when enough remain, a last play time that
 * only moves forward, and the reset of daily counters that Load applies on a new day.
 */
using System;
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Game")]
    public class GameDataTests
    {
        public GameDataTests() { RuleEnv.Start(); }

        [Fact]
        public void AddExpCarriesOverSeveralChapters()
        {
            GamingData g = DataClassHandler<GameData>.data.gamingData;
            var got = RuleEnv.Listen((int)EventID.OnLevelUp);
            g.chapter = 8;
            g.progressScore = 2400;
            // 2400 plus 300 passes a chapter by 200, leaving chapter 9 with 200, which puts
            // LEVEL_EXP at 2500.
            g.AddExp(300);
            Assert.Equal(new[] { 9, 200 }, new[] { g.chapter, g.progressScore });
            // 200 plus 5100 makes two full chapters with 300 over. dailyLevelPassCount and the
            // OnLevelUp count both reach 3, one per chapter so far.
            g.AddExp(Define.LEVEL_EXP * 2 + 100);
            Assert.Equal(new[] { 11, 300, 3, 3 }, new[] { g.chapter, g.progressScore, g.dailyLevelPassCount, got.Count });
            // 300 plus 2200 lands exactly on 2500, which already counts as a level-up, with 0 left
            // over.
            g.AddExp(Define.LEVEL_EXP - 300);
            Assert.Equal(new[] { 12, 0 }, new[] { g.chapter, g.progressScore });
            // Negative experience changes nothing and raises no event: still chapter 12 with 0,
            // and 4 level-ups.
            g.AddExp(-100);
            Assert.Equal(new[] { 12, 0, 4 }, new[] { g.chapter, g.progressScore, got.Count });
        }

        [Fact]
        public void ChancesAreSpentOnlyWhenEnoughRemain()
        {
            GamingData g = DataClassHandler<GameData>.data.gamingData;
            var got = RuleEnv.Listen((int)EventID.OnUseAnyBall, (int)EventID.OnUseForceBall);
            Assert.Equal(new[] { 1, 1 }, new[] { g.anyBallChance, g.forceBallChance });
            // Spending 2 with only 1 chance left is refused with false and raises no event.
            Assert.False(g.AddAnyBallChance(-2));
            Assert.False(g.AddForceBallChance(-2));
            Assert.Empty(got);
            Assert.True(g.AddAnyBallChance(-1));
            // Adding raises the event too, so the three successful calls give one any-ball event
            // and two force-ball events.
            Assert.True(g.AddForceBallChance(2));
            Assert.True(g.AddForceBallChance(-3));
            Assert.Equal(new[] { 0, 0 }, new[] { g.anyBallChance, g.forceBallChance });
            Assert.Equal(new[] { (int)EventID.OnUseAnyBall, (int)EventID.OnUseForceBall, (int)EventID.OnUseForceBall }, got);
        }

        [Fact]
        public void LastPlayTimeOnlyMovesForward()
        {
            GameData d = DataClassHandler<GameData>.data;
            d.SetLastPlayTime("1700000000");
            // An earlier time is ignored, and a later one replaces the stored string.
            d.SetLastPlayTime("1600000000");
            Assert.Equal("1700000000", d.lastPlayTimeString);
            d.SetLastPlayTime("1700000001");
            Assert.Equal("1700000001", d.lastPlayTimeString);
        }

        // Loading the save on a new day zeroes the daily counters; a second load that day keeps them.
        [Fact]
        public void DailyCountersResetOnceOnANewDay()
        {
            GameData d = DataClassHandler<GameData>.data;
            // Reads through DataClassHandler on every call rather than through d, so it sees
            // whatever object Load leaves there.
            Func<int[]> counts = () => new[] { DataClassHandler<GameData>.data.gamingData.dailyLevelPassCount, DataClassHandler<GameData>.data.gamingData.dailyComboTimes, DataClassHandler<GameData>.data.redPackCount };
            d.gamingData.dailyLevelPassCount = 7;
            d.gamingData.AddComboTimes();
            d.RedPackCount = 2;
            d.gamingData.chapter = 5;
            DataClassHandler<GameData>.Save();
            // Setting the sign-day pref to yesterday is what makes the next Load count as a new
            // day.
            PlayerPrefs.SetString(Define.SIGN_DAY_KEY, DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd"));
            DataClassHandler<GameData>.Load();
            Assert.Equal(new[] { 0, 0, 0 }, counts());
            // Only the daily counters are zeroed; the chapter survives the reset.
            Assert.Equal(5, DataClassHandler<GameData>.data.gamingData.chapter);
            DataClassHandler<GameData>.data.gamingData.AddComboTimes();
            DataClassHandler<GameData>.Save();
            // A second Load on the same day keeps the combo count of 1 added after the reset.
            DataClassHandler<GameData>.Load();
            Assert.Equal(new[] { 0, 1, 0 }, counts());
        }
    }
}
