/*
 * Saved player data. BallData stores one ball's level, position and rotation as text. GameData
 * holds the token balance, settings, max level, a serial counter and the saved ball list, and
 * GamingData holds the current run's score, chapter progress and power-up counts. Each change
 * calls SetDataDirty on the shared PlayerInfoMgr.dataDirtyRecorder that every constructor
 * registers. A fresh save goes through InitWithEmptyData. A loaded save goes through
 * OnDataLoadFinish, which parses the token and stamp values back from their strings and fills in
 * missing objects.
 */
using Ixberex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// 玩家游戏局内数据
    /// </summary>
    public class BallData : IDataClass
    {
        /// <summary>
        /// Filled by UpdatePos. Positions and angles are kept as "x,y,z" strings with four
        /// decimals, so (1.5, -2, 0) becomes "1.5000,-2.0000,0.0000".
        /// </summary>
        public int level = 0;
        public string posVec;
        public string rotVec;

        public BallData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public void UpdatePos(BallBase ball)
        {
            level = ball.level;
            posVec = string.Format("{0},{1},{2}", ball.transform.position.x.ToString("f4"), ball.transform.position.y.ToString("f4"), ball.transform.position.z.ToString("f4"));
            rotVec = string.Format("{0},{1},{2}", ball.transform.eulerAngles.x.ToString("f4"), ball.transform.eulerAngles.y.ToString("f4"), ball.transform.eulerAngles.z.ToString("f4"));
            SetDataDirty();
        }
    }
    /// <summary>
    /// 玩家游戏基于数据
    /// </summary>
    public class GameData : IDataClass
    {
        /// <summary>
        /// The saved form of the token balance. m_GameToken is parsed from it at load, and this
        /// string is rewritten after each AddGameTokenCount, so the two stay equal.
        /// </summary>
        public string strGameToken = "5000";
        public EInt playedDays = 0;
        public EInt maxLevel = 1;
        public string lastPlayTimeString = "0";
        /// <summary>
        /// A loaded value of 0 is treated as unset and becomes 1000.
        /// </summary>
        public int serilizeNo = 1000;
        public string stampWheelActiveStr = "0";
        public bool volumeFlag = true;
        public bool vibrateFlag = true;


        private BigInteger m_GameToken;
        public GamingData gamingData;
        public List<BallData> lstBall;
        public int redPackCount = 0;
        private long stampWheelActiveLong = 0;

        public GameData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
            // Parsed from the current strGameToken, which is not reset here, so ResetData keeps
            // the existing balance.
            m_GameToken = new BigInteger(strGameToken);
            lstBall = new List<BallData>();
            gamingData = new GamingData();
            gamingData.InitWithEmptyData();
        }
        public override void OnDataLoadFinish()
        {
            m_GameToken = new BigInteger(strGameToken);
            if (lstBall == null)
                lstBall = new List<BallData>();
            if (serilizeNo == 0)
                serilizeNo = 1000;
            // Missing objects are filled in before ResetDailyParams, which writes into gamingData.
            if (gamingData == null)
            {
                gamingData = new GamingData();
                gamingData.InitWithEmptyData();
            }
            ResetDailyParams();
            // Int64.Parse throws if the stored string is not a number.
            stampWheelActiveLong = Int64.Parse(stampWheelActiveStr);
        }

        public void ResetData()
        {
            InitWithEmptyData();
        }

        public void ResetDailyParams()
        {
            // When CheckIsNewDay returns a positive value for the start-date key, the daily pass
            // count, the combo count and the red pack count are cleared.
            int thatDay = CustomExtensions.CheckIsNewDay(Define.SIGN_DAY_KEY);
            if (thatDay > 0)
            {
                gamingData.ClearDailyLevelPassCount();
                gamingData.ClearComboTImes();
                redPackCount = 0;
                SetDataDirty();
            }
        }

        public void AddGameTokenCount(BigInteger count)
        {
            // A negative count subtracts, with no lower bound applied.
            m_GameToken += count;
            strGameToken = m_GameToken.ToString();
            SetDataDirty();
        }

        public BigInteger GetGameTokenCount()
        {
            return m_GameToken;
        }


        public float GetRMBByGameToken()
        {
            // Converts the balance to a long through its string, then divides by today's withdraw
            // ratio; for example, 5000 tokens at a ratio of 10000 give 0.5.
            return (float)Helper.String2Int64(m_GameToken.ToString()) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio;
        }


        public bool AddMaxLevel()
        {
            // Always returns false and changes nothing.
            return false;
        }

        public void SetMaxLevel(int lvl)
        {
            // Marks the data dirty only when the value actually changes.
            if (lvl != (int)maxLevel)
            {
                maxLevel = lvl;
                SetDataDirty();
            }
        }

        public void SetLastPlayTime(string time)
        {
            // Both strings are compared as Int64 numbers, so the stored time only moves forward;
            // an older or equal value is ignored.
            if (Int64.Parse(time) > Int64.Parse(lastPlayTimeString))
            {
                lastPlayTimeString = time;
                SetDataDirty();
            }
        }

        public void SaveBallInScene(List<BallBase> lst)
        {
            // Replaces the whole list. SetDataDirty is not called here, but each
            // BallData.UpdatePos marks the shared recorder.
            lstBall.Clear();
            lst.ForEach(b =>
            {
                BallData data = new BallData();
                data.UpdatePos(b);
                lstBall.Add(data);
            });
        }

        public int AddSerNo()
        {
            // Starting from the default 1000, the first call returns 1001.
            serilizeNo += 1;
            SetDataDirty();
            return serilizeNo;
        }

        public void SetStampWheel(long times)
        {
            // Keeps the long and its saved string form in step.
            stampWheelActiveLong = times;
            stampWheelActiveStr = times.ToString();
            SetDataDirty();
        }
        public long GetStampWheel()
        {
            return stampWheelActiveLong;
        }

        public bool musicState 
        { 
            get { return volumeFlag; }
            set
            {
                volumeFlag = value;
                SetDataDirty();
            }
        }
        public bool VibrateState
        {
            get { return vibrateFlag; }
            set
            {
                vibrateFlag = value;
                SetDataDirty();
            }
        }
        public int RedPackCount 
        {
            get { return redPackCount; }
            set { redPackCount = value; SetDataDirty(); }
        }
    }

    //游戏局内数据
    public class GamingData : IDataClass
    {
        //分数
        public int score;
        //计数器
        public int anyBallChance;
        public int forceBallChance;
        public int chapter;
        public int bestScore;
        public int progressScore;
        public int dailyLevelPassCount;
        public int dailyComboTimes;

        public GamingData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            score = 0;
            // Daily pass and combo counts are left untouched here; ResetDailyParams clears them.
            anyBallChance = 1;
            forceBallChance = 1;
            progressScore = 0;
            chapter = 1;
            bestScore = 0;
        }

        public override void OnDataLoadFinish()
        {

        }

        public bool AddAnyBallChance(int count)
        {
            // A negative count spends chances and succeeds only if there are enough. For example,
            // 1 chance with count -1 leaves 0 and returns true, while count -2 returns false with
            // no change and no event. A zero or positive count always adds and sends OnUseAnyBall.
            if (count < 0)
            {
                if (anyBallChance >= -count)
                {
                    anyBallChance += count;
                    SetDataDirty();
                    TSingleton<EventSystem>.S.Send<EventID>(EventID.OnUseAnyBall);
                    return true;
                }
            }
            else
            {
                anyBallChance += count;
                SetDataDirty();
                TSingleton<EventSystem>.S.Send<EventID>(EventID.OnUseAnyBall);
                return true;
            }
            return false;
        }
        public bool AddForceBallChance(int count)
        {
            // Same spend-or-add rules as AddAnyBallChance, applied to force-ball chances and the
            // OnUseForceBall event.
            if (count < 0)
            {
                if (forceBallChance >= -count)
                {
                    forceBallChance += count;
                    SetDataDirty();
                    TSingleton<EventSystem>.S.Send<EventID>(EventID.OnUseForceBall);
                    return true;
                }
            }
            else
            {
                forceBallChance += count;
                SetDataDirty();
                TSingleton<EventSystem>.S.Send<EventID>(EventID.OnUseForceBall);
                return true;
            }
            return false;
        }
        public void AddScore(int sc)
        {
            score += sc;
            // bestScore follows the highest score reached; ClearScore leaves it unchanged.
            if(score > bestScore)
            {
                bestScore = score;
            }
            TSingleton<EventSystem>.S.Send<EventID>(EventID.OnScoreChange);
            SetDataDirty();
        }
        public void AddExp(int exp)
        {
            if(exp < 0)
            {
                return;
            }
            // Example with 2500 per chapter: progress 2400 plus 300 reaches 2700, so the chapter
            // advances, progress resets and the recursive call adds the 200 left over. An award
            // large enough to cross several chapters recurses once per chapter, each step sending
            // OnLevelUp, and each call also sends OnExpChange.
            if(progressScore + exp >= Define.LEVEL_EXP)
            {            
                chapter += 1;
                // Every tenth chapter is reported to analytics.
                if(chapter % 10 == 0)
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("w_stage_unlock", chapter.ToString());
                }
                dailyLevelPassCount += 1;
                //通过
                TSingleton<EventSystem>.S.Send<EventID>(EventID.OnLevelUp);
                //清零
                int newExp = progressScore + exp - Define.LEVEL_EXP;
                progressScore = 0;
                SetDataDirty();
                //补充当前关卡的分数
                AddExp(newExp);
            }
            else
            {
                progressScore += exp;
            }
            TSingleton<EventSystem>.S.Send<EventID>(EventID.OnExpChange);
            SetDataDirty();
        }
        public void ClearScore()
        {
            score = 0;
            TSingleton<EventSystem>.S.Send<EventID>(EventID.OnScoreChange);
            SetDataDirty();
        }
        public void ClearProgress()
        {
            progressScore = 0;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send<EventID>(EventID.OnExpChange);
        }
        public void ClearDailyLevelPassCount()
        {
            dailyLevelPassCount = 0;
            SetDataDirty();
        }

        public void AddComboTimes()
        {
            dailyComboTimes += 1;
            SetDataDirty();
        }

        public void ClearComboTImes()
        {
            dailyComboTimes = 0;
            SetDataDirty();
        }
    }
}
