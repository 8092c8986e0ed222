/*
 * Final startup step: logs its name and completes on its first execute, with no login work.
 */
using UnityEngine;
using Ixberex;
using Text = UnityEngine.UI.Text;

namespace SydaTia.Game
{
    public class LoginNode : ExecuteNode
    {
        public override void OnExecute()
        {
            Log.i("ExecuteNode:" + GetType().Name);
            isFinish = true;
        }
    }

}
