namespace DormeMex
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadPorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savePortfolioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.savePortfolioAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemRecentSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuRecentPortfolio = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataRangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.strategyTreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.symbolListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.portfolioSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripRTGroupSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.portfolioRTStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OPTtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RTGraphtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GraphPropertiestoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.viewPerformanceReportToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.viewOptimizationReportToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.viewWFOOptimizationReportToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.portfolioToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addStrategyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.runBackTestingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runOptimizationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RunRTBackTestingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RunAutoTradingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FinishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.removeSymbolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllStToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.goToFirstStrategyRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goToLastStrategyRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutBraravexPortfolioBacktesterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.toolStripNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitLoad = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBackTest = new System.Windows.Forms.ToolStripButton();
            this.toolStripOptimize = new System.Windows.Forms.ToolStripButton();
            this.toolStripRTBackTest = new System.Windows.Forms.ToolStripButton();
            this.toolStripAT = new System.Windows.Forms.ToolStripButton();
            this.toolStripStopAT = new System.Windows.Forms.ToolStripButton();
            this.toolStripStopRT = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripViewBackTest = new System.Windows.Forms.ToolStripButton();
            this.toolStripViewOptimize = new System.Windows.Forms.ToolStripButton();
            this.toolStripViewWFO = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.StratDettoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.toolBar.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.portfolioToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.loadPorToolStripMenuItem,
            this.savePortfolioToolStripMenuItem,
            this.savePortfolioAsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.preferencesStripMenuItem,
            this.toolStripMenuItemRecentSeparator,
            this.toolStripMenuRecentPortfolio,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            // 
            // loadPorToolStripMenuItem
            // 
            this.loadPorToolStripMenuItem.Name = "loadPorToolStripMenuItem";
            resources.ApplyResources(this.loadPorToolStripMenuItem, "loadPorToolStripMenuItem");
            // 
            // savePortfolioToolStripMenuItem
            // 
            this.savePortfolioToolStripMenuItem.Name = "savePortfolioToolStripMenuItem";
            resources.ApplyResources(this.savePortfolioToolStripMenuItem, "savePortfolioToolStripMenuItem");
            // 
            // savePortfolioAsToolStripMenuItem
            // 
            this.savePortfolioAsToolStripMenuItem.Name = "savePortfolioAsToolStripMenuItem";
            resources.ApplyResources(this.savePortfolioAsToolStripMenuItem, "savePortfolioAsToolStripMenuItem");
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // toolStripMenuItemRecentSeparator
            // 
            this.toolStripMenuItemRecentSeparator.Name = "toolStripMenuItemRecentSeparator";
            resources.ApplyResources(this.toolStripMenuItemRecentSeparator, "toolStripMenuItemRecentSeparator");
            // 
            // preferencesStripMenuItem
            // 
            this.preferencesStripMenuItem.Name = "preferencesStripMenuItem";
            resources.ApplyResources(this.preferencesStripMenuItem, "preferencesStripMenuItem");
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // toolStripMenuRecentPortfolio
            // 
            this.toolStripMenuRecentPortfolio.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2});
            this.toolStripMenuRecentPortfolio.Name = "toolStripMenuRecentPortfolio";
            resources.ApplyResources(this.toolStripMenuRecentPortfolio, "toolStripMenuRecentPortfolio");
            this.toolStripMenuRecentPortfolio.DropDownOpening += new System.EventHandler(this.toolStripMenuRecentPortfolio_DropDownOpening);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dataRangeToolStripMenuItem,
            this.strategyTreeToolStripMenuItem,
            this.symbolListToolStripMenuItem,
            this.portfolioSettingsToolStripMenuItem,
            this.toolStripRTGroupSeparator,
            this.portfolioRTStripMenuItem,
            this.OPTtoolStripMenuItem,
            this.RTGraphtoolStripMenuItem,
            this.GraphPropertiestoolStripMenuItem,
            this.toolStripMenuItem4,
            this.viewPerformanceReportToolStripMenuItem1,
            this.viewOptimizationReportToolStripMenuItem1,
            this.viewWFOOptimizationReportToolStripMenuItem1});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // dataRangeToolStripMenuItem
            // 
            this.dataRangeToolStripMenuItem.Name = "dataRangeToolStripMenuItem";
            resources.ApplyResources(this.dataRangeToolStripMenuItem, "dataRangeToolStripMenuItem");
            // 
            // strategyTreeToolStripMenuItem
            // 
            this.strategyTreeToolStripMenuItem.Name = "strategyTreeToolStripMenuItem";
            resources.ApplyResources(this.strategyTreeToolStripMenuItem, "strategyTreeToolStripMenuItem");
            // 
            // symbolListToolStripMenuItem
            // 
            this.symbolListToolStripMenuItem.Name = "symbolListToolStripMenuItem";
            resources.ApplyResources(this.symbolListToolStripMenuItem, "symbolListToolStripMenuItem");
            // 
            // portfolioSettingsToolStripMenuItem
            // 
            this.portfolioSettingsToolStripMenuItem.Name = "portfolioSettingsToolStripMenuItem";
            resources.ApplyResources(this.portfolioSettingsToolStripMenuItem, "portfolioSettingsToolStripMenuItem");
            // 
            // toolStripRTGroupSeparator
            // 
            this.toolStripRTGroupSeparator.Name = "toolStripRTGroupSeparator";
            resources.ApplyResources(this.toolStripRTGroupSeparator, "toolStripRTGroupSeparator");
            // 
            // portfolioRTStripMenuItem
            // 
            this.portfolioRTStripMenuItem.Name = "portfolioRTStripMenuItem";
            resources.ApplyResources(this.portfolioRTStripMenuItem, "portfolioRTStripMenuItem");
            // 
            // OPTtoolStripMenuItem
            // 
            this.OPTtoolStripMenuItem.Name = "OPTtoolStripMenuItem";
            resources.ApplyResources(this.OPTtoolStripMenuItem, "OPTtoolStripMenuItem");
            // 
            // RTGraphtoolStripMenuItem
            // 
            this.RTGraphtoolStripMenuItem.Name = "RTGraphtoolStripMenuItem";
            resources.ApplyResources(this.RTGraphtoolStripMenuItem, "RTGraphtoolStripMenuItem");
            // 
            // GraphPropertiestoolStripMenuItem
            // 
            this.GraphPropertiestoolStripMenuItem.Name = "GraphPropertiestoolStripMenuItem";
            resources.ApplyResources(this.GraphPropertiestoolStripMenuItem, "GraphPropertiestoolStripMenuItem");
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // viewPerformanceReportToolStripMenuItem1
            // 
            this.viewPerformanceReportToolStripMenuItem1.Name = "viewPerformanceReportToolStripMenuItem1";
            resources.ApplyResources(this.viewPerformanceReportToolStripMenuItem1, "viewPerformanceReportToolStripMenuItem1");
            // 
            // viewOptimizationReportToolStripMenuItem1
            // 
            this.viewOptimizationReportToolStripMenuItem1.Name = "viewOptimizationReportToolStripMenuItem1";
            resources.ApplyResources(this.viewOptimizationReportToolStripMenuItem1, "viewOptimizationReportToolStripMenuItem1");
            // 
            // viewWFOOptimizationReportToolStripMenuItem1
            // 
            this.viewWFOOptimizationReportToolStripMenuItem1.Name = "viewWFOOptimizationReportToolStripMenuItem1";
            resources.ApplyResources(this.viewWFOOptimizationReportToolStripMenuItem1, "viewWFOOptimizationReportToolStripMenuItem1");
            // 
            // portfolioToolStripMenuItem
            // 
            this.portfolioToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addStrategyToolStripMenuItem1,
            this.toolStripSeparator4,
            this.runBackTestingToolStripMenuItem,
            this.runOptimizationToolStripMenuItem,
            this.RunRTBackTestingToolStripMenuItem,
            this.RunAutoTradingToolStripMenuItem,
            this.FinishToolStripMenuItem,
            this.toolStripSeparator5,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripSeparator6,
            this.removeSymbolToolStripMenuItem,
            this.selectAllStToolStripMenuItem,
            this.toolStripSeparator7,
            this.goToFirstStrategyRowToolStripMenuItem,
            this.goToLastStrategyRowToolStripMenuItem});
            this.portfolioToolStripMenuItem.Name = "portfolioToolStripMenuItem";
            resources.ApplyResources(this.portfolioToolStripMenuItem, "portfolioToolStripMenuItem");
            // 
            // addStrategyToolStripMenuItem1
            // 
            this.addStrategyToolStripMenuItem1.Name = "addStrategyToolStripMenuItem1";
            resources.ApplyResources(this.addStrategyToolStripMenuItem1, "addStrategyToolStripMenuItem1");
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // runBackTestingToolStripMenuItem
            // 
            this.runBackTestingToolStripMenuItem.Name = "runBackTestingToolStripMenuItem";
            resources.ApplyResources(this.runBackTestingToolStripMenuItem, "runBackTestingToolStripMenuItem");
            // 
            // runOptimizationToolStripMenuItem
            // 
            this.runOptimizationToolStripMenuItem.Name = "runOptimizationToolStripMenuItem";
            resources.ApplyResources(this.runOptimizationToolStripMenuItem, "runOptimizationToolStripMenuItem");
            // 
            // RunRTBackTestingToolStripMenuItem
            // 
            this.RunRTBackTestingToolStripMenuItem.Name = "RunRTBackTestingToolStripMenuItem";
            resources.ApplyResources(this.RunRTBackTestingToolStripMenuItem, "RunRTBackTestingToolStripMenuItem");
            // 
            // RunAutoTradingToolStripMenuItem
            // 
            this.RunAutoTradingToolStripMenuItem.Name = "RunAutoTradingToolStripMenuItem";
            resources.ApplyResources(this.RunAutoTradingToolStripMenuItem, "RunAutoTradingToolStripMenuItem");
            // 
            // FinishToolStripMenuItem
            // 
            this.FinishToolStripMenuItem.Name = "FinishToolStripMenuItem";
            resources.ApplyResources(this.FinishToolStripMenuItem, "FinishToolStripMenuItem");
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // removeSymbolToolStripMenuItem
            // 
            this.removeSymbolToolStripMenuItem.Name = "removeSymbolToolStripMenuItem";
            resources.ApplyResources(this.removeSymbolToolStripMenuItem, "removeSymbolToolStripMenuItem");
            // 
            // selectAllStToolStripMenuItem
            // 
            this.selectAllStToolStripMenuItem.Name = "selectAllStToolStripMenuItem";
            resources.ApplyResources(this.selectAllStToolStripMenuItem, "selectAllStToolStripMenuItem");
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // goToFirstStrategyRowToolStripMenuItem
            // 
            this.goToFirstStrategyRowToolStripMenuItem.Name = "goToFirstStrategyRowToolStripMenuItem";
            resources.ApplyResources(this.goToFirstStrategyRowToolStripMenuItem, "goToFirstStrategyRowToolStripMenuItem");
            // 
            // goToLastStrategyRowToolStripMenuItem
            // 
            this.goToLastStrategyRowToolStripMenuItem.Name = "goToLastStrategyRowToolStripMenuItem";
            resources.ApplyResources(this.goToLastStrategyRowToolStripMenuItem, "goToLastStrategyRowToolStripMenuItem");
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutBraravexPortfolioBacktesterToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // aboutBraravexPortfolioBacktesterToolStripMenuItem
            // 
            this.aboutBraravexPortfolioBacktesterToolStripMenuItem.Name = "aboutBraravexPortfolioBacktesterToolStripMenuItem";
            resources.ApplyResources(this.aboutBraravexPortfolioBacktesterToolStripMenuItem, "aboutBraravexPortfolioBacktesterToolStripMenuItem");
            this.aboutBraravexPortfolioBacktesterToolStripMenuItem.Click += new System.EventHandler(this.aboutBraravexPortfolioBacktesterToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.ActiveAutoHideContent = null;
            this.panel1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.DockRightPortion = 0.75D;
            this.panel1.DockTopPortion = 0.15D;
            this.panel1.Name = "panel1";
            this.panel1.Theme = new DockPanelTheme.PlainTheme();
            // 
            // toolBar
            // 
            this.toolBar.ImageScalingSize = new System.Drawing.Size(SimplesNet.DisplaySetting.ScaleValueX(24), SimplesNet.DisplaySetting.ScaleValueY(24));
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripNew,
            this.toolStripSplitLoad,
            this.toolStripSave,
            this.toolStripSeparator1,
            this.toolStripBackTest,
            this.toolStripOptimize,
            this.toolStripRTBackTest,
            this.toolStripAT,
            this.toolStripStopAT,
            this.toolStripStopRT,
            this.toolStripSeparator2,
            this.toolStripViewBackTest,
            this.toolStripViewOptimize,
            this.toolStripViewWFO});
            resources.ApplyResources(this.toolBar, "toolBar");
            this.toolBar.Name = "toolBar";
            // 
            // toolStripNew
            // 
            this.toolStripNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripNew.Image = global::DormeMex.Properties.ResourceImagesManager.New;
            resources.ApplyResources(this.toolStripNew, "toolStripNew");
            this.toolStripNew.Name = "toolStripNew";
            // 
            // toolStripSplitLoad
            // 
            this.toolStripSplitLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitLoad.Image = global::DormeMex.Properties.ResourceImagesManager.Load;
            this.toolStripSplitLoad.DropDownButtonWidth = SimplesNet.DisplaySetting.ScaleValueX(12);
            resources.ApplyResources(this.toolStripSplitLoad, "toolStripSplitLoad");
            this.toolStripSplitLoad.Name = "toolStripSplitLoad";
            this.toolStripSplitLoad.Paint += (s, e) =>
            {
                if (SimplesNet.DisplaySetting.isDefaultDPI()) return;
                e.Graphics.DrawImage(global::DormeMex.Properties.ResourceImagesManager.TriangleDown, new System.Drawing.PointF((toolStripSplitLoad.Width - toolStripSplitLoad.DropDownButtonWidth) + SimplesNet.DisplaySetting.ScaleValueX(2), toolStripSplitLoad.Height / 2 - SimplesNet.DisplaySetting.ScaleValueX(5)));
            };
            // 
            // toolStripSave
            // 
            this.toolStripSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSave.Image = global::DormeMex.Properties.ResourceImagesManager.Save;
            resources.ApplyResources(this.toolStripSave, "toolStripSave");
            this.toolStripSave.Name = "toolStripSave";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripBackTest
            // 
            this.toolStripBackTest.Image = global::DormeMex.Properties.ResourceImagesManager.BackTest;
            resources.ApplyResources(this.toolStripBackTest, "toolStripBackTest");
            this.toolStripBackTest.Name = "toolStripBackTest";
            // 
            // toolStripOptimize
            // 
            this.toolStripOptimize.Image = global::DormeMex.Properties.ResourceImagesManager.Optimize;
            resources.ApplyResources(this.toolStripOptimize, "toolStripOptimize");
            this.toolStripOptimize.Name = "toolStripOptimize";
            // 
            // toolStripRTBackTest
            // 
            this.toolStripRTBackTest.Image = global::DormeMex.Properties.ResourceImagesManager.BackTest_live;
            resources.ApplyResources(this.toolStripRTBackTest, "toolStripRTBackTest");
            this.toolStripRTBackTest.Name = "toolStripRTBackTest";
            // 
            // toolStripAT
            // 
            this.toolStripAT.Image = global::DormeMex.Properties.ResourceImagesManager.autotrade;
            resources.ApplyResources(this.toolStripAT, "toolStripAT");
            this.toolStripAT.Name = "toolStripAT";
            // 
            // toolStripStopAT
            // 
            this.toolStripStopAT.Image = global::DormeMex.Properties.ResourceImagesManager.autotradestop;
            resources.ApplyResources(this.toolStripStopAT, "toolStripStopAT");
            this.toolStripStopAT.Name = "toolStripStopAT";
            // 
            // toolStripStopRT
            // 
            this.toolStripStopRT.Image = global::DormeMex.Properties.ResourceImagesManager.BackTest_stop;
            resources.ApplyResources(this.toolStripStopRT, "toolStripStopRT");
            this.toolStripStopRT.Name = "toolStripStopRT";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripViewBackTest
            // 
            this.toolStripViewBackTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripViewBackTest.Image = global::DormeMex.Properties.ResourceImagesManager.PerfomanceReport_24;
            resources.ApplyResources(this.toolStripViewBackTest, "toolStripViewBackTest");
            this.toolStripViewBackTest.Name = "toolStripViewBackTest";
            // 
            // toolStripViewOptimize
            // 
            this.toolStripViewOptimize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.toolStripViewOptimize.Image = global::DormeMex.Properties.ResourceImagesManager.OptimizationReport_24;
            resources.ApplyResources(this.toolStripViewOptimize, "toolStripViewOptimize");
            this.toolStripViewOptimize.Name = "toolStripViewOptimize";
            // 
            // toolStripViewWFO
            // 
            this.toolStripViewWFO.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this.toolStripViewWFO.Image = global::DormeMex.Properties.ResourceImagesManager.WFOReport_24;
            resources.ApplyResources(this.toolStripViewWFO, "toolStripViewWFO");
            this.toolStripViewWFO.Name = "toolStripViewWFO";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            this.toolStripStatusLabel1.Spring = true;
            // 
            // StratDettoolStripMenuItem
            // 
            this.StratDettoolStripMenuItem.Name = "StratDettoolStripMenuItem";
            resources.ApplyResources(this.StratDettoolStripMenuItem, "StratDettoolStripMenuItem");
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = Program.GlobalFont;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem portfolioToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadPorToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem preferencesStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem savePortfolioToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem savePortfolioAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem runBackTestingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem runOptimizationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutBraravexPortfolioBacktesterToolStripMenuItem;
		private WeifenLuo.WinFormsUI.Docking.DockPanel panel1;
		private System.Windows.Forms.ToolStripMenuItem addStrategyToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataRangeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem strategyTreeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem symbolListToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem portfolioSettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem viewPerformanceReportToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem viewOptimizationReportToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem viewWFOOptimizationReportToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItemRecentSeparator;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.ToolStrip toolBar;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripButton toolStripNew;
		private System.Windows.Forms.ToolStripSplitButton toolStripSplitLoad;
		private System.Windows.Forms.ToolStripButton toolStripSave;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripBackTest;
		private System.Windows.Forms.ToolStripButton toolStripOptimize;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton toolStripViewBackTest;
		private System.Windows.Forms.ToolStripButton toolStripViewOptimize;
		private System.Windows.Forms.ToolStripButton toolStripViewWFO;
		private System.Windows.Forms.ToolStripMenuItem removeSymbolToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem selectAllStToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem goToFirstStrategyRowToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem goToLastStrategyRowToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton toolStripRTBackTest;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuRecentPortfolio;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem RunRTBackTestingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem RunAutoTradingToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripButton toolStripAT;
		private System.Windows.Forms.ToolStripButton toolStripStopRT;
		private System.Windows.Forms.ToolStripMenuItem FinishToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripRTGroupSeparator;
		private System.Windows.Forms.ToolStripMenuItem portfolioRTStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem OPTtoolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem RTGraphtoolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem GraphPropertiestoolStripMenuItem;
		private System.Windows.Forms.ToolStripButton toolStripStopAT;
		private System.Windows.Forms.ToolStripMenuItem StratDettoolStripMenuItem;
	}
}
