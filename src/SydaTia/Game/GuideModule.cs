/*
 * Declares the trigger contract used by guide steps, and a module that starts a task-start trigger
 * with parameter 1 when it wakes. When that trigger reports ready, the module opens the guide
 * words panel on top, aimed at the main panel's task button.
 */
using System;
using Ixberex;

namespace SydaTia.Game
{
    public interface ITrigger
    {
        bool isReady { get; }
        void SetParam(object[] param);
        void Start(Action<bool, ITrigger> l);
        void Stop();
    }

    /// <summary>
    /// Starts the guide triggers; a trigger that reports ready is stopped and its guide words shown.
    /// </summary>
    public class GuideModule : AbstractModule
    {
        protected override void OnComAwake()
        {
            StartTrigger(new TaskStartTrigger(), 1);
        }

        private void StartTrigger(ITrigger trigger, params object[] param)
        {
            // The parameters are set before Start, so the trigger has them when it begins.
            trigger.SetParam(param);
            trigger.Start(OnTriggerResult);
        }

        private void OnTriggerResult(bool ready, ITrigger trigger)
        {
            // A not-ready result is ignored, and the trigger is not stopped.
            if (!ready) return;
            trigger.Stop();
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.GuideWordsPanel, null, trigger, "GuideTaskStart", new UINodePathFinder("MainPanel/m_BtnTask"));
        }
    }
}
