using System;

namespace SydaTia.Game
{
    /// <summary>
    /// Both positions are kept as text, not as vectors.
    /// </summary>
    [Serializable]
    public class GuideInfo
    {
        /// <summary>
        /// 坐标 传单
        /// </summary>
        public string Position1;

        /// <summary>
        /// 坐标 遮罩
        /// </summary>
        public string Position2;
    }
}
