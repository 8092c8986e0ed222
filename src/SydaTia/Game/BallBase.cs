/*
 * A droppable ball in a merge game. Appear applies the table config and skin for the ball's level.
 * When two balls of equal level touch, both are flagged as merging and the lower one becomes the
 * holder. The other ball slides onto it and is recycled, and the holder's Upgrade raises its level
 * and runs Merge, which refreshes config, plays effects, saves and awards exp and score. A
 * level-13 holder opens a credit panel and is recycled instead. Touching an OverWall-tagged object
 * pauses the game and opens the revive panel.
 */
using System;
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BallBase : MonoBehaviour
    {
        public enum AnimType
        {
            Idle,
            Apeear,
            Rotate,
        }

        public BallType ballType;
        public int serializeNO;

        private int m_Level;
        public int level
        {
            get { return m_Level; }
        }

        /// <summary>
        /// The ball that survives a merge; Upgrade does nothing unless this is set.
        /// </summary>
        public bool isHolder = false;
        [SerializeField]
        protected CircleCollider2D m_Collider;
        [SerializeField]
        protected Animator m_Anim;
        [SerializeField]
        protected Spine.Unity.SkeletonAnimator m_SkeletonAnim;
        [SerializeField]
        protected Rigidbody2D m_Rigidbody;

        private TDBallInfo m_Conf;
        private int delayTimer;
        /// <summary>
        /// Set on both balls when a merge starts so that neither can join another merge; Merge or
        /// Recycle clears it.
        /// </summary>
        public bool isUnderMerge = false;
        /// <summary>
        /// Collision checks run only while both canCheck and canCheckFlag are true.
        /// </summary>
        public bool canCheck = true;
        public bool canCheckFlag = true;
        private bool m_CheckGameOver = true;

        private void ChangeSkin(int lv)
        {
            // Level 0 and levels above 13 keep the current skin.
            if(lv == 0 || lv > 13)
            {
                return;
            }
            m_SkeletonAnim.skeleton.SetSkin("ball_" + lv);
            m_SkeletonAnim.skeleton.SetSlotsToSetupPose();
        }

        protected void PlayAnim(AnimType animType, Action onFinish = null, float speed = 1.0f)
        {
            m_Anim.SetInteger("State", (int)animType);
            m_Anim.speed = speed;
            // After 0.633 s divided by speed, the animator returns to Idle at normal speed; with
            // speed 4 that takes about 0.158 s. onFinish is skipped if the object has been
            // deactivated by then.
            this.CallWithDelay(() => {
                if (gameObject.activeInHierarchy)
                {
                    m_Anim.SetInteger("State", (int)AnimType.Idle);
                    m_Anim.speed = 1;
                    if (onFinish != null)
                        onFinish();
                }

            }, 0.633f / speed);
        }

        private void InitInfo(int lv)
        {
            m_Level = lv;
            m_Conf = TDBallInfoTable.GetData(lv);

            // With no table entry, the collider, mass and scale keep their previous values, but
            // the flags below are still reset.
            if (m_Conf != null)
            {
                m_Collider.offset = new Vector3(m_Conf.GetOffsetX(), m_Conf.GetOffsetY());
                m_Collider.radius = m_Conf.radius;
                m_Rigidbody.mass = m_Conf.mass;
                transform.localScale = Vector3.one * m_Conf.sizeRate;
            }
            isHolder = false;
            canCheck = true;
            isUnderMerge = false;
        }
        public virtual void Appear(int lv, bool needAnim = true, Action onFinish = null)
        {
            // Only Normal balls do anything here. The body stays kinematic during the appear
            // animation so the ball does not fall, and AllowDrop later makes it dynamic. onFinish
            // is only passed on the animated path.
            if(ballType == BallType.Normal)
            {
                InitInfo(lv);
                ChangeSkin(lv);
                if (needAnim)
                {
                    PlayAnim(AnimType.Apeear, onFinish, 4f);
                    m_Rigidbody.bodyType = UnityEngine.RigidbodyType2D.Kinematic;
                }
                else
                {
                    m_Rigidbody.bodyType = UnityEngine.RigidbodyType2D.Dynamic;
                }
            }
        }

        public void AllowDrop()
        {
            m_Rigidbody.bodyType = UnityEngine.RigidbodyType2D.Dynamic;
            canCheck = true;
            // The collider stays a trigger for 0.1 s after the drop starts, then becomes solid.
            // The id of this timer is not kept, so it cannot be cancelled.
            Timer.S.Post2Scale(i => {
                EnableCollider(true);
            }, 0.1f);
        }

        public virtual void Upgrade(bool giveScore = true)
        {
            // Each upgrade pauses all ball checks for 0.1 s and restarts that wait, and only the
            // latest re-enable timer is kept. This stops touches from starting new merges during
            // the window.
            if (delayTimer > 0)
                Timer.S.Cancel(delayTimer);
            BallMgr.S.EnableAllCheck(false);
            delayTimer = Timer.S.Post2Scale(i => {
                BallMgr.S.EnableAllCheck(true);
            }, 0.1f);
            // A non-holder only pauses the checks. For example, a level-12 holder becomes 13 and
            // merges, while a level-13 holder cannot go higher and is recycled after the credit
            // panel opens.
            if (isHolder)
            {
                if (m_Level < 13)
                {
                    m_Level += 1;
                    if(m_Level > BallMgr.S.curMaxLv)
                    {
                        TSingleton<EventSystem>.S.Send<EventID>(EventID.OnMaxLevelChange);
                    }
                    Merge(giveScore);
                }
                else
                {
                    TSingleton<EventSystem>.S.Send<EventID>(EventID.OnMaxLevelChange);
                    UIMgr.S.OpenPanel<CreditUI>(CreditUI.CreditReadpackPopPanel); 
                    Recycle();
                }
            }
        }

        public virtual void Merge(bool giveScore = true)
        {
            InitInfo(m_Level);
            ChangeSkin(m_Level);
            PlayAnim(AnimType.Rotate);
            EffectControl.S.PlayMergeEffect(transform.position + new Vector3(0, 1, 0), 0.5f);
            CustomExtensions.DoBuzz();
            BallMgr.S.SaveData();
            // The reward doubles with each level: merging into level 5 gives 2^5 = 32, and level
            // 13 gives 8192. When giveScore is set, the same value is added as both exp and score.
            int exp = (int)Math.Pow(2, m_Level);
            BallMgr.S.CheckCombo();
            if (giveScore)
            {
                DataClassHandler<GameData>.data.gamingData.AddExp(exp);
                DataClassHandler<GameData>.data.gamingData.AddScore(exp);
            }
            isUnderMerge = false;
        }

        public virtual void Recycle()
        {
            BallMgr.S.RecycleBall(this);
            isUnderMerge = false;
        }

        public void AddForce()
        {
            m_Rigidbody.AddForce(new Vector2(RandomHelper.Range(-500, 500), RandomHelper.Range(600, 100)));
            // The game-over wall check is off for 1.5 s, so the pushed ball touching the OverWall
            // during that time does not end the game.
            m_CheckGameOver = false;
            this.CallWithDelay(() => {
                m_CheckGameOver = true;
            }, 1.5f);
        }

        public void EnableCollider(bool enable)
        {
            // Enabled means a solid collider; disabled turns it into a trigger, so other bodies
            // pass through it.
            m_Collider.isTrigger = !enable;
        }

        void OnCollisionStay2D(Collision2D other)
        {
            DoCollisionCheck(other);
        }

        void OnCollisionExit2D(Collision2D other)
        {
            DoCollisionCheck(other);
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            DoCollisionCheck(other);
        }

        public void DoCollisionCheck(Collision2D other)
        {
            if (canCheck && canCheckFlag)
            {
                if (other.transform.GetComponent<BallBase>() != null)
                {
                    BallBase item = other.transform.GetComponent<BallBase>();
                    if(isUnderMerge || item.isUnderMerge)
                    {
                        return;
                    }
                    // Equal y counts as this ball being lower, so this ball becomes the holder.
                    // For example, with this ball at y=1, an item at y=3 moves onto this ball,
                    // while an item at y=0 holds and this ball moves.
                    if (item.level == m_Level)
                    {
                        isUnderMerge = true;
                        item.isUnderMerge = true;
                        if (item.transform.position.y >= transform.position.y)
                        {
                            isHolder = true;
                            item.isHolder = false;
                            DoMove(this, item);
                        }
                        else
                        {
                            isHolder = false;
                            item.isHolder = true;
                            DoMove(item, this);
                        }
                    }
                }

                // The wall check runs after the merge check whatever its outcome, but only while
                // both check flags are set.
                if(!m_CheckGameOver)
                {
                    return;
                }
                
                if (other.transform.CompareTag("OverWall"))
                {
                    BallMgr.S.GamePause(true);
                    UIMgr.S.OpenPanel<UIID>(UIID.RevivePanel);
                }
            }
        }

        /// <summary>
        /// mover slides onto target over 0.1 s and is recycled before target upgrades.
        /// </summary>
        public void DoMove(BallBase target, BallBase mover)
        {
            // The target's local position is read once when the tween is created, so the mover
            // heads to where the target was at that moment.
            mover.transform.DOLocalMove(target.transform.localPosition, 0.1f).OnComplete(() =>
            {
                mover.Recycle();
                target.Upgrade();
            });
        }
    }
}
