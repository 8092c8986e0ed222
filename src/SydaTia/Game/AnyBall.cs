/*
 * Wildcard ball that raises any ball it touches by one level without awarding score, then recycles
 * itself. Its own Upgrade and Merge do nothing. Appear skips level and skin setup and only sets
 * the animation and body type.
 */
using System;
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class AnyBall : BallBase
    {
        private int delayTimer;
        public bool canWork = true;

        public override void Appear(int lv, bool needAnim = true, Action onFinish = null)
        {
            canWork = true;
            if (needAnim)
            {
                PlayAnim(AnimType.Apeear, onFinish, 3f);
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
            BallMgr.S.RecycleAnyBall(this);
        }

        void OnCollisionStay2D(Collision2D other)
        { 
            if(canWork == false)
            {
                return;
            }

            if (other.transform.GetComponent<BallBase>() != null)
            {
                BallBase item = other.transform.GetComponent<BallBase>();
                // Marking the other ball as holder is what lets BallBase.Upgrade act on it.
                // isUnderMerge keeps that ball out of new merges until Merge or Recycle clears the
                // flag.
                item.isUnderMerge = true;
                isHolder = false;
                item.isHolder = true;
                item.Upgrade(false);
                Recycle();
                // This latch stops contact that lasts past recycling from triggering a second
                // upgrade; Appear sets it back.
                canWork = false;
            }
        }
    }
}
