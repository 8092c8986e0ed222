/*
 * Keeps a pool of pop-up coins cloned from a template coin: AllocateCoin takes one, places it
 * beside the template and shows it with a reward count, and HideCoin sends it back.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class WorldUIPanel : AbstractPanel
    {
        /// <summary>
        /// Set in OnUIInit, so it stays null until this panel is initialised, and the last one
        /// initialised wins.
        /// </summary>
        public static WorldUIPanel S;

        [SerializeField] private WorldUI_PopCoin m_Coin;

        protected override void OnUIInit()
        {
            S = this;
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("PopCoin", m_Coin.gameObject, -1, 5);
        }
        
        public WorldUI_PopCoin AllocateCoin(Vector3 localPos, int count)
        {
            GameObject coinObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("PopCoin");
            // Shares the template's parent, so localPos is read in the same space as the template.
            coinObj.transform.parent = m_Coin.transform.parent;
            // Zero scale and rotation give Show's scale-up tween a known start.
            coinObj.transform.localScale = Vector3.zero;
            coinObj.transform.localEulerAngles = Vector3.zero;
            coinObj.transform.localPosition = localPos;
            WorldUI_PopCoin handler = coinObj.GetComponent<WorldUI_PopCoin>();
            handler.Show(count);
            return handler;
        }

        public void HideCoin(WorldUI_PopCoin handler)
        {
            handler.Hide();
        }
    }
}
