/*
 * A button for one of two ball power-ups, selected by isAnyBall. It shows the remaining chance
 * count from the game data, or an ad marker when the count is zero. A click first asks BallMgr
 * whether that ball may be shown. It then tries to spend one chance and loads the ball, and if
 * spending is refused it plays a rewarded ad that grants one chance. Both ball-use events refresh
 * the button; handlers are registered in Start and removed in OnDestroy.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
    public class GameBallBtn : MonoBehaviour
    {
        //1.任意球按钮，2.强化球按钮
        public bool isAnyBall = true;
        [SerializeField] private Button m_Btn;
        [SerializeField] private Text m_TxtNum;
        [SerializeField] private GameObject m_GoAD;
        // Start is called before the first frame update
        void Start()
        {
            m_Btn.onClick.AddListener(OnClick);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnUseForceBall, RefreshUI);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnUseAnyBall, RefreshUI);
            // The initial draw passes a dummy key, which RefreshUI ignores.
            RefreshUI(0);
        }
        void OnDestroy()
        {
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnUseForceBall, RefreshUI);
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnUseAnyBall, RefreshUI);
        }
        private void RefreshUI(int key, params object[] args)
        {
            // A zero count swaps the number for the ad marker. Any other count is written out as
            // text.
            if ((isAnyBall && DataClassHandler<GameData>.data.gamingData.anyBallChance == 0) || (!isAnyBall&& DataClassHandler<GameData>.data.gamingData.forceBallChance == 0))
            {
                m_TxtNum.gameObject.SetActive(false);
                m_GoAD.SetActive(true);
            }
            else
            {
                m_TxtNum.gameObject.SetActive(true);
                m_GoAD.SetActive(false);
                m_TxtNum.text = isAnyBall ? DataClassHandler<GameData>.data.gamingData.anyBallChance.ToString() : DataClassHandler<GameData>.data.gamingData.forceBallChance.ToString();
            }
           
           
        }

        public void OnClick()
        {
            if (isAnyBall)
            {
                // While BallMgr refuses, a message is shown and no chance is spent.
                if (!TMonoSingleton<BallMgr>.S.CanShowAnyBall())
                {
                    TSingleton<FloatMessage>.S.ShowMsg("请先使用任意球!");
                    return;
                }
                // A true result means one chance was spent, so the ball is loaded. A false result
                // falls through to the rewarded ad.
                if (DataClassHandler<GameData>.data.gamingData.AddAnyBallChance(-1))
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("w_tool_used","AnyBall");

                    TMonoSingleton<BallMgr>.S.LoadAnyBall();
                }
                else
                {
                    CustomExtensions.PlayAd(isAnyBall ? "UseAnyBall": "UseForceBall", (b) =>
                    {
                        // The ad's bool argument is not read. The reward only adds a chance, so
                        // the player must click again to load the ball.
                        TSingleton<FloatMessage>.S.ShowMsg("任意球+1");
                        DataClassHandler<GameData>.data.gamingData.AddAnyBallChance(1);
                    }, "Reward0", "MainReward");
                }
            }
            else
            {
                if (!TMonoSingleton<BallMgr>.S.CanShowForceBall())
                {
                    TSingleton<FloatMessage>.S.ShowMsg("请先使用快活球!");
                    return;
                }
                // This mirrors the any-ball branch, using the force ball's check, counter and
                // loader.
                if (DataClassHandler<GameData>.data.gamingData.AddForceBallChance(-1))
                {
                    TMonoSingleton<BallMgr>.S.LoadForceBall();
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("w_tool_used", "ForceBall");

                }
                else
                {
                    CustomExtensions.PlayAd(isAnyBall ? "UseAnyBall" : "UseForceBall", (b) =>
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("快活球+1");
                        DataClassHandler<GameData>.data.gamingData.AddForceBallChance(1);
                    }, "Reward0", "MainReward");
                }
             
            }
        }
    }
}
