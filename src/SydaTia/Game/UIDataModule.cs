/*
 * Registers UI panels with the panel table. The static RegisterStaticPanel sets the path prefixes,
 * calls SetABMode(false) and adds only the logo and splash panels. The module's awake sets the
 * same prefixes, calls SetABMode(true) and adds the full panel set, ending with the credit panels.
 * Each AddPanelData call ties a panel id to a relative path plus a flag and a number.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class UIDataModule : AbstractModule
	{
		/// <summary>
		/// Static, so it runs without a module instance; that is why it sets the path prefixes
		/// itself instead of relying on OnComAwake.
		/// </summary>
		public static void RegisterStaticPanel()
        {
            InitUIPath();

            UIDataTable.SetABMode(false);
            
			UIDataTable.AddPanelData<UIID>(UIID.LogoPanel, null, "LogoPanel/LogoPanel", true, 0);
			UIDataTable.AddPanelData<UIID>(UIID.SplashPanel, null, "LogoPanel/SplashPanel", true, 0);
        }

        protected override void OnComAwake()
        {
            InitUIPath();

            RegisterAllPanel();
        }

        /// <summary>
        /// Both prefixes hold a {0} slot, which is where a relative path such as Common/MsgBoxPanel
        /// fits under Resources/UI/Panels.
        /// </summary>
        private static void InitUIPath()
        {
            PanelData.PREFIX_PATH = "Resources/UI/Panels/{0}";
            PageData.PREFIX_PATH = "Resources/UI/Panels/{0}";
        }

        private void RegisterAllPanel()
        {
            // Called with true here, while RegisterStaticPanel passes false; in both methods the
            // call comes before the adds.
            UIDataTable.SetABMode(true);

            // Ids come from three enums, EngineUI, SDKUI and UIID, each passed as the generic
            // argument of its call.
            UIDataTable.AddPanelData<EngineUI>(EngineUI.FloatMessagePanel, null,
       									"Common/FloatMessagePanel", true, 1);

            UIDataTable.AddPanelData<EngineUI>(EngineUI.MsgBoxPanel, null,
                                                "Common/MsgBoxPanel", true, 1);

            UIDataTable.AddPanelData<EngineUI>(EngineUI.HighlightMaskPanel, null,
                                                "Guide/HighlightMaskPanel", true, 0);

            UIDataTable.AddPanelData<EngineUI>(EngineUI.GuideHandPanel, null,
                                                "Guide/GuideHandPanel", true, 0);

            UIDataTable.AddPanelData<EngineUI>(EngineUI.MaskPanel, null,
                                                "Common/MaskPanel", true, 1);
            
            UIDataTable.AddPanelData<EngineUI>(EngineUI.ColorFadeTransition, null,
                                                "Common/ColorFadeTransition", true, 1);

            // AdDisplayer is the only entry in this method that passes false for the flag
            // argument.
            UIDataTable.AddPanelData<SDKUI>(SDKUI.AdDisplayer, null,
                                                "Common/AdDisplayer",false, 1);

            // The only path here with no folder in front of the panel name.
            UIDataTable.AddPanelData<SDKUI>(SDKUI.OfficialVersionAdPanel, null,
                                                "OfficialVersionAdPanel",true, 0);
            
            // 引导提示
            UIDataTable.AddPanelData<UIID>(UIID.GuideWordsPanel, null,
                "GamePanel/GuidePanel/GuideWordsPanel", true, 0);
            
            // 世界空间UI
            UIDataTable.AddPanelData<UIID>(UIID.WorldUIPanel, null,
                "GamePanel/WorldUIPanel/WorldUIPanel", true, 1);

            UIDataTable.AddPanelData<EngineUI>(EngineUI.RatePanel, null,
                "GamePanel/RatePanel", true, 0);
            
            UIDataTable.AddPanelData<UIID>(UIID.GamingPanel, null,
                "GamePanel/GamingPanel/GamingPanel", true, 1);
            
            UIDataTable.AddPanelData<UIID>(UIID.MainPanel, null,
                "GamePanel/MainPanel/MainPanel",true, 1);

            UIDataTable.AddPanelData<UIID>(UIID.RulePanel, null,
                "GamePanel/RulePanel/RulePanel", true, 0);
            
            UIDataTable.AddPanelData<UIID>(UIID.OfflinePanel, null,
                "GamePanel/OfflinePanel/OfflinePanel", true, 0);
            
            UIDataTable.AddPanelData<UIID>(UIID.SettingPanel, null,
                "GamePanel/SettingPanel/SettingPanel", true, 0);

            UIDataTable.AddPanelData<UIID>(UIID.ShopPanel, null,
                "GamePanel/ShopPanel/ShopPanel", true, 0);

            UIDataTable.AddPanelData<UIID>(UIID.LevelFailedPanel, null,
                "GamePanel/LevelFailedPanel/LevelFailedPanel", true, 0);
            
            UIDataTable.AddPanelData<UIID>(UIID.LevelPassPanel, null,
                "GamePanel/LevelPassPanel/LevelPassPanel", true, 0);

            UIDataTable.AddPanelData<UIID>(UIID.RevivePanel, null,
                "GamePanel/RevivePanel/RevivePanel", true, 0);
            
            UIDataTable.AddPanelData<UIID>(UIID.StarRewardsPanel, null,
                "GamePanel/StarRewardsPanel/StarRewardsPanel", true, 0);

            UIDataTable.AddPanelData<UIID>(UIID.PrivacyPanel, null,
                "GamePanel/PrivacyPanel/PrivacyPanel", true, 0);

            UIDataTable.AddPanelData<UIID>(UIID.TopPanel, null,
                "GamePanel/TopPanel/TopPanel", true, 0);
            
            
            // Credit panels are added last, by the credit manager rather than by this method.
            TMonoSingleton<CreditMgr>.S.RegisterPanels();
        }
	}
}
