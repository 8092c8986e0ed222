/*
 * Settings panel: on init it wires its buttons and binds the music and vibrate toggles to
 * GameData, and each open shows the mask panel and the app version. Agreement and FAQ buttons open
 * links from CreditHttpConfig, logout opens a panel on top, and every close, by button or back
 * key, sends OnCreditSettingBack.
 */
using Ixberex;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

namespace SydaTia.Game
{
    public class SettingPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnQA;
        [SerializeField] private Button m_BtnUA;
        [SerializeField] private Button m_BtnPA;
        [SerializeField] private Button m_BtnLogout;
        [SerializeField] private Text m_TxtVer;
        [SerializeField] private ToggleButton m_ToggleButtonMusic;
        [SerializeField] private ToggleButton m_ToggleButtonVibrate;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnQA.onClick.AddListener(OnClickQA);
            m_BtnUA.onClick.AddListener(OnClickUA);
            m_BtnPA.onClick.AddListener(OnClickPA);
            m_BtnLogout.onClick.AddListener(OnClickLogout);
            // Initial states are set before the listeners are added below, so loading them does
            // not write back into GameData.
            m_ToggleButtonMusic.Toggle.isOn = DataClassHandler<GameData>.data.musicState;
            m_ToggleButtonVibrate.Toggle.isOn = DataClassHandler<GameData>.data.VibrateState;

            m_ToggleButtonMusic.Toggle.onValueChanged.AddListener(OnMusicStateChanged);
            m_ToggleButtonVibrate.Toggle.onValueChanged.AddListener(OnVariteStateChanged);
        }

        private void OnVariteStateChanged(bool isOn)
        {
            // Writes straight into the shared GameData, so other readers see the change at once.
            DataClassHandler<GameData>.data.VibrateState = isOn;
        }

        private void OnMusicStateChanged(bool isOn)
        {
            DataClassHandler<GameData>.data.musicState = isOn;
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The mask is opened as a dependent panel on each open.
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // Read on every open rather than once at init.
            m_TxtVer.text = Application.version;
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Sent after base.OnClose, so listeners hear it on every close path, including the
            // back key.
            TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditSettingBack);
        }

        void OnClickClose()
        {
            CloseSelfPanel();
        }

        void OnClickQA()
        {
            // Links are read from the config at click time, so editing the asset changes them
            // without touching this panel.
            Application.OpenURL(CreditHttpConfig.FAQ);
        }

        void OnClickUA()
        {
            Application.OpenURL(CreditHttpConfig.userAgreement);
        }
        void OnClickPA()
        {
            Application.OpenURL(CreditHttpConfig.privacyAgreement);
        }
        void OnClickLogout()
        {
            // Opens over this panel without closing it.
            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditLogoutPanel);
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickClose();
            // Closing runs the same path as the close button, and the result reports the key as
            // handled.
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
