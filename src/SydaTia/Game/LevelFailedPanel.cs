/*
 * A level-failed panel that shows a mixed-view ad under the "FailMixView" binding. The ad is bound
 * in OnUIInit and shown on each open. It is hidden on close, on the offline-return event, and when
 * the ad is clicked unless the credit offline panel is on top. The close button also resumes the
 * game through BallMgr.
 */
using Ixberex;
using TaurusXAdSdk.Api;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class LevelFailedPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private AdMixViewView m_ADView;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_ADView.BindAdInterface("FailMixView");
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen();
            RegisterEvent<SDKEventID>(SDKEventID.OnMixViewViewClicked, OnClick);
            RegisterEvent<CreditEventID>(CreditEventID.OnOfflineBack, OnOfflineBack);

            // The anchored y is truncated to an int before taking its absolute value, so -320.7
            // becomes 320. That distance is passed as the ad's offset from the top.
            var height = Mathf.Abs((int)m_ADView.GetComponent<RectTransform>().anchoredPosition.y);

            m_ADView.ShowAd(0, height, AdPosition.Top);
        }

        protected override void OnClose()
        {
            m_ADView.HideAd();
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        void OnClickClose()
        {
            CloseSelfPanel();
            // Play resumes after the close request.
            TMonoSingleton<BallMgr>.S.GameResume();
        }

        void OnClick(int key, params object[] param)
        {
            // When the credit offline panel is on top, the click leaves the ad visible.
            if (TMonoSingleton<UIMgr>.S.FindTopPanel<int>(null, true) == (int)CreditUI.CreditOfflinePanel)
                return;
            m_ADView.HideAd();
        }

        private void OnOfflineBack(int key, params object[] args)
        {
            m_ADView.HideAd();
        }
    }
}
