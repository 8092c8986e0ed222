/*
 * Panels are registered in UIDataTable by id with a path, an AB flag and a layer. UIMgr.Open gets
 * the cached instance from GetPanel or instantiates the prefab under panelRoot, places it in
 * m_Opened by layer, shows it and reorders the hierarchy to match. ClosePanel hides a panel and
 * closes dependent panels whose last owner went away. OpenDepend links panels through their owners
 * and depends lists. KeyCodeTracker sends the back key into ProcessBackKey.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public enum EngineUI
    {
        FloatMessagePanel = 900001,
        MsgBoxPanel,
        HighlightMaskPanel,
        GuideHandPanel,
        MaskPanel,
        ColorFadeTransition,
        RatePanel,
    }

    public enum SDKUI
    {
        AdDisplayer = 910001,
        OfficialVersionAdPanel,
    }

    public enum BackKeyCodeResult
    {
        NOT_PROCESS,
        PROCESS_AND_BLOCK,
    }

    public class UIRoot
    {
        public RectTransform rootCanvas;
        public RectTransform panelRoot;
    }

    public class PanelData
    {
        /// <summary>
        /// Read when a panel is registered, so changing it affects only later registrations.
        /// </summary>
        public static string PREFIX_PATH = "Resources/UI/Panels/{0}";
        private const string RESOURCES_PREFIX = "Resources/";

        public string fullPath;
        public bool isABMode;
        public int layer;

        /// <summary>
        /// AB panels go through the ResLoader; the others are read from Resources directly.
        /// </summary>
        internal GameObject LoadPrefab(ResLoader loader)
        {
            if (isABMode)
            {
                return loader.LoadSync<GameObject>(fullPath);
            }
            // Resources.Load takes a path inside a Resources folder, so "Resources/UI/Panels/Shop"
            // becomes "UI/Panels/Shop".
            return Resources.Load<GameObject>(fullPath.StartsWith(RESOURCES_PREFIX) ? fullPath.Substring(RESOURCES_PREFIX.Length) : fullPath);
        }
    }

    public class PageData
    {
        public static string PREFIX_PATH = "Resources/UI/Panels/{0}";
    }

    public static class UIDataTable
    {
        private static bool m_IsABMode;
        private static Dictionary<int, PanelData> m_PanelDataMap = new Dictionary<int, PanelData>();

        public static void SetABMode(bool isABMode)
        {
            m_IsABMode = isABMode;
        }

        /// <summary>
        /// The path is fixed with the PREFIX_PATH of the moment; a panel is in AB mode only when AB
        /// mode is on and its own flag is set. Layer 0 is drawn over layer 1.
        /// </summary>
        public static void AddPanelData<T>(T uiID, Type panelType, string path, bool isABMode, int layer) where T : IConvertible
        {
            PanelData data = new PanelData();
            data.fullPath = string.Format(PanelData.PREFIX_PATH, path);
            // SetABMode has to be called before registering; the result is fixed per panel.
            data.isABMode = m_IsABMode && isABMode;
            data.layer = layer;
            // Registering an id again replaces its data; an enum id becomes its underlying number.
            m_PanelDataMap[Convert.ToInt32(uiID)] = data;
        }

        internal static PanelData Get(int uiID)
        {
            PanelData data;
            // Returns null for an unregistered id.
            m_PanelDataMap.TryGetValue(uiID, out data);
            return data;
        }
    }

    /// <summary>
    /// Keeps one instance per panel id under UIRoot/PanelRoot; a closed panel is hidden and reused.
    /// Open panels are ordered by layer (a smaller number above, top panels above all), then by the
    /// time they were opened.
    /// </summary>
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        /// <summary>
        /// Below layer 0, so a top panel sorts above panels of layer 0 and higher.
        /// </summary>
        private const int TOP_LAYER = -1;

        private UIRoot m_UIRoot;
        private ResLoader m_Loader;
        private Dictionary<int, AbstractPanel> m_Panels = new Dictionary<int, AbstractPanel>();
        /// <summary>
        /// Open panels from bottom to top; layers never increase along the list.
        /// </summary>
        private List<AbstractPanel> m_Opened = new List<AbstractPanel>();

        public UIRoot uiRoot
        {
            get { return m_UIRoot; }
        }

        public override void OnSingletonInit()
        {
            m_Loader = ResLoader.Allocate("UIMgr");
            GameObject root = new GameObject("UIRoot", typeof(RectTransform));
            DontDestroyOnLoad(root);
            root.AddComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280);
            GameObject panelRoot = new GameObject("PanelRoot", typeof(RectTransform));
            panelRoot.transform.SetParent(root.transform, false);
            m_UIRoot = new UIRoot();
            m_UIRoot.rootCanvas = root.GetComponent<RectTransform>();
            m_UIRoot.panelRoot = panelRoot.GetComponent<RectTransform>();
        }

        public AbstractPanel OpenPanel<T>(T uiID, Action<AbstractPanel> listener = null, params object[] args) where T : IConvertible
        {
            return Open(Convert.ToInt32(uiID), false, listener, args);
        }

        public AbstractPanel OpenTopPanel<T>(T uiID, Action<AbstractPanel> listener = null, params object[] args) where T : IConvertible
        {
            return Open(Convert.ToInt32(uiID), true, listener, args);
        }

        public void ClosePanelAsUIID<T>(T uiID) where T : IConvertible
        {
            int id = Convert.ToInt32(uiID);
            AbstractPanel panel = m_Opened.Find(p => p.panelID == id);
            if (panel != null)
            {
                ClosePanel(panel);
            }
        }

        /// <summary>
        /// True while an open panel of a layer drawn above the given panel's layer covers it.
        /// </summary>
        public bool HasTopPanelInPanel<T>(T uiID) where T : IConvertible
        {
            int id = Convert.ToInt32(uiID);
            int index = m_Opened.FindIndex(p => p.panelID == id);
            if (index < 0)
            {
                return false;
            }
            // Later entries are drawn above, so any with a smaller layer covers the panel.
            // Example: layers 1, 1, 0 with the panel first gives true through the third entry.
            for (int i = index + 1; i < m_Opened.Count; i++)
            {
                if (m_Opened[i].layer < m_Opened[index].layer)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The id of the topmost open panel other than except (default(T) when there is none);
        /// ignoreDepend skips panels that are only open as another panel's dependency.
        /// </summary>
        public T FindTopPanel<T>(AbstractPanel except, bool ignoreDepend)
        {
            for (int i = m_Opened.Count - 1; i >= 0; i--)
            {
                AbstractPanel panel = m_Opened[i];
                if (panel != except && !(ignoreDepend && panel.isDepend))
                {
                    // The int id is turned back into T with Convert.ChangeType.
                    return (T)Convert.ChangeType(panel.panelID, typeof(T));
                }
            }
            return default(T);
        }

        private AbstractPanel Open(int id, bool top, Action<AbstractPanel> listener, object[] args)
        {
            AbstractPanel panel = GetPanel(id);
            if (panel == null)
            {
                // Unregistered or failed panels return null and the listener is not called.
                return null;
            }
            // Removing first lets a reopened panel move to the top of its layer group.
            m_Opened.Remove(panel);
            panel.layer = top ? TOP_LAYER : UIDataTable.Get(id).layer;
            // Inserted after the last panel with an equal or larger layer. Example: with A (layer
            // 1) then B (layer 0) open, opening C with layer 1 gives A, C, B, so B stays above; a
            // top panel (-1) goes last.
            int index = m_Opened.FindLastIndex(p => p.layer >= panel.layer) + 1;
            m_Opened.Insert(index, panel);
            // Show runs even when the panel was already open, passing the new args to OpenPanel
            // again.
            Show(panel, args);
            if (listener != null)
            {
                listener(panel);
            }
            return panel;
        }

        /// <summary>
        /// Opens a panel right below its owner; it stays open while any owner is open and sits by
        /// the latest one.
        /// </summary>
        internal AbstractPanel OpenDepend(AbstractPanel owner, int id)
        {
            AbstractPanel panel = GetPanel(id);
            // When the owner is not open, nothing is linked or shown and the panel (possibly null)
            // is returned as is.
            if (panel == null || !m_Opened.Contains(owner))
            {
                return panel;
            }
            // Remove then Add keeps each link once and moves it to the end, so the newest owner is
            // last.
            panel.owners.Remove(owner);
            panel.owners.Add(owner);
            owner.depends.Remove(panel);
            owner.depends.Add(panel);
            PlaceDepend(panel);
            Show(panel, null);
            return panel;
        }

        private void PlaceDepend(AbstractPanel panel)
        {
            // The newest owner decides the place: directly below it, on the same layer.
            AbstractPanel owner = panel.owners[panel.owners.Count - 1];
            m_Opened.Remove(panel);
            panel.layer = owner.layer;
            m_Opened.Insert(m_Opened.IndexOf(owner), panel);
            SortSiblings();
        }

        private void Show(AbstractPanel panel, object[] args)
        {
            panel.gameObject.SetActive(true);
            SortSiblings();
            // Null args become an empty array.
            panel.OpenPanel(args ?? new object[0]);
        }

        internal void ClosePanel(AbstractPanel panel)
        {
            // A panel that is not open is ignored, which also stops the recursion below from
            // closing a panel twice.
            if (!m_Opened.Remove(panel))
            {
                return;
            }
            panel.ClosePanel();
            // Walks a copy because the recursive close edits these lists; an open depend that
            // still has owners moves below the newest remaining one.
            foreach (AbstractPanel depend in panel.depends.ToArray())
            {
                depend.owners.Remove(panel);
                if (depend.owners.Count == 0)
                {
                    ClosePanel(depend);
                }
                else if (m_Opened.Contains(depend))
                {
                    PlaceDepend(depend);
                }
            }
            panel.depends.Clear();
            // Unlinks from the other side, so a depend closed directly no longer counts as its
            // owners' depend.
            foreach (AbstractPanel owner in panel.owners)
            {
                owner.depends.Remove(panel);
            }
            panel.owners.Clear();
            // Hidden, not destroyed: m_Panels keeps the instance for the next Open.
            panel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Gives the back key to the open panels from the top down until one blocks it.
        /// </summary>
        internal bool ProcessBackKey()
        {
            for (int i = m_Opened.Count - 1; i >= 0; i--)
            {
                // A handler may close panels, so the index is checked against the shrinking list.
                if (i < m_Opened.Count && m_Opened[i].OnBackKeyDown() == BackKeyCodeResult.PROCESS_AND_BLOCK)
                {
                    return true;
                }
            }
            return false;
        }

        private void SortSiblings()
        {
            foreach (AbstractPanel panel in m_Opened)
            {
                // Sending each panel last in list order leaves the hierarchy in the same order,
                // and UGUI draws later siblings on top.
                panel.transform.SetAsLastSibling();
            }
        }

        private AbstractPanel GetPanel(int id)
        {
            AbstractPanel panel;
            // A destroyed Unity object compares equal to null, so a cached panel that was
            // destroyed is built again.
            if (m_Panels.TryGetValue(id, out panel) && panel != null)
            {
                return panel;
            }
            PanelData data = UIDataTable.Get(id);
            if (data == null)
            {
                Log.w("UIMgr: panel {0} is not registered", id);
                return null;
            }
            GameObject prefab = data.LoadPrefab(m_Loader);
            if (prefab == null)
            {
                Log.e("UIMgr: no prefab at {0}", data.fullPath);
                return null;
            }
            GameObject go = Instantiate(prefab, m_UIRoot.panelRoot);
            go.name = prefab.name;
            panel = go.GetComponent<AbstractPanel>();
            if (panel == null)
            {
                Log.e("UIMgr: {0} has no panel script", data.fullPath);
                // An instance without an AbstractPanel is destroyed and not cached, so the next
                // Open tries again.
                Destroy(go);
                return null;
            }
            panel.panelID = id;
            m_Panels[id] = panel;
            return panel;
        }
    }

    /// <summary>
    /// The back key goes to the open panels first, and to the default listener when none blocks it.
    /// </summary>
    public class KeyCodeTracker
    {
        private Action m_DefaultProcessListener;

        public void SetDefaultProcessListener(Action listener)
        {
            m_DefaultProcessListener = listener;
        }

        /// <summary>
        /// KeyCodeTracker is no MonoBehaviour, so whoever owns it has to call LateUpdate each
        /// frame.
        /// </summary>
        public void LateUpdate()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }
            // Reading UIMgr.S creates the UI manager and its root if none exists yet.
            if (!TMonoSingleton<UIMgr>.S.ProcessBackKey() && m_DefaultProcessListener != null)
            {
                m_DefaultProcessListener();
            }
        }
    }
}
