/*
 * Ball variant that calls BallMgr.ForceAllBall when it touches any ball, then recycles itself
 * through the force-ball pool. Upgrade and Merge do nothing, and Appear only sets the animation
 * and body type.
 */
using System;
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class ForceBall : BallBase
    {
        private int delayTimer;
        public bool canWork = true;

        public override void Appear(int lv, bool needAnim = true, Action onFinish = null)
        {
            canWork = true;
            if (needAnim)
            {
                PlayAnim(AnimType.Apeear, onFinish, 3f);
                // The body is kinematic while the appear animation plays so the ball stays in
                // place; without the animation it is dynamic at once.
                m_Rigidbody.bodyType = UnityEngine.RigidbodyType2D.Kinematic;
            }
            else
            {
                m_Rigidbody.bodyType = UnityEngine.RigidbodyType2D.Dynamic;
            }
        }

        public override void Upgrade(bool giveScore = true)
        {

        }

        public override void Merge(bool giveScore = true)
        {

        }

        public override void Recycle()
        {
            BallMgr.S.RecycleForceBall(this);
        }

        void OnCollisionStay2D(Collision2D other)
        {
            if (canWork == false)
            {
                return;
            }

            // Any ball triggers this; its level plays no part.
            if (other.transform.GetComponent<BallBase>() != null)
            {
                BallMgr.S.ForceAllBall();
                Recycle();
            }
        }
    }
}
