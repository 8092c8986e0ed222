/*
 * A purchase panel with a close button and tab toggles. The close listener is added on each open
 * and removed on close, so only one copy stays attached while the panel is open. ChangeToggle
 * switches tabs by turning on the toggle at the given index, which must be within m_Toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

using Object = UnityEngine.Object;
using System;
namespace SydaTia.Game
{
    /// <summary>
    /// 内购
    /// </summary>
    public class IAPPanel : AbstractAnimPanel
    {
        [Header("MyFields")]
        [SerializeField] Button m_BtnCloseUI;
        [SerializeField] Toggle[] m_Toggles;
        [SerializeField] Text m_Title, m_GemTabText, m_MemberTabText, m_ProTabText;

        protected override void OnUIInit()
        {
            base.OnUIInit();

        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            m_BtnCloseUI.onClick.AddListener(OnClickCloseBtn);

        }

        protected override void OnClose()
        {
            base.OnClose();

            // RemoveAllListeners also clears any other listeners attached to this button.
            m_BtnCloseUI.onClick.RemoveAllListeners();
        }

        #region OnClick
        void OnClickCloseBtn(){
            CloseSelfPanel();
        }
        #endregion

        #region MyRegion
        public void ChangeToggle(int index)
        {
            m_Toggles[index].isOn = true;
        }
        #endregion

    }
}
