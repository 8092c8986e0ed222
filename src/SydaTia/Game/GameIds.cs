/*
 * Holds the numeric ids for UI panels and events, plus small enums for coin sources, ball types
 * and privacy choices.
 */
namespace SydaTia.Game
{
    public enum UIID
    {
        /// <summary>
        /// Each later member counts on by one, so SplashPanel is 200002 and TopPanel is 200016.
        /// </summary>
        LogoPanel = 200001,
        SplashPanel,
        GuideWordsPanel,
        WorldUIPanel,
        GamingPanel,
        MainPanel,
        RulePanel,
        OfflinePanel,
        SettingPanel,
        ShopPanel,
        LevelFailedPanel,
        LevelPassPanel,
        RevivePanel,
        StarRewardsPanel,
        PrivacyPanel,
        TopPanel,
    }

    public enum EventID
    {
        /// <summary>
        /// OnDropMax is 210009.
        /// </summary>
        OnLevelUp = 210001,
        OnScoreChange,
        OnExpChange,
        OnMaxLevelChange,
        OnUseAnyBall,
        OnUseForceBall,
        OnGasAdd,
        OnTaskAdd,
        OnDropMax,
    }

    public enum CoinScene
    {
        LevelPass,
        CollectCoin,
        Redpag,
        WheelRedPag,
    }

    public enum BallType
    {
        Normal,
    }

    public enum PrivacyType
    {
        Garveren,
        WebEye,
    }
}
