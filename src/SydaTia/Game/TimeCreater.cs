/*
 * Counts down a jittered interval fed by Tick's delta time and calls the virtual Create hook each
 * time it runs out, then starts again. Reset picks the base ±5%, so a base of 10 gives 9.5 to
 * 10.5.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class TimeCreater
    {
        //创建间隔
        private float m_BaseTime;
        //计时器
        private float m_CalcTimer;
        //定时器是否初始化
        private bool isInit;
        public TimeCreater(float time)
        {
            Init(time);
        }

        public void Init(float time)
        {
            m_BaseTime = time;
            Reset();
            isInit = true;
        }

        //间隔计时 dt:deltatime
        public void Tick(float dt)
        {
            if(!isInit)
                return;
            // With a base of 0 or less the countdown starts at or below 0, so Tick never counts or
            // fires.
            if (m_CalcTimer > 0)
            {
                m_CalcTimer -= dt;
                if (m_CalcTimer <= 0)
                {
                    Reset();
                    Create();
                }
            }
        }

        //重置计时时间
        public void Reset()
        {
            m_CalcTimer = m_BaseTime + RandomHelper.Range(-m_BaseTime * 0.05f, m_BaseTime * 0.05f);
        }

        /// <summary>
        /// The new base applies at the next Reset; the running countdown is kept.
        /// </summary>
        public void ResetCreateTime(float time)
        {
            m_BaseTime = time;
            
        }

        /// <summary>
        /// Makes the next Tick with dt of at least 0.1 fire Create.
        /// </summary>
        public void Alloe()
        {
            m_CalcTimer = 0.1f;
        }
        //在Reset执行时创建接口
        public virtual void Create()
        {
            
        }
    }
}
