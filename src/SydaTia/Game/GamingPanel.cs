/*
 * The in-game status panel shows the score, best score, current and next chapter, a progress
 * slider and a star row, all read from the game data. BallMgr is initialized in OnUIInit. Each
 * open registers the level-up, score and experience events and then fills every widget through
 * InitUI. A level-up also refreshes the level widgets and opens the level-pass panel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
namespace SydaTia.Game
{
    public class GamingPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnRetry;
        [SerializeField] private Text m_TxtCurLevel;
        [SerializeField] private Text m_TxtTarLevel;
        [SerializeField] private Text m_TxtCurScore;
        [SerializeField] private Text m_TxtBestScore;

        [SerializeField] private GameBallBtn m_AnyBallBtn;
        [SerializeField] private GameBallBtn m_ForceBallBtn;
        [SerializeField] private Slider m_SldProgress;
        [SerializeField] private Image[] m_ArrImages;
        protected override void OnUIInit()
        {
            base.OnUIInit();

            TMonoSingleton<BallMgr>.S.Init();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            RegisterEvent<EventID>(EventID.OnLevelUp, OnLevelUp);
            RegisterEvent<EventID>(EventID.OnScoreChange, OnScoreChange);
            RegisterEvent<EventID>(EventID.OnExpChange, OnExpChange);

            InitUI();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnLevelUp(int key, params object[] args)
        {
            this.m_TxtCurLevel.text = DataClassHandler<GameData>.data.gamingData.chapter.ToString();
            m_TxtTarLevel.text = (DataClassHandler<GameData>.data.gamingData.chapter + 1).ToString();
            // The float cast keeps the division fractional. If LEVEL_EXP were 1000, a progress of
            // 250 would give a slider value of 0.25.
            m_SldProgress.value = DataClassHandler<GameData>.data.gamingData.progressScore / (float)Define.LEVEL_EXP ;
            UpdateStar(DataClassHandler<GameData>.data.gamingData.chapter);
            // The panel opens after the texts, slider and stars have been updated.
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.LevelPassPanel);
        }
        private void OnScoreChange(int key, params object[] args)
        {
            m_TxtCurScore.text = string.Format("得分: {0}", DataClassHandler<GameData>.data.gamingData.score);
            m_TxtBestScore.text = string.Format("记录: {0}", DataClassHandler<GameData>.data.gamingData.bestScore);

        }
        private void OnExpChange(int key, params object[] args)
        {
            m_SldProgress.value = DataClassHandler<GameData>.data.gamingData.progressScore / (float)Define.LEVEL_EXP;
        }

        void InitUI()
        {
            m_TxtCurScore.text = string.Format("得分: {0}", DataClassHandler<GameData>.data.gamingData.score);
            m_TxtBestScore.text = string.Format("记录: {0}", DataClassHandler<GameData>.data.gamingData.bestScore);
            this.m_TxtCurLevel.text = DataClassHandler<GameData>.data.gamingData.chapter.ToString();
            m_TxtTarLevel.text = (DataClassHandler<GameData>.data.gamingData.chapter + 1).ToString();
            // InitUI repeats the event handlers' updates so the panel is correct on open, before
            // any event arrives.
            m_SldProgress.value = DataClassHandler<GameData>.data.gamingData.progressScore / (float)Define.LEVEL_EXP;
            UpdateStar(DataClassHandler<GameData>.data.gamingData.chapter);
        }

        void UpdateStar(int level)
        {
            // One star is earned per 1000 chapters, truncated. Chapter 2500 gives 2.5, which
            // becomes 2, so the first two images are lit and the rest use the dim sprite. Chapter
            // 999 gives 0 stars.
            int star = (int)(level * 0.001f);
            for (int i = 0; i < m_ArrImages.Length; i++)
            {
                if (star > i)
                {
                    this.m_ArrImages[i].sprite = FindSprite("MainGame_star_liang");
                }
                else
                {
                    this.m_ArrImages[i].sprite = FindSprite("MainGame_star_di");

                }
            }
          
        }
    }
}
