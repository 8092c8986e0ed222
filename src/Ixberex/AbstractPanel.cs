/*
 * Defines the panel life cycle that UIMgr drives, an animated variant, and floating toast
 * messages. UIMgr calls OpenPanel, which runs OnUIInit on the first open only and then OnOpen and
 * OnPanelOpen with the open arguments. ClosePanel runs OnClose and then drops every event the
 * panel registered through RegisterEvent. A panel asks UIMgr to close it or to open depend panels
 * tied to it. FloatMessage opens FloatMessagePanel with one text per call, and that panel counts
 * its live messages so it can close itself.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// A panel opened through UIMgr: OnUIInit once, OnOpen and OnPanelOpen on every open, OnClose on
    /// close. Events registered with RegisterEvent and the depend panels end when it closes.
    /// </summary>
    public abstract class AbstractPanel : MonoBehaviour
    {
        internal int panelID;
        internal int layer;
        /// <summary>
        /// Panels this one was opened as a depend of; when the list has any entry, isDepend is
        /// true.
        /// </summary>
        internal List<AbstractPanel> owners = new List<AbstractPanel>();
        internal List<AbstractPanel> depends = new List<AbstractPanel>();

        private bool m_IsInited;
        private ResLoader m_Loader;
        private List<KeyValuePair<int, OnEvent>> m_Events = new List<KeyValuePair<int, OnEvent>>();

        internal bool isDepend
        {
            get { return owners.Count > 0; }
        }

        /// <summary>
        /// The flag is set before OnUIInit runs, so no later open inits again, not even one started
        /// from inside OnUIInit.
        /// </summary>
        internal void OpenPanel(object[] args)
        {
            if (!m_IsInited)
            {
                m_IsInited = true;
                OnUIInit();
            }
            OnOpen();
            OnPanelOpen(args);
        }

        /// <summary>
        /// OnClose runs while the events are still registered. The list is cleared afterwards so a
        /// reopened panel starts with none.
        /// </summary>
        internal void ClosePanel()
        {
            OnClose();
            foreach (KeyValuePair<int, OnEvent> pair in m_Events)
            {
                TSingleton<EventSystem>.S.UnRegister(pair.Key, pair.Value);
            }
            m_Events.Clear();
        }

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnClose()
        {
        }

        public virtual BackKeyCodeResult OnBackKeyDown()
        {
            return BackKeyCodeResult.NOT_PROCESS;
        }

        protected void CloseSelfPanel()
        {
            TMonoSingleton<UIMgr>.S.ClosePanel(this);
        }

        protected AbstractPanel OpenDependPanel<T>(T uiID, int sortOffset = -1) where T : IConvertible
        {
            return TMonoSingleton<UIMgr>.S.OpenDepend(this, Convert.ToInt32(uiID));
        }

        /// <summary>
        /// A registration is recorded only when the EventSystem accepts it, with the key stored as
        /// an int, so ClosePanel unregisters exactly those.
        /// </summary>
        public void RegisterEvent<T>(T key, OnEvent fun) where T : IConvertible
        {
            if (TSingleton<EventSystem>.S.Register(key, fun))
            {
                m_Events.Add(new KeyValuePair<int, OnEvent>(Convert.ToInt32(key), fun));
            }
        }

        /// <summary>
        /// The loader is made on the first call and named after the concrete panel type, then
        /// reused for every later sprite.
        /// </summary>
        protected Sprite FindSprite(string spriteName)
        {
            if (m_Loader == null)
            {
                m_Loader = ResLoader.Allocate(GetType().Name);
            }
            return m_Loader.LoadSync<Sprite>(spriteName);
        }
    }

    /// <summary>
    /// Scales in on open; HideSelfWithAnim scales out and then calls OnPanelHideComplete.
    /// </summary>
    public abstract class AbstractAnimPanel : AbstractPanel
    {
        private const float ANIM_TIME = 0.25f;

        protected override void OnPanelOpen(params object[] args)
        {
            // Killing the tweens first makes a reopen in mid-tween restart from half size. OutBack
            // overshoots just past full size before it settles. A subclass that overrides
            // OnPanelOpen must call this to keep the scale-in.
            transform.DOKill();
            transform.localScale = Vector3.one * 0.5f;
            transform.DOScale(Vector3.one, ANIM_TIME).SetEase(Ease.OutBack);
        }

        protected override void OnClose()
        {
            // Killing here also drops a running hide, so OnPanelHideComplete does not fire for a
            // panel closed in mid-hide. The reset undoes a finished hide to zero scale.
            transform.DOKill();
            transform.localScale = Vector3.one;
        }

        protected void HideSelfWithAnim()
        {
            transform.DOKill();
            transform.DOScale(Vector3.zero, ANIM_TIME).OnComplete(OnPanelHideComplete);
        }

        protected virtual void OnPanelHideComplete()
        {
        }
    }

    /// <summary>
    /// A panel with no script of its own, such as the logo and the mask.
    /// </summary>
    public class SimplePanel : AbstractPanel
    {
    }

    public class FloatMessage
    {
        public void ShowMsg(string msg)
        {
            TMonoSingleton<UIMgr>.S.OpenPanel(EngineUI.FloatMessagePanel, null, msg);
        }
    }

    /// <summary>
    /// Each message is a copy of m_TxtMsg that floats up and fades out; the panel closes with the
    /// last one.
    /// </summary>
    public class FloatMessagePanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtMsg;

        private int m_ShowCount;

        protected override void OnUIInit()
        {
            // The template stays hidden; only its copies are shown.
            m_TxtMsg.gameObject.SetActive(false);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            Text txt = Instantiate(m_TxtMsg, m_TxtMsg.transform.parent);
            txt.name = "Msg";
            txt.text = args[0].ToString();
            txt.gameObject.SetActive(true);
            // Counts the messages still on screen; the callback of each fade lowers it.
            m_ShowCount++;
            // The rise lasts 2 s and the fade starts at 1.2 s and lasts 0.8 s, so both end
            // together at 2 s.
            txt.transform.DOLocalMoveY(txt.transform.localPosition.y + 150, 2f);
            txt.DOFade(0, 0.8f).SetDelay(1.2f).OnComplete(() =>
            {
                Destroy(txt.gameObject);
                // Only the last message to finish closes the panel. With three messages shown, the
                // fades take the count to 2, 1 and 0, and only the third one closes it.
                if (--m_ShowCount == 0)
                {
                    CloseSelfPanel();
                }
            });
        }
    }
}
