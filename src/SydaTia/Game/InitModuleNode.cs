/*
 * Third startup step: loads ad data, attaches the UI data, input, common resource and guide
 * modules to the game manager, then initializes colors, sign-in and the security check, finishing
 * at once.
 */
using UnityEngine;
using SydaTia.Game;
using Ixberex;
using Log = Ixberex.Log;

namespace SydaTia.Game
{
    public class InitModuleNode : ExecuteNode
    {
        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            TSingleton<AdsMgr>.S.InitAllAdData();
            
            GameMgr.S.AddCom<UIDataModule>();
            GameMgr.S.AddCom<InputModule>();
            GameMgr.S.AddCom<CommonResModule>();
            GameMgr.S.AddCom<GuideModule>();
            
            TSingleton<ColorModule>.S.Init();
            
            TSingleton<SignSystem>.S.InitSignSystem();
            TSingleton<SecurityMgr>.S.DoSecurityChecker();

            isFinish = true;
        }
    }
}
