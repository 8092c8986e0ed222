/*
 * First startup step: initializes the resource manager and app config, seeds the random helper
 * from the current time, then finishes within the same call.
 */
using UnityEngine;
using SydaTia.Game;
using Ixberex;
using Log = Ixberex.Log;

namespace SydaTia.Game
{
    public class InitEnvironmentNode : ExecuteNode
    {
        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);
            
            TMonoSingleton<ResMgr>.S.InitResMgr();
            AppConfig.S.InitAppConfig();
            
            // Ticks is a long; the int cast keeps only its low 32 bits.
            RandomHelper.seed = (int)System.DateTime.Now.Ticks;
            bool dumptofile = AppConfig.S.dumpToFile;

            isFinish = true;
        }
    }
}
