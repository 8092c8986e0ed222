/*
 * A privacy notice panel that, each time it opens, shows one of two texts chosen by the serialized
 * m_PrivacyType. Its OK button closes the panel, and that listener is attached in OnUIInit rather
 * than on each open.
 */
using Ixberex;
using TaurusXAdSdk.Api;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PrivacyPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnOk;
        /// <summary>
        /// This field is set in the inspector and read in every OnOpen, so a change made while the
        /// panel is closed takes effect the next time it opens.
        /// </summary>
        [SerializeField] private PrivacyType m_PrivacyType;
        [SerializeField] private Text m_TxtGarveren;
        [SerializeField] private Text m_TxtWebeye;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnOk.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            // Exactly one text is shown. Any type other than WebEye shows the Garveren text.
            switch (m_PrivacyType)
            {
                case PrivacyType.Garveren:
                    m_TxtWebeye.gameObject.SetActive(false);
                    m_TxtGarveren.gameObject.SetActive(true);
                    break;
                case PrivacyType.WebEye:
                    m_TxtWebeye.gameObject.SetActive(true);
                    m_TxtGarveren.gameObject.SetActive(false);
                    break;
                default:
                    m_TxtWebeye.gameObject.SetActive(false);
                    m_TxtGarveren.gameObject.SetActive(true);
                    break;
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
        }
    }
}
