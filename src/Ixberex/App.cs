/*
 * Starts the app and drives the per-frame modules. ApplicationMgr registers the static panels,
 * shows the logo and adds the start-process module to GameMgr. When that module's nodes are all
 * done, the splash panel opens with InitGameplay as its argument. GameMgr creates modules, awakes
 * each one as it is added, and ticks them in Update and LateUpdate. AbstractStartProcess walks its
 * node list over frames, AppConfig reads settings from a JSON resource, and the FSM and entity
 * types hold no logic here.
 */
using System;
using System.Collections.Generic;
using LitJson;
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The start: logo, then the start process, then the splash panel, whose close starts play.
    /// Also forwards the application events through the EventSystem.
    /// </summary>
    public class ApplicationMgr : TMonoSingleton<ApplicationMgr>
    {
        public override void OnSingletonInit()
        {
            // This runs before the logo opens, so UIMgr already knows the static panels.
            UIDataModule.RegisterStaticPanel();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.LogoPanel);
            // AddCom awakes the module, which builds its node list, before StartProcess sets the
            // finish callback. The run itself begins on the next Update.
            GameMgr.S.AddCom<StartProcessModule>().StartProcess(OnStartProcessFinish);
        }

        private void OnStartProcessFinish()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.SplashPanel, null, (Action)TMonoSingleton<GameplayMgr>.S.InitGameplay);
        }

        private void OnApplicationPause(bool pause)
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationPauseChange, pause);
        }

        private void OnApplicationFocus(bool focus)
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationFocusChange, focus);
        }

        private void OnApplicationQuit()
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationQuit);
            // The quit event is sent before the flag is set, so listeners still see the flag
            // cleared.
            MonoSingleton.isApplicationQuit = true;
        }
    }

    /// <summary>
    /// Holds the modules: each is awoken when added, then ticked every frame in the order added.
    /// </summary>
    public class GameMgr : TMonoSingleton<GameMgr>
    {
        private List<AbstractModule> m_Modules = new List<AbstractModule>();

        /// <summary>
        /// The module is awoken before it is returned, so any setup a caller does after AddCom runs
        /// after OnComAwake.
        /// </summary>
        public T AddCom<T>() where T : AbstractModule, new()
        {
            T com = new T();
            m_Modules.Add(com);
            com.AwakeCom();
            return com;
        }

        private void Update()
        {
            // Count is read on each pass, so a module added during a tick is ticked in the same
            // frame.
            for (int i = 0; i < m_Modules.Count; i++)
            {
                m_Modules[i].OnComUpdate(Time.deltaTime);
            }
        }

        private void LateUpdate()
        {
            for (int i = 0; i < m_Modules.Count; i++)
            {
                m_Modules[i].OnComLateUpdate(Time.deltaTime);
            }
        }
    }

    public abstract class AbstractModule
    {
        internal void AwakeCom()
        {
            OnComAwake();
        }

        protected virtual void OnComAwake()
        {
        }

        public virtual void OnComUpdate(float dt)
        {
        }

        public virtual void OnComLateUpdate(float dt)
        {
        }
    }

    /// <summary>
    /// Runs the appended nodes one after another once started: OnBegin once, then OnExecute each
    /// frame until the node reports isFinish. Nodes that finish at once all run in one frame.
    /// </summary>
    public abstract class AbstractStartProcess : AbstractModule
    {
        private List<ExecuteNode> m_Nodes = new List<ExecuteNode>();
        private int m_Index;
        private bool m_NodeBegun;
        private Action m_OnFinish;
        private bool m_Running;

        protected override void OnComAwake()
        {
            InitExechuteContainer();
        }

        protected abstract void InitExechuteContainer();

        protected void Append(ExecuteNode node)
        {
            m_Nodes.Add(node);
        }

        /// <summary>
        /// This starts nothing itself; the nodes begin on the next OnComUpdate. With no nodes, that
        /// update calls onFinish at once.
        /// </summary>
        public void StartProcess(Action onFinish)
        {
            m_OnFinish = onFinish;
            m_Running = true;
        }

        public override void OnComUpdate(float dt)
        {
            // The loop keeps finished nodes from costing a frame each. Take node A, which finishes
            // in OnBegin, and node B, which needs three executes. Frame one begins A, moves on,
            // then begins and executes B. B finishes and onFinish runs on frame three.
            while (m_Running)
            {
                if (m_Index >= m_Nodes.Count)
                {
                    // The flag is cleared before the callback, so later updates stay idle even if
                    // onFinish causes one.
                    m_Running = false;
                    if (m_OnFinish != null)
                    {
                        m_OnFinish();
                    }
                    return;
                }
                ExecuteNode node = m_Nodes[m_Index];
                if (!m_NodeBegun)
                {
                    m_NodeBegun = true;
                    node.OnBegin();
                }
                // A node that finishes in OnBegin skips OnExecute.
                if (!node.isFinish)
                {
                    node.OnExecute();
                }
                if (!node.isFinish)
                {
                    return;
                }
                m_Index++;
                m_NodeBegun = false;
            }
        }
    }

    public class ExecuteNode
    {
        public bool isFinish { get; set; }

        public virtual void OnBegin()
        {
        }

        public virtual void OnExecute()
        {
        }
    }

    /// <summary>
    /// Settings from Resources Config/AppConfig.json; the defaults hold until it is loaded.
    /// </summary>
    public class AppConfig : TSingleton<AppConfig>
    {
        private string m_Channel = "official";
        private bool m_DumpToFile;
        private string m_AdAppId = "";

        public string channel
        {
            get { return m_Channel; }
        }

        public bool dumpToFile
        {
            get { return m_DumpToFile; }
        }

        public string adAppId
        {
            get { return m_AdAppId; }
        }

        public void InitAppConfig()
        {
            // When the asset is missing, the fields keep their defaults.
            TextAsset asset = Resources.Load<TextAsset>("Config/AppConfig");
            if (asset == null)
            {
                Log.e("AppConfig not found.");
                return;
            }
            JsonData json = JsonMapper.ToObject(asset.text);
            // Each key is cast to its field's type: channel and adAppId must be strings and
            // dumpToFile a boolean.
            m_Channel = (string)json["channel"];
            m_DumpToFile = (bool)json["dumpToFile"];
            m_AdAppId = (string)json["adAppId"];
        }
    }

    public class EntityBase
    {
        public int EntityID { get; set; }

        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class FSMStateMachine<T>
    {
        public FSMStateMachine(T owner)
        {
        }

        public FSMStateFactory<T> stateFactory { get; set; }

        public void UpdateState(float deltaTime)
        {
        }
    }

    public class FSMStateFactory<T>
    {
        public FSMStateFactory(bool alwaysCreate)
        {
        }
    }
}
