using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// One colour per ball level, blended along the palette from the first level to the last.
    /// </summary>
    public class ColorModule : TSingleton<ColorModule>
    {
        private Color[] m_Palette = { new Color(1f, 0.85f, 0.3f), new Color(1f, 0.45f, 0.2f), new Color(0.85f, 0.2f, 0.45f) };
        private List<Color> m_LevelColors = new List<Color>();

        public void Init()
        {
            m_LevelColors.Clear();
            int count = TDBallInfoTable.count;
            for (int i = 0; i < count; i++)
            {
                m_LevelColors.Add(ColorGradientHelper.CalcualteColor(m_Palette, count > 1 ? (float)i / (count - 1) : 0f));
            }
        }
    }
}
