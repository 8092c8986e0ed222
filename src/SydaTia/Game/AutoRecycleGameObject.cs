/*
 * Returns its GameObject to the pool m_DelayTime seconds after each enable, timed on the scaled
 * timer. Setting delayTime restarts the countdown, and disabling the object cancels it.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class AutoRecycleGameObject : MonoBehaviour
    {
        [SerializeField]
        private float m_DelayTime = 1.0f;
        /// <summary>
        /// -1 means no timer is pending; only ids above zero count as live.
        /// </summary>
        private int m_Timer = -1;

        public float delayTime
        {
            get
            {
                return m_DelayTime;
            }
            set
            {
                m_DelayTime = value;
                StartTimer();
            }
        }

        void OnEnable()
        {
            StartTimer();
        }

        void StartTimer()
        {
            // Cancelling first keeps a single pending timer when the delay changes while one is
            // running.
            if (m_Timer > 0)
            {
                CancelTimer();
            }

            m_Timer = Timer.S.Post2Scale(OnTimerTick, m_DelayTime);
        }

        void OnTimerTick(int tick)
        {
            CancelTimer();
            GameObjectPoolMgr.S.Recycle(gameObject);
        }

        void OnDisable()
        {
            CancelTimer();
        }

        void CancelTimer()
        {
            if (MonoSingleton.isApplicationQuit)
            {
                return;
            }

            if (m_Timer > 0)
            {
                Timer.S.Cancel(m_Timer);
                m_Timer = -1;
            }
        }
    }
}
