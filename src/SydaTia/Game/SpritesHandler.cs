using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Loads the sprites that the game panels' FindSprite asks for once, through the gameplay
    /// loader, so that they stay loaded while playing.
    /// </summary>
    public class SpritesHandler
    {
        private static readonly string[] m_SpriteNames =
        {
            "MainGame_star_liang", "MainGame_star_di", "MainGame_btn_any", "MainGame_btn_Force", "紫", "金", "红", "蓝"
        };

        public SpritesHandler()
        {
            ResLoader loader = TMonoSingleton<GameplayMgr>.S.ResLoader;
            foreach (string spriteName in m_SpriteNames)
            {
                loader.LoadSync<Sprite>(spriteName);
            }
        }
    }
}
