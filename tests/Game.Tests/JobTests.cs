/*
 * Starts the game end to end as a separate player process through GameRun, then checks its echoed
 * output and the JSON files it saves. Each test uses its own save folder, and LoggedIn gives it
 * its own server user. In the output, "+ path value" lines are objects shown and "- path" lines
 * objects removed. Section runs from the first echoed "> " command that starts with the given text
 * up to the next one starting with the second text, or to the end. So "wait 1" also matches "wait
 * 1.5". A second start is a new GameRun on the same save folder.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // One test per run of the start issue: the game started as the player starts it, driven by typed commands.
    public class JobTests
    {
        /// <summary>
        /// The path prefix that the gaming panel's objects carry in + and - lines.
        /// </summary>
        const string Gaming = "UIRoot/PanelRoot/GamingPanel/";

        [Fact]
        public void FirstRunLogsInThenPlaysAndSecondStartSkipsLogin()
        {
            var run = new GameRun();
            var o = run.Play("wait 0.5", "wait 1", "wait 1", "wait 1", "click CreditLoginPanel/m_BtnLogin", "wait 2", "tree WorldUIPanel");
            // Section("wait 1") runs from the first one-second wait to the end of the output, so
            // this only requires the countdown to show 2 at some point after that wait starts.
            Assert.Contains("+ UIRoot/PanelRoot/SplashPanel/m_TxtClose \"2\"", run.Section("wait 1"));
            Assert.Contains("+ UIRoot/PanelRoot/SplashPanel/m_TxtClose \"1\"", o);
            Assert.Contains("+ UIRoot/PanelRoot/CreditLoginPanel/m_BtnLogin [button]", o);
            // The text between the wait after the login click and the tree command: the first
            // screen of play after login.
            var play = run.Section("wait 2", "tree");
            var user = run.Json("CreditLocalData.json");
            // The saved nickname carries the guest prefix. The main panel shows it with that
            // prefix replaced, as the Replace call builds it.
            Assert.StartsWith("游客", (string)user["nickname"]);
            foreach (var l in new[] { "GamingPanel/m_TxtCurScore \"得分: 0\"", "GamingPanel/m_TxtBestScore \"记录: 0\"", "GamingPanel/m_TxtCurLevel \"1\"", "GamingPanel/m_TxtTarLevel \"2\"",
                "MainPanel/m_TxtCoins \"金豆:" + user["strPt"] + "\"", "MainPanel/m_TxtUserName \"" + ((string)user["nickname"]).Replace("游客", "用户") + "\"",
                "MainPanel/m_TxtCash \"￥0.00\"", "BallMgr/BallPre at (0.0, 0.0, 0.0)" })
                Assert.Contains(l, play);
            // A second start on the same save folder goes to the game without the login panel. The
            // next check reads the first run's Out, which that new GameRun does not change.
            Assert.DoesNotContain("CreditLoginPanel", new GameRun(run.Save).Play("wait 6"));
            Assert.Contains("MainPanel/m_TxtUserName", run.Out);
        }

        [Fact]
        public void DropMovesTheBallByTheDragAndANewBallFollows()
        {
            var run = GameRun.LoggedIn();
            // Drags use x only. 100 to 275 is an offset of 175, which lands the ball at 125, and 0
            // to 400 is clamped to 250.
            run.Play("wait 6", "touch down 100", "touch move 275", "touch up 275", "wait 0.4", "wait 0.2", "touch down 0", "touch move 400", "touch up 400", "wait 1", "tree BallMgr");
            Assert.Contains("+ BallMgr/BallPre at (125.0, 0.0, 0.0)", run.Section("touch move 275"));
            // For 0.4 s after a drop no ball is shown; the next ball appears in hand at the origin
            // during the following 0.2 s.
            Assert.DoesNotContain("BallPre", run.Section("wait 0.4", "wait 0.2"));
            Assert.Contains("+ BallMgr/BallPre at (0.0, 0.0, 0.0)", run.Section("wait 0.2"));
            Assert.Contains("+ BallMgr/BallPre at (250.0, 0.0, 0.0)", run.Section("touch move 400"));
            var tree = run.Section("tree BallMgr");
            Assert.Contains("BallPre at (125.0, 0.0, 0.0)", tree);
            // Both dropped balls stay in the scene at the x they were dropped at.
            Assert.Contains("BallPre at (250.0, 0.0, 0.0)", tree);
        }

        [Fact]
        public void TwoBallsOfOneLevelMergeIntoTheNextLevel()
        {
            var run = GameRun.LoggedIn();
            // Two level-3 balls 20 apart at x -200 merge at start into one level-4 ball.
            run.Balls(3, -200, 0, 3, -200, 20);
            run.Play("wait 3.5", "tree EffectControl", "wait 2.5");
            // Score and progress grow by 1<<4 = 16 for the level-4 ball, and the slider shows
            // 16/2500 = 0.0064.
            int exp = 1 << 4;
            Assert.Contains(Gaming + "m_TxtCurScore \"得分: " + exp + "\"", run.Out);
            Assert.Contains(Gaming + "m_SldProgress [slider " + exp / 2500f + "/1]", run.Out);
            Assert.Contains("mergeEff", run.Section("tree EffectControl"));
            var balls = run.Json("GameData.json")["lstBall"].AsArray();
            Assert.Equal(4, (int)Assert.Single(balls)["level"]);

            var top = GameRun.LoggedIn();
            // Two level-13 balls merge into the red pack pop-up instead of a ball, and the saved
            // scene is then empty.
            top.Balls(13, -200, 0, 13, -200, 20);
            top.Play("wait 6");
            Assert.Contains("+ UIRoot/PanelRoot/CreditRedpackPopPanel/m_OPenPackButton [button]", top.Out);
            Assert.Empty(top.Json("GameData.json")["lstBall"].AsArray());
        }

        [Fact]
        public void ChapterRisesAtFullProgressAndLevelPassPaysItsReward()
        {
            var run = GameRun.LoggedIn();
            run.Balls(3, -200, 0, 3, -200, 20);
            // Progress 2490 plus the merge's 16 passes 2500. This opens the level-pass panel and
            // moves the level texts to 2 and 3.
            run.Edit("GameData.json", j => j["gamingData"]["progressScore"] = 2500 - 10);
            run.Play("wait 6", "click LevelPassPanel/m_BtnClose", "touch down 0", "touch move 175", "touch up 175");
            Assert.Equal("\"2\"", run.Shown("m_TxtCurLevel"));
            Assert.Equal("\"3\"", run.Shown("m_TxtTarLevel"));
            long coins = run.Num("MainPanel/m_TxtCoins", run.Section("wait 6", "click"));
            string shown = run.Shown("LevelPassPanel/m_TxtRewardsShow");
            // The reward is the number between > and < in the rich text. It must lie between 90%
            // and 100%, by integer division, of the value in column 2 of the first data row of
            // CoinsReward, for example 900 to 1000 for 1000.
            int reward = int.Parse(System.Text.RegularExpressions.Regex.Match(shown, @">(\d+)<").Groups[1].Value);
            int level = int.Parse(GameRun.Table("CoinsReward")[1].Split('\t')[2]);
            Assert.InRange(reward, level * 9 / 10, level);
            var close = run.Section("click LevelPassPanel/m_BtnClose");
            Assert.Contains("- UIRoot/PanelRoot/LevelPassPanel/m_BtnClose", close);
            // Closing pays the reward once: coins after the close equal the coins before it plus
            // the reward.
            Assert.Equal(coins + reward, run.Num("MainPanel/m_TxtCoins", close));
            Assert.Contains("+ BallMgr/BallPre at (125.0, 0.0, 0.0)", run.Section("touch move 175"));

            var video = GameRun.LoggedIn();
            video.Balls(3, -200, 0, 3, -200, 20);
            video.Edit("GameData.json", j => j["gamingData"]["progressScore"] = 2500 - 10);
            // The ad button pays twice the shown reward instead.
            video.Play("wait 6", "click LevelPassPanel/m_BtnAD", "wait 1");
            int twice = 2 * int.Parse(System.Text.RegularExpressions.Regex.Match(video.Shown("LevelPassPanel/m_TxtRewardsShow"), @">(\d+)<").Groups[1].Value);
            Assert.Equal(video.Num("MainPanel/m_TxtCoins", video.Section("wait 6", "click")) + twice, video.Num("MainPanel/m_TxtCoins", video.Section("click")));
        }

        [Fact]
        public void ThreeQuickMergesOpenTheRedPackWhoseButtonAddsItsPoints()
        {
            var run = GameRun.LoggedIn();
            // Three pairs of level-2 balls, each pair 10 apart, give three merges at once, which
            // opens the red pack pop-up.
            run.Balls(2, -200, 0, 2, -200, 10, 2, 200, 0, 2, 200, 10, 2, 0, -300, 2, 0, -290);
            run.Play("wait 6", "click CreditRedpackPopPanel/m_OPenPackButton", "wait 0.5", "click CreditRedPacketPanel/m_GetButton", "wait 1");
            Assert.Contains("+ UIRoot/PanelRoot/CreditRedpackPopPanel/m_OPenPackButton [button]", run.Section("wait 6", "click"));
            var open = run.Section("click CreditRedpackPopPanel/m_OPenPackButton");
            // Opening the red pack plays an ad.
            Assert.Contains("PlayAd", open);
            var yuan = System.Text.RegularExpressions.Regex.Match(run.Shown("CreditRedPacketPanel/m_ValueTxt"), @"([\d.]+)<size=\d+>元");
            Assert.True(yuan.Success, run.Out);
            // The yuan amount in the packet text is turned into points at the saved todayRatio and
            // rounded; for example, 0.25 at a ratio of 10000 is 2500. Claiming adds exactly those
            // points.
            int points = (int)Math.Round(double.Parse(yuan.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) * (int)run.Json("CreditLocalData.json")["withdrawData"]["todayRatio"]);
            Assert.Equal(run.Num("MainPanel/m_TxtCoins", run.Section("wait 6", "click")) + points, run.Num("MainPanel/m_TxtCoins", run.Section("click CreditRedPacketPanel/m_GetButton")));
        }

        [Fact]
        public void RevivePushesOnAndNoEndsTheRun()
        {
            var run = GameRun.LoggedIn();
            // A level-2 and a level-5 ball with score 40 and best 90. F5 brings up the revive
            // panel.
            run.Balls(2, -200, 0, 5, 200, 0);
            run.Edit("GameData.json", j => { j["gamingData"]["score"] = 40; j["gamingData"]["bestScore"] = 90; });
            run.Play("wait 6", "key F5", "wait 1.9", "wait 0.2", "click RevivePanel/m_BtnRevive", "wait 1.5", "tree BallMgr",
                "key F5", "wait 2.1", "click RevivePanel/m_BtnNo", "click LevelFailedPanel/m_BtnClose", "wait 1.5");
            Assert.Contains("+ UIRoot/PanelRoot/RevivePanel/m_BtnRevive [button]", run.Section("key F5"));
            // The revive button shows at once, but No only appears from the 0.2 s wait on, about 2
            // s after F5.
            Assert.DoesNotContain("m_BtnNo", run.Section("key F5", "wait 0.2"));
            Assert.Contains("+ UIRoot/PanelRoot/RevivePanel/m_BtnNo [button]", run.Section("wait 0.2"));
            // Reviving plays the revive ad, keeps both balls and hands a new ball at the origin.
            Assert.Contains("PlayAd Revive", run.Section("click RevivePanel/m_BtnRevive"));
            Assert.Contains("+ BallMgr/BallPre at (0.0, 0.0, 0.0)", run.Section("wait 1.5"));
            var tree = run.Section("tree BallMgr");
            Assert.Contains("BallPre at (-200.0, 0.0, 0.0)", tree);
            Assert.Contains("BallPre at (200.0, 0.0, 0.0)", tree);
            // No ends the run: the score shows 0, the balls are removed and the level-failed panel
            // opens. Closing that panel hands a new ball, and the saved scene ends up empty.
            var no = run.Section("click RevivePanel/m_BtnNo");
            Assert.Contains("+ " + Gaming + "m_TxtCurScore \"得分: 0\"", no);
            Assert.Contains("- BallMgr/BallPre at (-200.0, 0.0, 0.0)", no);
            Assert.Contains("+ UIRoot/PanelRoot/LevelFailedPanel/m_BtnClose [button]", no);
            Assert.Contains("+ BallMgr/BallPre at (0.0, 0.0, 0.0)", run.Section("click LevelFailedPanel/m_BtnClose"));
            Assert.Empty(run.Json("GameData.json")["lstBall"].AsArray());
        }

        [Fact]
        public void SpecialBallButtonsSpendChancesAndGrantOneByAd()
        {
            var run = GameRun.LoggedIn();
            // Two force chances are set. The any-ball count shows 1 at start.
            run.Edit("GameData.json", j => j["gamingData"]["forceBallChance"] = 2);
            run.Play("wait 6", "click m_AnyBallBtn/m_Btn", "wait 0.5", "tree m_AnyBallBtn", "click m_AnyBallBtn/m_Btn",
                "click m_ForceBallBtn/m_Btn", "wait 0.5", "click m_ForceBallBtn/m_Btn", "touch down 0", "touch up 0", "wait 1", "click m_AnyBallBtn/m_Btn", "wait 0.5");
            Assert.Equal("\"1\"", run.Shown(Gaming + "m_AnyBallBtn/m_TxtNum", run.Section("wait 6", "click")));
            Assert.Contains("+ BallMgr/AnyBallPre", run.Section("click m_AnyBallBtn/m_Btn"));
            // Once the only any-ball chance is used, the button shows the ad badge in place of a
            // count.
            var badge = run.Section("tree m_AnyBallBtn", "click m_AnyBallBtn/m_Btn");
            Assert.Contains("m_GoAD", badge);
            Assert.DoesNotContain("m_TxtNum", badge);
            // Clicking the any-ball button again while that ball is still in hand gives a message
            // instead of a second ball.
            Assert.Contains("Msg \"请先使用任意球!\"", run.Section("tree m_AnyBallBtn", "click m_ForceBallBtn/m_Btn"));
            var force = run.Section("click m_ForceBallBtn/m_Btn", "wait 0.5");
            // The force button still works with the any-ball in hand, spending one of its two
            // chances.
            Assert.Contains("+ " + Gaming + "m_ForceBallBtn/m_TxtNum \"1\"", force);
            Assert.Contains("+ BallMgr/ForceBallPre", force);
            // A second force click before the drop gives its own message.
            Assert.Contains("Msg \"请先使用快活球!\"", run.Section("wait 0.5", "touch down 0"));
            // With no chance left, the any-ball button grants one by ad: the count shows 1 and the
            // +1 message appears.
            var ad = run.Section("wait 1", "wait 0.5");
            Assert.Contains("+ " + Gaming + "m_AnyBallBtn/m_TxtNum \"1\"", ad);
            Assert.Contains("Msg \"任意球+1\"", ad);
        }

        [Fact]
        public void QuitAndRestartBringsTheGameBack()
        {
            var run = GameRun.LoggedIn();
            // The same merge and level pass as the level-pass test. The player then drops a ball
            // at 125, uses the any-ball and turns sound off.
            run.Balls(3, -200, 0, 3, -200, 20);
            run.Edit("GameData.json", j => j["gamingData"]["progressScore"] = 2500 - 10);
            run.Play("wait 6", "click LevelPassPanel/m_BtnClose", "wait 1.5", "touch down 0", "touch move 175", "touch up 175", "wait 1",
                "click m_AnyBallBtn/m_Btn", "toggle MainPanel/m_ToggleSound off", "wait 0.5");
            // A new start on that save must bring back score and best 16, chapter 2, the used
            // any-ball badge, the sound setting and both balls.
            var again = new GameRun(run.Save);
            again.Play("wait 6", "tree");
            var tree = again.Section("tree");
            foreach (var l in new[] { "m_TxtCurScore \"得分: 16\"", "m_TxtBestScore \"记录: 16\"", "m_TxtCurLevel \"2\"", "m_GoAD", "m_ToggleSound [off]",
                "BallPre at (-200.0, 0.0, 0.0)", "BallPre at (125.0, 0.0, 0.0)" })
                Assert.Contains(l, tree);
        }
    
        [Fact]
        public void SignInShowsSevenDaysAndPaysTheServersBonusOncePerDay()
        {
            var run = GameRun.LoggedIn();
            // A copy of the save from before signing. A later start from it still looks unsigned
            // locally, so any refusal there comes from the server.
            var before = new GameRun().CopyFrom(run.Save);
            run.Play("wait 6", "tree MainPanel", "click MainPanel/m_BtnSign", "click CreditSignPanel/m_BtnSign", "wait 1", "tree MainPanel");
            // Seven data rows follow the header, one per day shown.
            var days = GameRun.Table("CreditSign").Skip(1).Where(l => l.Trim() != "").ToList();
            Assert.Equal(7, days.Count);
            for (int d = 1; d <= 7; d++) Assert.Contains("CreditSignPanel/m_SignContainer/Day" + d + "/m_TxtDay \"第" + d + "天\"", run.Out);
            long bonus = run.Num("GetPropertyPanel/m_TxtCount", run.Section("click CreditSignPanel/m_BtnSign"));
            // Coins rise by the bonus shown in the property panel, and the main panel's unsigned
            // marker goes away.
            Assert.Equal(run.Num("MainPanel/m_TxtCoins", run.Section("wait 6", "click")) + bonus, run.Num("MainPanel/m_TxtCoins", run.Section("click CreditSignPanel/m_BtnSign")));
            Assert.Contains("m_ImgUnSign", run.Section("tree MainPanel", "click"));
            Assert.DoesNotContain("m_ImgUnSign", run.Section("wait 1"));
            // 2003 lines are allowed in this run's log, and the panel shows the already-signed
            // message.
            before.PlayAllowing("2003", "wait 6", "click MainPanel/m_BtnSign", "click CreditSignPanel/m_BtnSign", "wait 1");
            Assert.Contains("今天已经签过到啦,请勿重复签到", before.Section("click CreditSignPanel/m_BtnSign"));
        }

        [Fact]
        public void TaskPanelListsProgressAndAFinishedTaskIsClaimedOnce()
        {
            var run = GameRun.LoggedIn();
            var table = GameRun.Table("CreditTask");
            // The target is found by header name in the first task row. The first saved daily is
            // then set to that target and marked completed.
            int target = int.Parse(table[1].Split('\t')[Array.IndexOf(table[0].Split('\t'), "target")]);
            run.Edit("CreditLocalData.json", j => { j["taskData"]["dailies"][0]["current"] = target; j["taskData"]["dailies"][0]["completed"] = true; });
            // Task items are named after the id in column 0.
            string item = "m_GroupDaily/m_ItemBase" + table[1].Split('\t')[0];
            run.Play("wait 6", "click MainPanel/m_BtnTask", "tree m_GroupAchievement", "click " + item + "/m_BtnClaim", "wait 1");
            Assert.Contains("m_TxtProgress \"" + target + "/" + target + "\"", run.Out);
            Assert.Contains("m_TxtProgress \"0/", run.Section("tree m_GroupAchievement"));
            var claim = run.Section("click " + item);
            Assert.Contains("+ UIRoot/PanelRoot/GetPropertyPanel/m_TxtCount", claim);
            // Claiming shows the reward and leaves the claim button not interactable, so a second
            // claim cannot be made.
            Assert.Contains(item + "/m_BtnClaim [button, not interactable]", claim);
        }

        [Fact]
        public void WheelSpinPlaysTheAdTurnsAndStartsTheCoolDown()
        {
            var run = GameRun.LoggedIn();
            // F1 opens the wheel. The spin result is not shown by 4.4 s but is by 4.8 s.
            run.Play("wait 6", "key F1", "click CreditWheelPanel/m_BtnWheel", "wait 4.4", "wait 0.4");
            var open = run.Section("key F1", "click");
            Assert.Contains("+ UIRoot/PanelRoot/CreditWheelPanel/m_BtnWheel [button]", open);
            var wheel = GameRun.Table("CreditWheel").Where(l => l.Trim() != "").ToArray();
            int tips = Array.IndexOf(wheel[0].Split('\t'), "tips");
            // Every table row's tips text is shown as an item, in table order, with no other
            // items.
            Assert.Equal(wheel.Skip(1).Select(l => "+ UIRoot/PanelRoot/CreditWheelPanel/m_TrsItemParent/m_ObjItemBase(Clone)/m_TxtTips \"" + l.Split('\t')[tips] + "\""),
                open.Replace("\r", "").Split('\n').Where(l => l.Contains("m_ObjItemBase")));
            var spin = run.Section("click CreditWheelPanel/m_BtnWheel", "wait");
            Assert.Contains("m_LeftTimeTxt \"03:00\"", spin);
            // The output line after the PlayAd line is the prize's index, counted from the first
            // data row.
            var row = wheel[1 + int.Parse(System.Text.RegularExpressions.Regex.Match(spin, @"PlayAd .*\r?\n(\d+)").Groups[1].Value)].Split('\t');
            Assert.DoesNotContain("获得", run.Section("wait 4.4", "wait 0.4"));
            var done = run.Section("wait 0.4");
            // A Redpack prize pays coins. Other prizes show a message coloured by type, one colour
            // for AnyBall and another for the rest.
            if (row[1] == "Redpack") Assert.True(run.Num("MainPanel/m_TxtCoins", done) > run.Num("MainPanel/m_TxtCoins", run.Section("wait 6", "key")), done);
            else Assert.Contains("m_ShowMsg \"获得<color=#" + (row[1] == "AnyBall" ? "266fe8" : "31c041") + "FF>" + row[tips] + "</color>\"", done);
        }

        [Fact]
        public void EggDrawCountsDownAndPaysUntilNoneAreLeft()
        {
            var run = GameRun.LoggedIn();
            run.Play("wait 6", "click MainPanel/m_BtnDraw", "click CreditDrawPanel/m_BtnDraw", "wait 2");
            // Draws left, as shown when the panel opens. One draw lowers the number by 1 and adds
            // the shown count to the coins.
            int left = (int)run.Num("CreditDrawPanel/m_TxtLeft", run.Section("click MainPanel", "click"));
            Assert.Equal(left - 1, run.Num("CreditDrawPanel/m_TxtLeft", run.Section("wait 2")));
            Assert.Equal(run.Num("MainPanel/m_TxtCoins", run.Section("wait 6", "click")) + run.Num("GetPropertyPanel/m_TxtCount"), run.Num("MainPanel/m_TxtCoins", run.Section("wait 2")));
            // Edited after the process has ended, setting drawCount to that number leaves none, so
            // the next start shows 0 left.
            run.Edit("CreditLocalData.json", j => j["drawData"]["drawCount"] = left);
            var none = new GameRun(run.Save);
            none.Play("wait 6", "click MainPanel/m_BtnDraw", "click CreditDrawPanel/m_BtnDraw", "wait 2");
            Assert.Contains("m_TxtLeft \"剩余0次\"", none.Out);
            // Only the echoes of the wait and the quit remain, so the draw click showed and
            // removed nothing.
            Assert.Equal("> wait 2\n> quit\n", none.Section("wait 2").Replace("\r", ""));
        }

        [Fact]
        public void RuleAndSoundToggleFromMainPanel()
        {
            var run = GameRun.LoggedIn();
            run.Play("wait 6", "click MainPanel/m_BtnRule", "click RulePanel/m_BtnClose", "toggle MainPanel/m_ToggleSound off");
            Assert.Contains("+ UIRoot/PanelRoot/RulePanel/m_BtnClose [button]", run.Section("click MainPanel/m_BtnRule"));
            var prefs = run.Json("playerprefs.json");
            // Turning the sound toggle off saves both the music and the sound pref as "0".
            Assert.Equal("0", (string)prefs["audio_music_enable"]);
            Assert.Equal("0", (string)prefs["audio_sound_enable"]);
        }

        [Fact]
        public void MyInfoWithdrawAsksForNameAndIdThenTimesOutWhenRefused()
        {
            var run = GameRun.LoggedIn();
            // 3001 lines are allowed because the server refuses this withdraw.
            run.PlayAllowing("3001", "wait 6", "click MainPanel/m_BtnPlayerInfo", "click m_TrsWithdrawRoot/m_BtnWithdrawItem03", "click CreditWithdrawCommitPanel/m_BtnWithdraw",
                "type CreditWithdrawCommitPanel/m_InputName 张三", "type CreditWithdrawCommitPanel/m_InputID 110101199001011234", "click CreditWithdrawCommitPanel/m_BtnWithdraw", "tree PanelRoot", "wait 9.5", "wait 1");
            Assert.Contains("MyInfoPanel/m_TxtName", run.Out);
            // An empty name and id are refused with a message before any request is sent.
            Assert.Contains("Msg \"姓名或身份证号不能为空\"", run.Section("click CreditWithdrawCommitPanel/m_BtnWithdraw", "type"));
            Assert.Contains("CreditServerConnectPanel", run.Section("tree PanelRoot", "wait"));
            Assert.DoesNotContain("网络连接超时", run.Section("wait 9.5", "wait 1"));
            // The connect panel shows while waiting. The timeout message appears between 9.5 and
            // 10.5 s after the request.
            Assert.Contains("Msg \"网络连接超时", run.Section("wait 1"));
        }

        [Fact]
        public void CoinsDropUpToThreeAndStopAfterTheDailyCount()
        {
            // Delay and count are read from the CreditConst rows by name, column 1.
            int delay = int.Parse(GameRun.Table("CreditConst").First(l => l.StartsWith("DAILY_DROP_DELAY")).Split('\t')[1]);
            int count = int.Parse(GameRun.Table("CreditConst").First(l => l.StartsWith("DAILY_DROP_COUNT")).Split('\t')[1]);
            var run = GameRun.LoggedIn();
            run.Play("wait 3.1", "wait " + (delay - 0.5), "wait 1", "click PopCoin/m_BtnCoin", "click GetPropertyPanel/m_BtnClose", "wait " + 5 * delay, "tree WorldUIPanel");
            // No coin by 3.1 s plus the delay less 0.5; one appears within the next second.
            Assert.DoesNotContain("PopCoin", run.Section("wait " + (delay - 0.5), "wait 1"));
            Assert.Contains("+ UIRoot/PanelRoot/WorldUIPanel/PopCoin/m_BtnCoin [button]", run.Section("wait 1"));
            Assert.Contains("+ UIRoot/PanelRoot/GetPropertyPanel/m_TxtCount", run.Section("click PopCoin"));
            // Over five more delays, three coins stand at once.
            Assert.Equal(3, run.Section("tree WorldUIPanel").Split('\n').Count(l => l.Trim() == "PopCoin"));

            var last = GameRun.LoggedIn();
            // With one drop left for the day, no further coin comes within three delays after
            // claiming it.
            last.Edit("CreditLocalData.json", j => j["dropBonusCount"] = count - 1);
            last.Play("wait 3.1", "wait " + (delay + 0.5), "click PopCoin/m_BtnCoin", "wait " + 3 * delay);
            Assert.DoesNotContain("PopCoin", last.Section("wait " + 3 * delay));
        }

        [Fact]
        public void PopPrizePanelOpensOnF4()
        {
            var run = GameRun.LoggedIn();
            const string Pop = "CreditPopPrizePanel/";
            run.Play("wait 6", "key F4", "wait 0.5", "click " + Pop + "Coin1/m_BtnCoin", "click " + Pop + "Coin5/m_BtnCoin", "click GetPropertyPanel/m_BtnClose", "tree PanelRoot",
                "touch down 0", "touch move 175", "touch up 175", "wait 1");
            var shown = run.Section("wait 0.5", "click");
            // Coin1 pays with a message carrying its count. Coin5 pays through the property panel,
            // whose text carries its count.
            Assert.Contains("Msg \"金币+" + run.Num(Pop + "Coin1/m_TxtCount", shown) + "\"", run.Section("click " + Pop + "Coin1"));
            Assert.Equal("\"获得" + run.Num(Pop + "Coin5/m_TxtCount", shown) + "金豆\"", run.Shown("GetPropertyPanel/m_TxtCount", run.Section("click " + Pop + "Coin5")));
            // After the property panel closes, the prize panel is gone too, and play goes on with
            // a ball at the origin.
            Assert.DoesNotContain("CreditPopPrizePanel", run.Section("tree PanelRoot", "touch"));
            Assert.Contains("+ BallMgr/BallPre at (0.0, 0.0, 0.0)", run.Section("wait 1"));
        }

        [Fact]
        public void RemoteConfigServedAtStartChangesTheGame()
        {
            var conf = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(GameRun.Root, "stubs", "CreditServer", "remoteconf.json")))["mergeball"];
            var run = GameRun.LoggedIn();
            run.Play("wait 6");
            Assert.Contains("+ UIRoot/PanelRoot/MainPanel/m_BtnPlayerInfo [button]", run.Out);
            // The jackpot's saved daily supply equals the remote config's init_chance.
            Assert.Equal((int)conf["act_params"]["all"]["init_chance"], (int)run.Json("CreditJackpotData.json")["m_DailySupply"]);
            var ranked = (string)run.Json("playerprefs.json")["remote_conf_rankingusers"];
            // The saved ranking pref is unescaped twice before the first f_users entry's name is
            // looked for.
            Assert.Contains((string)conf["rank_params"]["all"]["f_users"][0]["name"], System.Text.RegularExpressions.Regex.Unescape(System.Text.RegularExpressions.Regex.Unescape(ranked)));
        }

        [Fact]
        public void PauseFocusAndQuitSaveF2AddsTokensBackKeyReachesTopPanel()
        {
            var run = GameRun.LoggedIn();
            run.Play("wait 6", "touch down 0", "touch move 175", "touch up 175", "pause on", "pause off", "focus off", "focus on", "key F2",
                "click MainPanel/m_BtnDraw", "key Escape", "wait 0.5");
            // Resuming from pause logs the unpause line, and F2 raises the coin count.
            Assert.Contains("Game Unpause.", run.Section("pause off"));
            Assert.True(run.Num("MainPanel/m_TxtCoins", run.Section("key F2")) > run.Num("MainPanel/m_TxtCoins", run.Section("wait 6", "touch")));
            var saved = run.Json("GameData.json");
            // The saved GameData holds maxLevel 50 and the dropped ball at x 125.
            Assert.Equal(50, (int)saved["maxLevel"]);
            Assert.Contains("125.0000", (string)saved["lstBall"][0]["posVec"]);
            // Escape closes the topmost panel, here the draw panel.
            Assert.Contains("- UIRoot/PanelRoot/CreditDrawPanel/m_BtnDraw [button]", run.Section("key Escape"));
        }
    }
}
