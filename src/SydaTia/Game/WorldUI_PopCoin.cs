/*
 * A pooled coin that scales in and then bobs up and down; the first click submits the daily
 * drop-coin mission with its reward count, tells DropCoinMgr, and recycles itself into the pool.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class WorldUI_PopCoin : WorldUIBindPos
    {
        [SerializeField] private Button m_BtnCoin;

        /// <summary>
        /// Blocks a second submission from repeated clicks; Show resets it, so a reused pooled coin
        /// can be clicked again.
        /// </summary>
        private bool m_Clicked;

        private int m_Reward;

        private void Awake()
        {
            transform.localScale = Vector3.zero;
        }

        private void OnEnable()
        {
            // Added on enable and all removed on disable, so a pooled coin that is activated again
            // holds only one listener.
            m_BtnCoin.onClick.AddListener(OnClickCoin);
        }

        private void OnDisable()
        {
            m_BtnCoin.onClick.RemoveAllListeners();
        }

        public void Show(int count)
        {
            this.m_Reward = count;
            m_Clicked = false;
            transform.localScale = Vector3.zero;
            // Kills tweens left from an earlier use of this pooled object before the new scale-up
            // starts.
            transform.DOKill();
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    // The bob starts from the position reached after scaling, moving 20 units up
                    // and back endlessly.
                    transform.DOLocalMove(transform.localPosition + Vector3.up * 20, 1f).SetLoops(-1, LoopType.Yoyo);
                });
        }

        public void Hide()
        {
            // Tweens are killed before recycling so they stop moving the pooled object.
            transform.DOKill();
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }

        private void OnClickCoin()
        {
            if (m_Clicked) return;
            m_Clicked = true;
            TSingleton<CreditServerMgr>.S.MissionSubmit(CreditUtils.GetStagedMissionId("daily_dropcoin"),
                m_Reward);
            TSingleton<DropCoinMgr>.S.AddDropGetCount(this);
            Hide();
        }
    }
}
