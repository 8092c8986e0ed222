/*
 * Prepares each rule test by resetting the engine loop and shared singletons, pointing the data
 * path at the fixture's resource copy and a fresh temporary save folder, then reloading the ball
 * and credit tables and both saved data classes. Table, Frames and Listen are helpers the tests
 * call after Start to build table bytes, advance time and record events. Error log lines collect
 * in errors throughout, and the list is emptied only at the end of Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Ixberex;
using SydaTia.Game;
using UnityEngine;

namespace Game.Tests
{
    // Set-up of the rule tests: a fresh engine, save folder and shared singletons; resources from a copy of
    // src/Resources whose config points at the server stand-in.
    static class RuleEnv
    {
        public static readonly List<string> errors = new List<string>();

        /// <summary>
        /// A static constructor runs once per process, so the handler is added a single time
        /// however many tests call Start.
        /// </summary>
        static RuleEnv()
        {
            Debug.onLog += (type, msg) => { if (type == "Error") errors.Add(msg); };
        }

        public static void Start()
        {
            EngineLoop.Reset();
            // Setting each static m_Instance back to null keeps a singleton built in an earlier
            // test from carrying its state into this one.
            foreach (Type t in new[] { typeof(TSingleton<EventSystem>), typeof(TSingleton<CreditServerMgr>), typeof(TSingleton<CreditTaskMgr>), typeof(TSingleton<CreditRemoteConfMgr>) })
                t.GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (string e in new[] { "On_TouchDown", "On_TouchUp" })
                typeof(HedgehogTeam.EasyTouch.EasyTouch).GetField(e, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Application.dataPath = ServerFixture.DataPath;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "t2save_" + Guid.NewGuid().ToString("N"));
            // Tables are parsed from the copied resources before the saved data loads, so the data
            // sees the real table contents.
            foreach (TDTableMetaData m in new[] { TDBallInfoTable.metaData, TDCoinsRewardTable.metaData, TDCoinsRewardLowTable.metaData, TDCreditTaskTable.metaData, TDCreditAchievementTable.metaData, TDCreditSignTable.metaData })
                m.onParse(Resources.Load<TextAsset>("Table/" + m.tableName).bytes);
            DataClassHandler<GameData>.Load();
            DataClassHandler<CreditLocalData>.Load();
            // Clearing last means that errors logged while loading don't count against the test's
            // own assertions.
            errors.Clear();
        }

        // Rows of a table, the columns separated by commas.
        public static byte[] Table(params string[] rows)
        {
            // For example, Table("Id,Radius", "4,0.7") yields the bytes of "Id\tRadius\n4\t0.7".
            return Encoding.UTF8.GetBytes(string.Join("\n", rows).Replace(",", "\t"));
        }

        public static void Frames(Func<bool> done, int max = 60)
        {
            // The done check runs before each step, so it stops as soon as the condition holds; at
            // the default 60 steps of 1/30 s it covers two simulated seconds, and it returns
            // without failing if done never becomes true.
            for (int i = 0; i < max && !done(); i++) EngineLoop.Step(1f / 30f);
        }

        // Lists the events of these ids as they are sent.
        public static List<int> Listen(params int[] ids)
        {
            List<int> got = new List<int>();
            // Each handler appends the id it was called with, so the list fills in send order for
            // the caller to inspect later.
            foreach (int id in ids) TSingleton<EventSystem>.S.Register(id, (k, p) => got.Add(k));
            return got;
        }
    }
}
