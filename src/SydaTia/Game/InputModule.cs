/*
 * Input module that drives two helpers from the game manager's late update. On awake it builds a
 * key-code tracker whose default handler runs the back-key exit path, and a keyboard inputter that
 * maps F1 to F6 to panel and data shortcuts. OnComAwake must run before the first OnComLateUpdate,
 * or both fields are still null when LateUpdate is called on them.
 */
using SydaTia.Game;
using Ixberex;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SydaTia.Game
{
    public class InputModule : AbstractModule
    {
        IInputter m_KeyboardInputter;
	    KeyCodeTracker m_KeyCodeTracker;

        public override void OnComLateUpdate(float dt)
        {
            m_KeyboardInputter.LateUpdate();
            m_KeyCodeTracker.LateUpdate();
        }

        protected override void OnComAwake()
        {
            m_KeyCodeTracker = new KeyCodeTracker();
            m_KeyCodeTracker.SetDefaultProcessListener(ShowBackKeydownTips);
            
            m_KeyboardInputter = new KeyboardInputter();
            // Each key fills only the second of the three callback slots; the first and third are
            // passed null.
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F1, null, OnClickF1, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F2, null, OnClickF2, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F3, null, OnClickF3, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F4, null, OnClickF4, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F5, null, OnClickF5, null);
            m_KeyboardInputter.RegisterKeyCodeMonitor(KeyCode.F6, null, OnClickF6, null);
        }

        /// <summary>
        /// Default listener of the key tracker: asks the SDK adapter to exit, then shows the
        /// localized "press again to quit" message.
        /// </summary>
        void ShowBackKeydownTips()
        {
            TMonoSingleton<WeGameSdkAdapter>.S.ExitGame(null);
            TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("PressAgaintoQuit"));
        }

        void OnClickF1()
        {
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditWheelPanel);
        }

        void OnClickF2()
        {
            // The token amount is far beyond the range of long, so it is built as a BigInteger
            // from a string; max level is then set to 50.
            PlayerInfoMgr.AddGameToken(new BigInteger("100000000000000000000000000"));
            DataClassHandler<GameData>.data.SetMaxLevel(50);
        }

        void OnClickF3()
        {
        }

        void OnClickF4()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditPopPrizePanel, null);
        }

        void OnClickF5()
        {
            // Balls are paused before the revive panel opens.
            TMonoSingleton<BallMgr>.S.GamePause(true);
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.RevivePanel);
        }

        void OnClickF6()
        {
        }

        void OnSceneLoadResult(string sceneName, bool result)
        {
            Log.i("SceneLoad:" + sceneName + " " + result);
        }
    }
}
