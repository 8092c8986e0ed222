/*
 * Runs the drop-and-stack ball play. It restores saved balls from GameData into pooled objects,
 * puts a new ball in hand at StartPos, moves it sideways with the horizontal touch drag and
 * releases it on touch up. Released ordinary balls join m_lstBallInScene, which SaveData writes
 * back after each load, drop and recycle; AnyBall and ForceBall specials are held and dropped but
 * never listed. After each drop a timer requests the next ball if the hand is still empty.
 * GameOver, GamePause, Revive and GameResume cancel or repost that timer and switch collision
 * checks, while CheckCombo counts calls made close together to open the credit popup.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BallMgr : TMonoSingleton<BallMgr>
    {
        public Transform StartPos;
        /// <summary>
        /// Balls that have been dropped or restored, used for saving, for the maximum level and for
        /// the bulk toggles; a held ball joins only when released.
        /// </summary>
        private List<BallBase> m_lstBallInScene = new List<BallBase>();
        private ResLoader m_Loader;
        private BallBase m_CurBallInHand;
        [SerializeField]
        private GameObject m_GuideLine;
        [SerializeField]
        private GameObject m_GuideHand;

        private int serNo = 1000;
        /// <summary>
        /// Local x range for the held ball, guide line and guide hand; a full 350 drag reaches
        /// these ends.
        /// </summary>
        private float m_XMax = 250;
        private float m_XMin = -250;

        public int comboNum = 0;
        /// <summary>
        /// Id of the pending next-ball timer; it stays 0 until first posted, which the &gt; 0
        /// checks use to skip cancelling.
        /// </summary>
        private int createTimer;
        private float ballCd=0.5f;

        public int curMaxLv = 1;

        public bool isGameOver;
        public bool isGamePause;

        /// <summary>
        /// Lockout after a small-combo popup before another may open: 120.
        /// </summary>
        private float redBagCd = 2*60;
        private bool isCheckCombo;
        private bool isAllowBag = true;
        private int comboTimer;
        public void Init()
        {
            // The loader is made first because the pool manager is initialised with it, and pools
            // must exist before InitGameScene allocates balls.
            m_Loader = ResLoader.Allocate(GetType().ToString());
            TSingleton<EventSystem>.S.Register <EventID>(EventID.OnMaxLevelChange, UpdateMaxLevel);
            TMonoSingleton<AutumnPoolMgr>.S.Init(m_Loader);
            InitPool();
            EasyTouch.On_TouchDown += OnTouchDown;
            EasyTouch.On_TouchUp += OnTouchUp;
            InitGameScene();
            m_GuideHand.transform.DOKill();
            m_GuideHand.transform.SetLocalX(m_XMax);
            // The guide hand sweeps from 250 to -250 in 1.5 and back, endlessly, until the first
            // touch down kills it.
            m_GuideHand.transform.DOLocalMoveX(m_XMin, 1.5f).SetEase(Ease.InSine).SetLoops(-1,LoopType.Yoyo);
        }

        private void InitPool()
        {
            TMonoSingleton<AutumnPoolMgr>.S.CreatePool("BallPre", 50, 100);
            TMonoSingleton<AutumnPoolMgr>.S.CreatePool("AnyBallPre", 1, 5);
            TMonoSingleton<AutumnPoolMgr>.S.CreatePool("ForceBallPre", 1, 5);
        }

        public void LoadBall(int lv)
        {
            var ball = TMonoSingleton<AutumnPoolMgr>.S.Allocate("BallPre");
            ball.transform.SetParent(transform);
            ball.ResetTrs();
            // Size comes from the level's sizeRate in TDBallInfoTable.
            ball.transform.localScale = Vector3.one * TDBallInfoTable.GetData(lv).sizeRate;
            ball.transform.position = StartPos.position;
            var ballCom = ball.GetComponent<BallBase>();
            ballCom.EnableCollider(false);
            if (ballCom != null)
            {
                // Each new ball takes the next serial number from GameData.
                ballCom.serializeNO = DataClassHandler<GameData>.data.AddSerNo();
                // The ball becomes the held ball, and the guide line shows, only once its appear
                // finishes; until then touches find the hand empty and are ignored.
                ballCom.Appear(lv, true, () =>
                {
                    m_CurBallInHand = ballCom;
                    ShowGuideLine(true);
                });
               
            }
            SaveData();
        }

        /// <summary>
        /// Restores one saved ball at its stored position and rotation; unlike LoadBall it goes
        /// straight into m_lstBallInScene with checking on and does not save.
        /// </summary>
        private Transform LoadBallByData(int lv,Vector3 pos,Vector3 rot)
        {
            var ball = TMonoSingleton<AutumnPoolMgr>.S.Allocate("BallPre");
            ball.transform.SetParent(transform);
            ball.ResetTrs();
            Log.i("size =:" + TDBallInfoTable.GetData(lv).sizeRate);
            ball.transform.localScale = Vector3.one * TDBallInfoTable.GetData(lv).sizeRate;
            ball.transform.position = pos;
            ball.transform.eulerAngles = rot;
            var ballCom = ball.GetComponent<BallBase>();
            if (ballCom != null)
            {
                ballCom.Appear(lv, false, null);
                ballCom.canCheck = true;
                m_lstBallInScene.Add(ballCom);
            }

            return ball.transform;
        }

        public void LoadAnyBall()
        {
            // Any held ball goes back to the pool first so the special replaces it.
            if (m_CurBallInHand != null)
            {
                TMonoSingleton<AutumnPoolMgr>.S.Recycle(m_CurBallInHand.gameObject);
                m_CurBallInHand = null;
            }
            var ball = TMonoSingleton<AutumnPoolMgr>.S.Allocate("AnyBallPre");
            ball.transform.SetParent(transform);
            ball.ResetTrs();
            // Specials use a fixed scale of 80 rather than a level size.
            ball.transform.localScale = Vector3.one * 80;
            ball.transform.position = StartPos.position;
            var ballCom = ball.GetComponent<AnyBall>();
            if (ballCom != null)
            {
                ballCom.Appear(1, true, () =>
                {
                    // A ball that came into hand while this one appeared is put back, not left behind.
                    if (m_CurBallInHand != null)
                        TMonoSingleton<AutumnPoolMgr>.S.Recycle(m_CurBallInHand.gameObject);
                    m_CurBallInHand = ballCom;
                    ShowGuideLine(true);
                });
            }
            SaveData();
        }
        public void LoadForceBall()
        {
            // Any held ball goes back to the pool first so the special replaces it.
            if (m_CurBallInHand != null)
            {
                TMonoSingleton<AutumnPoolMgr>.S.Recycle(m_CurBallInHand.gameObject);
                m_CurBallInHand = null;
            }
            var ball = TMonoSingleton<AutumnPoolMgr>.S.Allocate("ForceBallPre");
            ball.transform.SetParent(transform);
            ball.ResetTrs();
            ball.transform.localScale = Vector3.one * 80;
            ball.transform.position = StartPos.position;
            var ballCom = ball.GetComponent<ForceBall>();
            if (ballCom != null)
            {
                ballCom.Appear(1, true, () =>
                {
                    // A ball that came into hand while this one appeared is put back, not left behind.
                    if (m_CurBallInHand != null)
                        TMonoSingleton<AutumnPoolMgr>.S.Recycle(m_CurBallInHand.gameObject);
                    m_CurBallInHand = ballCom;
                    ShowGuideLine(true);
                });
            }
            SaveData();
        }

        //初始场景加载小球
        private void InitGameScene()
        {
            // Saved vectors are stored as strings and converted back with String2Vector3.
            DataClassHandler<GameData>.data.lstBall.ForEach(b =>
            {
                LoadBallByData(b.level,b.posVec.String2Vector3(),b.rotVec.String2Vector3());
            });
            
            LoadBall(GetCreateLv());
            // With no restored balls GetMaxLevel gives 1.
            curMaxLv = GetMaxLevel();
            
        }

        private void OnTouchDown(Gesture ges)
        {
            // The guide hand hides on the first touch before the state checks, so it goes even
            // when the touch is otherwise ignored.
            if (m_GuideHand.activeInHierarchy)
            {
                m_GuideHand.transform.DOKill();
                m_GuideHand.SetActive(false);
            }

            if (isGamePause)
                return;
            if (isGameOver)
                return;
            if (m_CurBallInHand == null)
                return;
            // Touches are ignored while another panel sits above GamingPanel.
            if (TMonoSingleton<UIMgr>.S.HasTopPanelInPanel(UIID.GamingPanel))
                return;
            // Position follows the drag from where the touch began, not the absolute touch x,
            // clamped to ±350.
            var moveX = Mathf.Clamp(ges.position.x - ges.startPosition.x, -350f, 350f);
            var moveToX = 0f;
            if (moveX > 0)
            {
                moveToX = moveX / 350 * m_XMax;
            }
            else
            {
                // Both branches scale by 250/350 because m_XMin is -250: a drag of 175 gives 125,
                // a drag of -700 clamps to -350 and gives -250, and zero gives 0.
                moveToX = moveX / -350 * m_XMin;
            }
            if (m_CurBallInHand != null)
            {
                m_CurBallInHand.transform.SetLocalX(moveToX);
                m_GuideLine.transform.SetLocalX(moveToX);
            }
               
        }

        private void OnTouchUp(Gesture ges)
        {
            if (isGamePause)
                return;
            if (isGameOver)
                return;
            if (m_CurBallInHand == null)
                return;
            if (TMonoSingleton<UIMgr>.S.HasTopPanelInPanel(UIID.GamingPanel))
                return;
            m_CurBallInHand.AllowDrop();
            // GetType equality keeps only exact AnyBall and ForceBall out of the list, so those
            // are neither saved nor counted for the level.
            if (!m_CurBallInHand.GetType().Equals(typeof(AnyBall)) && !m_CurBallInHand.GetType().Equals(typeof(ForceBall)))
                m_lstBallInScene.Add(m_CurBallInHand);
            m_CurBallInHand = null;
            ShowGuideLine(false);
            SaveData();
            // The next ball loads after ballCd only if nothing was put in hand meanwhile, for
            // example by LoadAnyBall.
            createTimer =TMonoSingleton<Timer>.S.Post2Scale(
                i =>
            {
                if (m_CurBallInHand == null)
                {
                    LoadBall(GetCreateLv());
                }
            }, ballCd);
        }

        public void RecycleBall(BallBase ball)
        {
            // Removed from the list before saving so the save no longer holds it.
            m_lstBallInScene.Remove(ball);
            TMonoSingleton<AutumnPoolMgr>.S.Recycle(ball.gameObject);
            SaveData();
        }
        /// <summary>
        /// Specials are never in the list, so returning to the pool and saving is enough.
        /// </summary>
        public void RecycleAnyBall(AnyBall ball)
        {
            TMonoSingleton<AutumnPoolMgr>.S.Recycle(ball.gameObject);
            SaveData();

        }
        public void RecycleForceBall(ForceBall ball)
        {
            TMonoSingleton<AutumnPoolMgr>.S.Recycle(ball.gameObject);
            SaveData();
        }
        public void SaveData()
        {
            DataClassHandler<GameData>.data.SaveBallInScene(m_lstBallInScene);
        }

        public void EnableAllCheck(bool enable)
        {
            // Sets canCheckFlag on listed balls only; the held ball is not touched.
            m_lstBallInScene.ForEach(b => { b.canCheckFlag = enable; });
        }
        public void EnableAllCheckCol(bool enable)
        {
            // Sets canCheck on listed balls; pause and resume go through this one.
            m_lstBallInScene.ForEach(b => { b.canCheck = enable; });
        }

        public void ForceAllBall()
        {
            m_lstBallInScene.ForEach(b => { b.AddForce(); });
        }

        /// <summary>
        /// False only while an exact AnyBall is held, so one cannot replace another; an empty hand
        /// or any other ball allows it.
        /// </summary>
        public bool CanShowAnyBall()
        {
            if (m_CurBallInHand == null)
                return true;
            if (m_CurBallInHand.GetType().Equals(typeof(AnyBall)))
                return false;
            return true;
        }
        public bool CanShowForceBall()
        {
            if (m_CurBallInHand == null)
                return true;
            if (m_CurBallInHand.GetType().Equals(typeof(ForceBall)))
                return false;
            return true;
        }

        public void GameOver()
        {
            // Pause is cleared before the repeat guard, so even a second call unpauses.
            isGamePause = false;
            if (isGameOver)
                return;
            isGameOver = true;
            if (createTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(createTimer);
            }
            // Progress and score are cleared and every listed ball is pooled, so the save at the
            // end writes an empty scene.
            DataClassHandler<GameData>.data.gamingData.ClearProgress();
            DataClassHandler<GameData>.data.gamingData.ClearScore();
            m_lstBallInScene.ForEach(b=>TMonoSingleton<AutumnPoolMgr>.S.Recycle(b.gameObject));
            m_lstBallInScene.Clear();
            curMaxLv = 1;
            if (m_CurBallInHand != null)
            {
                // The held ball goes away through its own Recycle.
                m_CurBallInHand.Recycle();
                m_CurBallInHand = null;
                ShowGuideLine(false);
            }
            SaveData();
        }

        /// <summary>
        /// By default an empty list is saved, so a later InitGameScene restores no balls while the
        /// in-memory list stays for Revive; needClear false keeps the saved scene.
        /// </summary>
        public void GamePause(bool needClear = true)
        {
            isGamePause = true;
            if (createTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(createTimer);
            }
            EnableAllCheckCol(false);
            if (!needClear)
                return;
            DataClassHandler<GameData>.data.SaveBallInScene(new List<BallBase>());
        }

        public void Revive()
        {
            // Saving first writes back the in-memory list that GamePause may have blanked in the
            // save.
            SaveData();
            if (m_CurBallInHand != null)
            {
                m_CurBallInHand.Recycle();
                m_CurBallInHand = null;
                ShowGuideLine(false);
            }
            // Remaining balls get a push from ForceAllBall before play resumes.
            ForceAllBall();
            GameResume();
        }

        public void GameResume()
        {
            isGameOver = false;
            isGamePause = false;
            EnableAllCheckCol(true);
            // A new ball is requested after 1 only when nothing is held, and the callback checks
            // again.
            if (m_CurBallInHand == null)
                createTimer = TMonoSingleton<Timer>.S.Post2Scale(
                    i =>
                    {
                        if (m_CurBallInHand == null)
                        {
                            LoadBall(GetCreateLv());
                        }
                    }, 1f);
        }

        private void ShowGuideLine(bool enable)
        {
            // Turning the line on recentres it at local x 0.
            m_GuideLine.gameObject.SetActive(enable);
            if (enable)
                m_GuideLine.transform.SetLocalX(0);
        }
        private int GetMaxLevel()
        {
            if (m_lstBallInScene.Count == 0 || m_lstBallInScene == null)
            {
                return 1;
            }
            else
            {
                // The sort is in place, so afterwards the list, and the next save, run in
                // ascending level and the last entry holds the maximum.
                m_lstBallInScene.Sort((a, b) => a.level.CompareTo(b.level));
                return m_lstBallInScene[m_lstBallInScene.Count - 1].level;
            }
        }

        private int GetCreateLv()
        {
            // Both bounds climb with curMaxLv and cap at 7: level 1 gives 1 and 4+1=5, level 11
            // gives 2 and 5+1=6, level 20 gives 7 and 7+1=8.
            return RandomHelper.Range(Mathf.Clamp(curMaxLv - 9, 1, 7), Mathf.Clamp(curMaxLv - 6, 4, 7) + 1);
        }

        /// <summary>
        /// Handler for OnMaxLevelChange; it ignores its arguments and recomputes the level from the
        /// list.
        /// </summary>
        private void UpdateMaxLevel(int key, params object[] para)
        {
            curMaxLv = GetMaxLevel();
        }

        /// <summary>
        /// Each call adds one and restarts a 0.4 window, so the count only ends when calls stop for
        /// 0.4.
        /// </summary>
        public void CheckCombo()
        {
            isCheckCombo = true;
            comboNum++;
            if (comboTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(comboTimer);
            }
            comboTimer=TMonoSingleton<Timer>.S.Post2Scale(
            i =>
            {
                isCheckCombo = false;
                if (comboNum >= 3)
                {
                    Log.i("combo");
                    if (comboNum <= 4)
                    {
                        // Three or four calls open the popup only while isAllowBag is set, and it
                        // stays off for redBagCd after each opening; five or more open it with no
                        // lockout; both paths need dailyComboTimes at most 500.
                        if (DataClassHandler<GameData>.data.gamingData.dailyComboTimes <= 500 && isAllowBag)
                        {
                            isAllowBag = false;
                            TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditReadpackPopPanel);
                            TMonoSingleton<Timer>.S.Post2Really(index =>
                            {
                                isAllowBag = true;
                            },redBagCd);
                        }
                    }
                    else
                    {
                        if (DataClassHandler<GameData>.data.gamingData.dailyComboTimes <= 500)
                        {
                            TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditReadpackPopPanel);
                        }
                    }
                }
                // The count resets when the window ends, whether or not a popup opened.
                comboNum = 0;
            }, 0.4f);
        }

    }
}
