/*
 * Drives a running game through one long scenario. It loads the language table, registers panels,
 * initialises the credit manager and waits for the user and ranking events, then earns points so
 * the player appears in the ranking. After that it opens panels through UIMgr by id and checks
 * their effects. Private buttons and fields are reached by reflection, and waits go through
 * RuleEnv.Frames, so every step depends on the state left by the steps before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Run 11: panels opened through UIMgr by id, each doing what its code says.
    [Collection("Game")]
    public class PanelTests
    {
        static UIMgr ui { get { return TMonoSingleton<UIMgr>.S; } }

        /// <summary>
        /// Reads a private instance field by name; a wrong name leaves GetField returning null, and
        /// the call then throws.
        /// </summary>
        static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
        /// <summary>
        /// Invokes the button's onClick listeners directly, with no pointer event.
        /// </summary>
        static void Click(object o, string name) { F<Button>(o, name).onClick.Invoke(); }
        /// <summary>
        /// Shown means active in the hierarchy and a direct child of panelRoot, not just created.
        /// </summary>
        static bool Shown(Component p) { return p != null && p.gameObject.activeInHierarchy && p.transform.parent == ui.uiRoot.panelRoot; }
        static T Find<T>() where T : Component { return ui.uiRoot.panelRoot.GetComponentInChildren<T>(); }

        /// <summary>
        /// OpenTopPanel or OpenPanel, then one 1/30 s engine step so the panel can appear, then an
        /// assertion that it is shown.
        /// </summary>
        static AbstractPanel Open<T>(T id, bool top = false, params object[] args) where T : IConvertible
        {
            AbstractPanel p = top ? ui.OpenTopPanel(id, null, args) : ui.OpenPanel(id, null, args);
            EngineLoop.Step(1f / 30f);
            Assert.True(Shown(p), id + " is not open");
            return p;
        }

        /// <summary>
        /// Asks the credit server for the value stored under the logout key and waits for the
        /// callback; null means nothing is stored yet.
        /// </summary>
        static string Retrieve()
        {
            string v = null; bool done = false;
            TSingleton<CreditServerMgr>.S.RetrieveUserData("user_logout_request", d => { v = d.data; done = true; });
            RuleEnv.Frames(() => done);
            return v;
        }

        [Fact]
        public void PanelsOpenedByIdDoWhatTheirCodeSays()
        {
            RuleEnv.Start();
            TDLanguageTable.metaData.onParse(Resources.Load<TextAsset>("Table/language").bytes);
            UIDataModule.RegisterStaticPanel();
            GameMgr.S.AddCom<UIDataModule>();
            CreditLocalData data = DataClassHandler<CreditLocalData>.data;
            var got = RuleEnv.Listen((int)CreditEventID.OnCreditUserInfoFetched, (int)CreditEventID.OnCreditRemoteConfFetched_Ranking);
            TMonoSingleton<CreditMgr>.S.Init();
            RuleEnv.Frames(() => got.Count >= 2);
            string me = data.userId;
            // Submitting this mission gives the player points, which the ranking checks further
            // down need.
            TSingleton<CreditServerMgr>.S.MissionSubmit("act_coinsbox", 0, 0, 12);
            RuleEnv.Frames(() => data.GetPts() > 0);

            AbstractPanel set = Open(UIID.SettingPanel);
            var conf = JsonNode.Parse(File.ReadAllText(Application.dataPath + "/Resources/Config/CreditHttpConfig.json"))["fields"];
            // Console output is captured only around the three clicks and restored in finally.
            // Each click must print "OpenURL " plus the matching field from CreditHttpConfig.json,
            // in button order.
            TextWriter old = Console.Out, w = new StringWriter();
            Console.SetOut(w);
            try { foreach (string b in new[] { "m_BtnQA", "m_BtnUA", "m_BtnPA" }) Click(set, b); }
            finally { Console.SetOut(old); }
            Assert.Equal(new[] { "m_FAQ", "m_UserAgreement", "m_Privacy" }.Select(k => "OpenURL " + conf[k]), w.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("OpenURL ")));
            Click(set, "m_BtnLogout");
            CreditLogoutPanel lo = Find<CreditLogoutPanel>();
            // Agreeing before the toggle is on must leave the panel open and store nothing; after
            // the toggle, agreeing closes it and the user id is stored.
            Click(lo, "m_BtnAgree");
            Assert.True(Shown(lo));
            Assert.Null(Retrieve());
            F<Toggle>(lo, "m_ToggleOn").isOn = true;
            Click(lo, "m_BtnAgree");
            Assert.False(Shown(lo));
            string stored = null;
            RuleEnv.Frames(() => (stored = Retrieve()) != null, 10);
            Assert.Equal(me, stored);

            AbstractPanel rk = Open(CreditUI.CreditRankPanel);
            var list = F<List<CreditRankPanel.RankData>>(rk, "m_LstRankDatas");
            RuleEnv.Frames(() => list.Count > 0);
            // Every configured ranking user must appear with its name and coins. The player's row
            // must show data.strPt, values must not increase down the list, and the self label
            // carries the 1-based position.
            foreach (JsonNode u in JsonNode.Parse(File.ReadAllText(GameRun.Root + "/stubs/CreditServer/remoteconf.json"))["mergeball"]["rank_params"]["all"]["f_users"].AsArray())
                Assert.Contains(list, r => r.name == (string)u["name"] && r.value == (string)u["coins"]);
            int mine = list.FindIndex(r => r.id == me);
            Assert.Equal(data.strPt, list[mine].value);
            for (int i = 1; i < list.Count; i++) Assert.True(long.Parse(list[i - 1].value) >= long.Parse(list[i].value));
            Assert.Equal("我的排名:" + (mine + 1), F<Text>(rk, "m_TxtSelf").text);
            Assert.Equal(list[0].name, F<Text>(rk.GetComponentInChildren<CreditRankItemBase>(), "m_TxtName").text);

            string[] fs = { "m_InputName", "m_InputPhoneNum", "m_InputAddr", "m_InputComment" };
            AbstractPanel pa = Open(CreditUI.CreditPrizeAddressPanel);
            // Each value is the field name plus the user id, so a value can only come back from
            // this save. The later reads use the same instance pa, so reopening must refill that
            // object from what confirm saved.
            foreach (string f in fs) F<InputField>(pa, f).text = f + me;
            Click(pa, "m_BtnConfirm");
            Assert.False(Shown(pa));
            foreach (string f in fs) F<InputField>(pa, f).text = "";
            Open(CreditUI.CreditPrizeAddressPanel);
            Assert.Equal(fs.Select(f => f + me), fs.Select(f => F<InputField>(pa, f).text));

            Open(CreditUI.CreditPrivacyPanel);
            // OfflinePanel gets "60" as its argument, and the shop id must open an IAPPanel.
            Open(UIID.OfflinePanel, false, "60");
            Assert.IsType<IAPPanel>(Open(UIID.ShopPanel));
            Open(CreditUI.CreditPopRecordPanel);
            Open(UIID.PrivacyPanel);
            Open(UIID.StarRewardsPanel);
            Open(CreditUI.CreditPopPrizePanel);

            Transform node = set.transform.Find("m_BtnQA");
            node.position = new Vector3(12, 34, 0);
            // The guide is opened on top with a trigger, a language key and a path to the moved QA
            // button; its text must be the translated key and sit at the button's new position.
            AbstractPanel gw = Open(UIID.GuideWordsPanel, true, new TaskStartTrigger(), "PressAgaintoQuit", new UINodePathFinder(set.name + "/m_BtnQA"));
            Text words = gw.GetComponentInChildren<Text>();
            Assert.Equal(TDLanguageTable.Get("PressAgaintoQuit"), words.text);
            Assert.Equal(node.position, words.transform.position);

            Click(Open(CreditUI.CreditTopEntryPanel), "m_BtnEnter");
            Assert.True(Shown(Find<MyInfoPanel>()));

            AbstractPanel con = Open(CreditUI.CreditServerConnectPanel);
            // The condition never holds, so this call only waits. The connect panel must still be
            // open after it and closed within the next wait.
            RuleEnv.Frames(() => false, 280);
            Assert.True(Shown(con));
            RuleEnv.Frames(() => !Shown(con), 40);
            Assert.False(Shown(con));
            // Any error recorded during the whole scenario fails the test.
            Assert.Empty(RuleEnv.errors);
        }
    }
}
