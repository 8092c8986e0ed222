/*
 * Drives the BallMgr singleton through EasyTouch touches and fixed EngineLoop steps, and reads its
 * private state through reflection. The tests cover how a drag maps to the ball's x, that spawns
 * leave no ball or timer behind, that ball buttons stop listening once destroyed, and the range of
 * spawn levels. Each test's constructor calls RuleEnv.Start. The shared "Game" collection keeps
 * xUnit from running these tests in parallel with the other classes that use the same singletons.
 */
using System.Collections.Generic;
using System.Reflection;
using HedgehogTeam.EasyTouch;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Game")]
    public class BallMgrTests
    {
        public BallMgrTests() { RuleEnv.Start(); }

        /// <summary>
        /// Calls a parameterless non-public instance method of that name if one exists, and
        /// otherwise reads the field of that name. A name that is neither makes GetField return
        /// null, and the GetValue call then throws.
        /// </summary>
        static object Private(BallMgr mgr, string name)
        {
            BindingFlags f = BindingFlags.NonPublic | BindingFlags.Instance;
            MethodInfo m = typeof(BallMgr).GetMethod(name, f);
            return m != null ? m.Invoke(mgr, null) : typeof(BallMgr).GetField(name, f).GetValue(mgr);
        }

        // The finger's offset from where it went down, clamped to ±350, moves the ball in hand and the
        // guide line to ±250 local x.
        [Fact]
        public void DragMapsFingerOffsetToBallX()
        {
            BallMgr mgr = TMonoSingleton<BallMgr>.S;
            mgr.Init();
            // The test waits on the ball-in-hand field itself, so touches begin only once Init has
            // handed out a ball.
            RuleEnv.Frames(() => Private(mgr, "m_CurBallInHand") != null);
            BallBase ball = (BallBase)Private(mgr, "m_CurBallInHand");
            Assert.NotNull(ball);
            EasyTouch.RaiseTouch("down", new Vector2(100, 500));
            EasyTouch.RaiseTouch("move", new Vector2(275, 800));
            // A finger that goes down at x 100 and moves to 275 is offset by 175, half of 350, so
            // the ball sits at 125, half of 250.
            Assert.Equal(125f, ball.transform.localPosition.x, 3);
            Assert.Equal(125f, ((GameObject)Private(mgr, "m_GuideLine")).transform.localPosition.x, 3);
            // -400 is 500 left of the down point and is clamped to -350, giving -250. 1000 is 900
            // to the right, clamped to 350, giving 250.
            EasyTouch.RaiseTouch("move", new Vector2(-400, 500));
            Assert.Equal(-250f, ball.transform.localPosition.x, 3);
            EasyTouch.RaiseTouch("move", new Vector2(1000, 500));
            Assert.Equal(250f, ball.transform.localPosition.x, 3);
        }

        // A special ball taken while the next ball still appears puts that ball back; a pause right after
        // a resume stops its spawn; an appear animation schedules no more callbacks once it is over.
        [Fact]
        public void SpawnsLeaveNoBallOrTimerBehind()
        {
            BallMgr mgr = TMonoSingleton<BallMgr>.S;
            mgr.Init();
            RuleEnv.Frames(() => Private(mgr, "m_CurBallInHand") != null);
            EasyTouch.RaiseTouch("down", new Vector2(0, 500));
            EasyTouch.RaiseTouch("move", new Vector2(350, 500));
            EasyTouch.RaiseTouch("up", new Vector2(350, 500));
            // 17 steps of 1/30 s, about 0.57 s, leave the next ball still appearing when the
            // any-ball is taken.
            for (int i = 0; i < 17; i++) EngineLoop.Step(1f / 30f);
            mgr.LoadAnyBall();
            for (int i = 0; i < 30; i++) EngineLoop.Step(1f / 30f);
            Assert.IsType<AnyBall>(Private(mgr, "m_CurBallInHand"));
            // GetComponentsInChildren also returns subclasses such as AnyBall, so the exact-type
            // filter counts only plain balls. The dropped ball must be the only one left.
            Assert.Single(mgr.GetComponentsInChildren<BallBase>(), b => b.GetType() == typeof(BallBase));
            for (int i = 0; i < 90; i++) EngineLoop.Step(1f / 30f);
            // After three more seconds the Timer singleton's private m_Items list must be empty,
            // meaning no callback is still scheduled.
            Assert.Empty((System.Collections.IList)typeof(Timer).GetField("m_Items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TMonoSingleton<Timer>.S));

            // GameOver and then GameResume start a new spawn. The pause 0.3 s later must cancel
            // it, so two seconds on there is still no ball in hand.
            mgr.GameOver();
            mgr.GameResume();
            EngineLoop.Step(0.3f);
            mgr.GamePause();
            for (int i = 0; i < 60; i++) EngineLoop.Step(1f / 30f);
            Assert.Null(Private(mgr, "m_CurBallInHand"));
        }

        // A destroyed ball button no longer listens for chance changes.
        [Fact]
        public void DestroyedBallButtonStopsListening()
        {
            GameObject panel = Object.Instantiate(Resources.Load<GameObject>("UI/Panels/GamePanel/GamingPanel/GamingPanel"));
            EngineLoop.Step(1f / 30f);
            // The test reads Send's result as whether some listener took the event; the panel's
            // ball buttons are those listeners.
            Assert.True(TSingleton<EventSystem>.S.Send(EventID.OnUseAnyBall));
            // Unity's Object.Destroy takes effect at the end of the frame, hence the step before
            // sending again.
            Object.Destroy(panel);
            EngineLoop.Step(1f / 30f);
            Assert.False(TSingleton<EventSystem>.S.Send(EventID.OnUseAnyBall));
            Assert.False(TSingleton<EventSystem>.S.Send(EventID.OnUseForceBall));
        }

        [Fact]
        public void CreateLevelStaysWithinBoundsOfMaxLevel()
        {
            BallMgr mgr = TMonoSingleton<BallMgr>.S;
            // Each case is the max level, then the lowest and highest level spawned. Max 1 gives 1
            // to 4 and max 12 gives 3 to 6, while 16 and 40 both give only 7.
            foreach (int[] c in new[] { new[] { 1, 1, 4 }, new[] { 12, 3, 6 }, new[] { 16, 7, 7 }, new[] { 40, 7, 7 } })
            {
                mgr.curMaxLv = c[0];
                var seen = new SortedSet<int>();
                for (int i = 0; i < 400; i++) seen.Add((int)Private(mgr, "GetCreateLv"));
                Assert.Equal(new[] { c[1], c[2] }, new[] { seen.Min, seen.Max });
                // The count check requires every level in the range to appear among the 400 draws,
                // for example 3, 4, 5 and 6 for max 12.
                Assert.Equal(c[2] - c[1] + 1, seen.Count);
            }
        }
    }
}
