/*
 * Second startup step: attaches the table module on begin, then on each execute copies the
 * module's loaded flag into isFinish, so the node finishes only once tables report loaded.
 */
using UnityEngine;
using SydaTia.Game;
using Ixberex;
using Log = Ixberex.Log;

namespace SydaTia.Game
{
    public class LoadTableNode : ExecuteNode
    {
        TableModule m_TableModule;

        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);
            m_TableModule = GameMgr.S.AddCom<TableModule>();
        }

        public override void OnExecute()
        {
            isFinish = m_TableModule.isTableLoadFinish;
        }
    }
}
